using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Monkey Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Monkey : DataHolder
{
	[Serializable] 
	public class MonkeyInfo
	{
		public string m_name;
		public int m_gemIndex;				// Default gem to spawn
		public int m_gemAmount; // Default amount of gems to spawn
		public int m_heightIncrement; 		// Height for normal gem increment (if message)
		public int m_tileIndex; //Tile that monkey spawns from
    public bool m_spawnOnce;
    /// <summary>
    /// Serialized like the other fields, so in the editor a runtime change to m_didSpawn stays in
    /// the asset after play.
    /// </summary>
    public bool m_didSpawn;
	};
	
	// Monkey
  public Monkey m_monkeyPrefab;
  public List<string> m_idle;
  public List<string> m_throw;
  public List<MonkeyInfo> m_monkeys;
}
