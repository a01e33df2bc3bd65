/*
 * Lists the gem kinds, each pairing a name with the prefab that represents it, as plain data with
 * no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Gem Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Gem : DataHolder
{
  [Serializable] 
	public class GemInfo
	{
		public string m_name;
		public GameObject m_gemPrefab;
	};
	
  public List<GemInfo> m_gems;
}
