/*
 * Describes points of interest: each entry names a prefab, an integer height, placement tweaks
 * (scale, offset, rotation) and movement and spin settings.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Point of interest Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_POI : DataHolder
{
  [Serializable]
  public class PointOfInterestInfo
  {
    public string m_name;
    public PointOfInterest m_prefab;
    public int m_height;
    public Vector3 m_scale = SharedData.One;
    public Vector3 m_offset;
    public Vector3 m_rotation;
    public float m_moveSpeed;
    public Vector3 m_rotator;
    public float m_rotationSpeed;
    /// <summary>
    /// Left out of serialization, so stored data never carries it and it starts false on load.
    /// </summary>
    [NonSerialized]
    public bool m_spawned;
  };

  public List<PointOfInterestInfo> m_pointOfInterest;
}
