using System.Collections.Generic;
using UnityEngine;
using System;

#if UNITY_EDITOR
using UnityEditor;
#endif

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Shop Data
///////////////////////////////////////////////////////////////////////////////////////////////////
public class DataHolder_Shop : DataHolder
{
	public enum EShopCategory
	{
		UNASSIGNED = 0,
		CLOTHING = 1,
		AVATAR = 2,
		POWERUPS = 3,
		LEADERBOARDS = 4,
		
		MAX
	}
	
	public enum EShopCustomize
	{
		UNASSIGNED = 0,
		COLOR = 1,
		EYES = 2,
		PATTERN = 3,

		MAX
	}

  public enum EPowerupType
  {
    UNASSIGNED = 0,
    JETPACK = 1,
    SHIELD = 2,
    MAGNET = 3,

    MAX
  }
	
  public enum EType
  {
    UNASSIGNED = 0,
    CLOTHING = 1,
    POWERUP = 2,
    PATTERN = 3,
    EYE = 4,

    MAX
  }
  
  [Serializable]
  public class ShopData
  {
    public string m_editorName = "NONE";
    public AnimalSpeciesDef m_animalSpeciesDef;
    public AnimalAccessoryDef m_animalAccessoryDef;
    public AnimalSpeciesPatternResource m_animalSpeciesPatternResource;
    public AnimalSpeciesEyeResource m_animalSpeciesEyeResource;
    public int m_defaultColorPattern;
    public int m_defaultColorEye;
    public int m_defaultColorAccessoryMain;
    public int m_defaultColorAccessorySecondary;

    public string m_spriteName = "icn_info";
    public string m_locName = "Blank";
    public string m_locDescription = "Blank";
    public string m_powerupAttachment = "Blank";
    public EType  m_type = EType.UNASSIGNED;
    public EPowerupType m_powerupType = EPowerupType.UNASSIGNED;
    public bool m_enabled = true;
    public bool m_free = false;
    public int  m_id = 0; // Label or Unlock
    public int  m_price = 9999;
    public int m_heightToUnlock = -1;
    public int m_index;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ObscuredPrice;
    public int m_boostColorIndex;
  };

  public List<ShopData> m_shopData = new List<ShopData>();

}
