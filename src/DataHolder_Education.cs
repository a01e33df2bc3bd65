/*
 * Describes pages of educational content, each with a name, a resource name and video and audio
 * addresses, kept in a list that starts empty; there is no logic here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Education Data
///////////////////////////////////////////////////////////////////////////////////////////////////
public class DataHolder_Education : DataHolder
{
	[Serializable]
  public class EducationPage
  {
    public string m_name;
    public string m_pageResource;
    public string m_videoURL;
    public string m_audioURL;
  }

  public List<EducationPage> m_educationPages = new List<EducationPage>();
}
