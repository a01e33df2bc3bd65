/*
 * Holds the list of platform kinds, each a name plus a Platform prefab, and a pair of float
 * coordinates exposed through plain get/set properties.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Platform Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Platform : DataHolder
{
  [Serializable] 
	public class PlatformInfo
	{
		public string m_name;
		public Platform m_prefabPlatform;
	};
	
	/// <summary>
	/// Private, so unlike the public list it is reached only through CoordX and CoordY.
	/// </summary>
	private float m_coordX;
  private float m_coordY;

  public List<PlatformInfo> m_platforms = new List<PlatformInfo>();
	
	public float CoordX
	{
		get { return m_coordX; }
		set { m_coordX = value; }
	}
	
	public float CoordY
	{
		get { return m_coordY; }
		set { m_coordY = value; }
	}
}
