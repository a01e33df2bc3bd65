/*
 * Base for shop powerups: Initialize hides the particle object, and Use marks the powerup used,
 * sends an analytics event with the shop item id, records a use with StatManager and shows the
 * particles; derived powerups wait for m_used before acting.
 */
using UnityEngine;

public class Powerup : Actor
{
    private DataHolder_Shop.ShopData m_shopData;
    public GameObject m_particles;

    public DataHolder_Shop.ShopData ShopData
    {
        get { return m_shopData; }
        set { m_shopData = value; }
    }

    protected bool m_used;

    public override void Initialize()
    {
        base.Initialize();
        SharedData.SetActive(m_particles, false);
    }
    
    public virtual void Use()
    {
        m_used = true;
        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.GAME_POWERUP, m_shopData.m_id.ToString());
        Core.StatManager.UsePowerupUses(m_shopData);

        SharedData.SetActive(m_particles, true);
    }
}
