// The example plays Unity's part: it starts the player with the first scene, runs frames and turns
// typed commands into what a phone would do (touches, tilt, keys, app pause, keyboard text).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>The game server MobileConnect posts to: the stand-in on this machine, never the game's own.</summary>
    public static string Gateway = "http://127.0.0.1:8400/";

    /// <summary>Starts the player afresh with its data in that folder: the first scene is built.</summary>
    public static void Start(string dataFolder)
    {
        Core.DestroyInstance();
        Engine.Reset();
        // What a new process starts with: the game's statics and the random sequence.
        UI_ColorPicker.lastRandomIndex = 0;
        UnityEngine.Random.seed = 0;
        Application.persistentDataPath = dataFolder;
        PlayerPrefs.Reload();
        MobileConnect.prodGatewayURL = Gateway;
        Engine.SceneBuilder = Scenes.Build;
        Engine.LoadLevelNow(Scenes.First);
    }

    /// <summary>Quits as the player does: OnApplicationQuit to every object, prefs saved.</summary>
    public static void Stop()
    {
        Engine.Shutdown();
    }

    public static void Frames(int count) { Engine.Frames(count); }

    public static void Tap()
    {
        Input.SetMouse(true);
        Engine.Frame();
        Input.SetMouse(false);
        Engine.Frame();
    }

    /// <summary>The first active object of that name ("parent/name" for one under that parent) in the scene.</summary>
    public static GameObject Find(string name)
    {
        int cut = name.LastIndexOf('/');
        GameObject[] named = Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
            .Where(g => g.name == name.Substring(cut + 1) && (cut < 0 || g.transform.parent?.name == name.Substring(0, cut))).ToArray();
        return named.FirstOrDefault(g => g.activeInHierarchy) ?? named.FirstOrDefault();
    }

    /// <summary>What NGUI does when a button is touched: OnSelect(true) and OnClick, or the named handler.</summary>
    public static bool Press(string name, string method = null)
    {
        GameObject go = Find(name);
        if (go == null) { Debug.Log("No object " + name); return false; }
        if (method == null) go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage(method ?? "OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
        return true;
    }

    /// <summary>A finger put on that object (OnPress), moved dx pixels over a third of a second and lifted; dx 0 is a poke.</summary>
    public static void Drag(string name, float dx)
    {
        GameObject go = Find(name);
        Input.SetMouse(true);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
        for (int i = 0; i < 20 && dx != 0f; i++)
        {
            Input.mousePosition += new Vector3(dx / 20f, 0f, 0f);
            Engine.Frame();
        }
        Input.SetMouse(false);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
    }

    /// <summary>The screen as text: the active labels and sprites.</summary>
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        foreach (GameObject root in Engine.Roots())
            foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
            {
                if (w is UILabel label && !string.IsNullOrEmpty(label.text)) lines.Add(label.name + ": " + label.text);
                else if (w is UISprite sprite && !string.IsNullOrEmpty(sprite.spriteName)) lines.Add(sprite.name + " [" + sprite.spriteName + "]");
            }
        return lines;
    }

    /// <summary>Runs one typed command; false once the program should end.</summary>
    public static bool Run(string line)
    {
        string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        string arg = parts.Length > 1 ? parts[1] : string.Empty;
        switch (parts[0])
        {
            case "frames": Frames(int.Parse(arg)); break;
            case "tap": Tap(); break;
            case "tilt": Input.acceleration = new Vector3(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), 0f, 0f); break;
            case "key": if (arg == "escape") { Input.PressKey(KeyCode.Escape); Engine.Frame(); } break;
            case "press":
                int cut = arg.LastIndexOf(' ');
                if (Find(arg) == null && cut > 0) Press(arg.Substring(0, cut), arg.Substring(cut + 1));
                else Press(arg);
                break;
            case "drag":
                int space = arg.LastIndexOf(' ');
                Drag(arg.Substring(0, space), float.Parse(arg.Substring(space + 1), System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "type": TouchScreenKeyboard.Type(arg); Engine.Frame(); break;
            case "pause": Engine.SendToAll("OnApplicationPause", true); Engine.Frame(); break;
            case "resume": Engine.SendToAll("OnApplicationPause", false); Engine.Frame(); break;
            case "show": foreach (string s in Show()) Console.WriteLine("  " + s); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("Unknown command: " + parts[0]); break;
        }
        return !Engine.QuitRequested;
    }
}
