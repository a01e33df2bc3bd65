/*
 * Keeps three catalogues, for boosts, magnets and shields, that share one entry type. Each entry
 * holds a name, a resource name, a prefab, two colours and placement as scale (defaulting to
 * SharedData.One), offset and rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Powerup Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Powerups : DataHolder
{
  [Serializable]
  public class PowerupsInfo
  {
    public string m_name;
    public string m_resourceName;
    public Vector3 m_scale = SharedData.One;
    public Vector3 m_offset;
    public Vector3 m_rotation;
    public Color m_colorR;
    public Color m_colorG;
    public GameObject m_prefabInfo;
  };

  /// <summary>
  /// Each list starts empty when the object is constructed.
  /// </summary>
  public List<PowerupsInfo> m_powerupBoosts = new List<PowerupsInfo>();
  public List<PowerupsInfo> m_powerupMagnets = new List<PowerupsInfo>();
  public List<PowerupsInfo> m_powerupShields = new List<PowerupsInfo>(); 
}
