/*
 * Keeps a list of UI objects with no duplicates and forwards Heartbeat to each one whose
 * GameObject is active in the hierarchy.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class UIManager
{
    private List<UI> m_uis = new List<UI>();

    public UIManager()
    {
    }

    public List<UI> UIs
    {
        get { return m_uis; }
    }

    public void Heartbeat()
    {
        foreach (UI ui in m_uis)
        {
            // Inactive UIs stay registered but are skipped.
            if (ui.gameObject.activeInHierarchy)
            {
                ui.Heartbeat();
            }
        }
    }

    public void Add(UI InUI)
    {
        if (!m_uis.Contains(InUI))
        {
            m_uis.Add(InUI);
        }
    }

    public void Remove(UI InUI)
    {
        m_uis.Remove(InUI);
    }
}
