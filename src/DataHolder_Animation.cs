/*
 * Stores animation names as plain public data with no logic. One group serves the shop screen:
 * idles, reactions per outfit slot, touches, and moving in, across and out. The other serves play:
 * hit, jumps per launcher, jetpack, falls, start and revive idles.
 */
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Animation Data
///////////////////////////////////////////////////////////////////////////////////////////////////

public class DataHolder_Animation : DataHolder
{
  public List<string> m_shopIdles;
  public List<string> m_shopHead;
  public List<string> m_shopArms;
  public List<string> m_shopBack;
  public List<string> m_shopShoes;
  public List<string> m_shopTouches;
  public string m_shopMoveIn;
  public string m_shopMove;
  public string m_shopMoveOut;

  public string m_hitReact;
  /// <summary>
  /// A list, unlike the single-name jump fields that follow.
  /// </summary>
  public List<string> m_jump;
  public string m_jumpSpring;
  public string m_jumpFan;
  public string m_jumpTrampoline;
  public string m_jumpCannon;
  public string m_jumpRocket;
  public string m_jetpack;
  public string m_fall;
  public string m_deathFall;
  public string m_start;
  public string m_startIdle;
  public string m_reviveIdle;
};
