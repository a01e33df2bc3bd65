/*
 * Describes wall tiles per theme: a ground prefab, per-region lists of start, middle and end Wall
 * pieces, and attachments. Each attachment pairs a node name with a prefab or a list of resource
 * names and a percentage defaulting to 100.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Tile Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Tile : DataHolder
{
  [Serializable]
  public class TileInfo
  {
    [Serializable]
    public class RegionResource
    {
      public string m_region;

      /// <summary>
      /// Each list can be handed to SharedData.RandomWall, which picks one entry at random.
      /// </summary>
      public List<Wall> m_tileStart = new List<Wall>();
      public List<Wall> m_tileMiddle = new List<Wall>();
      public List<Wall> m_tileEnd = new List<Wall>();
    };

    [Serializable]
    public class Attached
    {
      public string m_nodeName;
      public GameObject m_prefab;
      public List<string> m_resourceName = new List<string>();
      public float m_percent = 100.0f;
    };

    public string m_theme;
    public GameObject m_prefabGround;
    public List<RegionResource> m_regionResource;
    public List<Attached> m_attachments;
  };

  public List<TileInfo> m_tileInfo = new List<TileInfo>();
}
