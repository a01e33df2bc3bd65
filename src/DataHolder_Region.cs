/*
 * Configures level content per theme: each Theme holds a list of Region entries. Each Region sets
 * a start height, min and max platform spacing, height steps for pickups and enemies and a random
 * gem percentage. It also holds index lists for platforms, pickups, gems, enemies and tiles, with
 * a percentage on each platform and pickup index. Revive cost, minimum, jump height, speed and
 * animation sit at top level.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Region Data
///////////////////////////////////////////////////////////////////////////////////////////////////
public class DataHolder_Region : DataHolder
{
	[Serializable]
	public class Platforms
	{
    public int m_index;
    public int m_percentage;
	};

  [Serializable]
  public class Pickups
  {
    public int m_index;
    public int m_percentage;
  };

	[Serializable]
	public class Region
	{
		public string m_name = "Region Name";
    public string m_ambienceAudio = string.Empty;
		public int    m_heightStart = -1;
    public int m_pickupHeightIncrement;
    public int m_enemyHeightIncrement;
    public List<int> m_gemIndexes = new List<int>();
		/// <summary>
		/// Both bounds default to 2.0, so spacing is fixed until one is changed.
		/// </summary>
		public float  m_platformSpacingMin = 2.0f; 
    public float  m_platformSpacingMax = 2.0f;
    public float  m_randomGemPercent = 50.0f;
    public List<Platforms> m_platforms = new List<Platforms>();
    public List<Pickups> m_pickups = new List<Pickups>(); 
		public List<int> m_enemyIndexes = new List<int>();
		public List<int> m_tileIndexes = new List<int>();
	}
	
	[Serializable]
	public class Theme
	{
		public string       m_theme;
		public List<Region> m_region;
	}
	
  public List<Theme>  m_theme;
  public int m_reviveMinimum = 200;
  public float m_reviveCostPercentage = 100.0f;
  public int m_reviveJumpHeight = 10;
  public float m_reviveJumpSpeed = 2.0f;
  public Actor_Player.Jump m_reviveJumpAnimation = Actor_Player.Jump.CANNON;
};
