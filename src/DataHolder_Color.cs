/*
 * Holds the palettes offered for avatar, accessory, eye, pattern and boost colouring as lists of
 * Color, plus two integers for the default avatar colours; it only stores data.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Color Data
///////////////////////////////////////////////////////////////////////////////////////////////////
public class DataHolder_Color : DataHolder
{
  public int m_defaultAvatarColor1;
  public int m_defaultAvatarColor2;

  /// <summary>
  /// Every list starts empty, so readers must cope with a count of zero.
  /// </summary>
  public List<Color> m_avatarColors1 = new List<Color>();
  public List<Color> m_avatarColors2 = new List<Color>();
  public List<Color> m_accessoryColors1 = new List<Color>();
  public List<Color> m_accessoryColors2 = new List<Color>();
  public List<Color> m_eyeColors = new List<Color>();
  public List<Color> m_patternColors = new List<Color>();
  public List<Color> m_boostColors = new List<Color>();
};
