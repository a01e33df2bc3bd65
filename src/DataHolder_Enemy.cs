/*
 * Defines enemy types, the enemy prefab and lists of animation names per action: idle, attack,
 * hit, looking left or right, and spawning in. Each per-type row sets speed and rotation, and
 * whether and how fast the enemy shoots.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Enemy Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Enemy : DataHolder
{
  [Serializable] 
	public class EnemyInfo
	{
		public string m_name;
		public float m_moveSpeed;
		public bool m_canShoot;
    public Vector3 m_rotation;
		/// <summary>
		/// New rows take 2.0 and 3.0 here unless the data overrides them.
		/// </summary>
		public float m_fireSpeed = 2.0f;
    public float m_projectileSpeed = 3.0f;
	};
	
	// Enemy
  public Enemy m_prefabEnemy;
  public List<EnemyInfo> m_enemies;

  // Animations
  public List<string> m_animIdle = new List<string>();
  public List<string> m_animAttack = new List<string>();
  public List<string> m_animHit = new List<string>();
  public List<string> m_animLookL = new List<string>();
  public List<string> m_animLookR = new List<string>();
  public List<string> m_animSpawnIn = new List<string>();
};
