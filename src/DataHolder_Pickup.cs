/*
 * Lists pickup kinds, each with a name, a sprite name, the Bonus prefab to create and an integer
 * m_useBonus that defaults to 10; data only.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Pickup Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Pickup : DataHolder
{
  [Serializable] 
	public class PickupInfo
	{
		public string m_name;
    public string m_spriteName;
		public Bonus m_pickupPrefab;
		public int m_useBonus = 10;
	};
	
  public List<PickupInfo> m_pickups;
}
