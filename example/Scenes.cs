// The example's scenes: what the editor's scene files would hold, built from the game's real classes.
// Only the references the code needs are set here; the rest become blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public const string First = "Splash";

    private static readonly List<GameObject> s_roots = new List<GameObject>();

    public static void Build(string name)
    {
        s_roots.Clear();
        switch (name)
        {
            case First: BuildSplash(); break;
            case Game: BuildGame(); break;
            case Loading: BuildLoading(); break;
            case Education: BuildEducation(); break;
            default: Debug.LogError("No scene " + name); return;
        }
        // As Unity loads a scene: every reference filled, then all objects wake together.
        foreach (GameObject root in s_roots) Serialization.FillPlaceholders(root);
        foreach (GameObject root in s_roots) root.SetActive(true);
    }

    // ----- Building helpers -------------------------------------------------------------------------

    /// <summary>A root object of the scene being built; it wakes when the scene is complete.</summary>
    private static GameObject Root(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        s_roots.Add(go);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    private static Camera MainCamera(GameObject parent)
    {
        GameObject go = Child(parent, "Main Camera");
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    private static DataHolder Data(string name) { return (DataHolder)Resources.Load(name); }

    /// <summary>GameManager with its ObjectManager: the first object of every scene.</summary>
    private static ObjectManager Managers()
    {
        GameObject go = Root("GameManager");
        GameManager gm = go.AddComponent<GameManager>();
        gm.ObjectManager = go.AddComponent<ObjectManager>();
        return gm.ObjectManager;
    }

    // ----- The first scene: splash ------------------------------------------------------------------

    private static void BuildSplash()
    {
        Managers();
        MainCamera(Root("Camera"));
        GameObject splash = Root("UI_Splash");
        UI_Splash ui = splash.AddComponent<UI_Splash>();
        ui.m_textures.Add(Add<UITexture>(splash, "Background"));
        UISprite logo = Add<UISprite>(splash, "Logo");
        logo.spriteName = "logo";
        ui.m_sprites.Add(logo);
        ui.m_labelText = Add<UILabel>(splash, "Label");
        ui.m_label = ui.m_labelText.gameObject.AddComponent<UILocalize>();
        ui.m_label.key = "touch_to_start";
    }
}
