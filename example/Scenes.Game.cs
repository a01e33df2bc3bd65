// The "Game" scene: the menu and the run share it. The world (player, cameras, level) and the UI
// (HUD, menu, toast, top bar, results, education) hang off the ObjectManager with the data holders.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public const string Game = "Game";

    private static void BuildGame()
    {
        ObjectManager om = Managers();
        LoadData(om);

        // World: the camera rig looks at the level; the menu pose looks back at the avatar.
        GameObject intro = Root("IntroCamera");
        intro.transform.position = new Vector3(0f, 1f, 6f);
        GameObject rig = Root("Cameras");
        om.Cameras = rig.AddComponent<Actor_Camera_Parent>();
        om.Cameras.m_introCameraTransform = intro.transform;
        om.Cameras.m_gameCameraPosition = new Vector3(0f, 4f, -10f);
        om.Cameras.RequiresGamePlayHeartbeat = false;
        MainCamera(rig);

        GameObject player = Root("Player");
        om.Player = player.AddComponent<Actor_Player>();
        om.Player.RequiresGamePlayHeartbeat = false;
        om.Player.m_animalObject = Avatar(player, om.DataHolderShop);

        om.LevelManager = Root("LevelManager").AddComponent<LevelManager>();

        // UI
        GameObject ui = Root("UI");
        om.HUD = Add<UI_Hud>(ui, "HUD");
        om.HUD.m_friendScorePrefab = Prefab<UI_FriendScore>("FriendScore");
        om.Menu = Add<UI_Menu>(ui, "Menu");
        om.Toast = Add<UI_Toast>(ui, "Toast");
        om.TopBar = Add<UI_TopBar>(ui, "TopBar");
        om.Results = Add<UI_Results>(ui, "Results");
        om.Results.m_prefabLeaderboardFriend = Prefab<UI_LeaderboardFriend>("LeaderboardFriend");
        om.Results.Summary = Add<UI_Summary>(om.Results.gameObject, "Summary");
        Online(om);
        Menu(om);
        BuildRun(om);
        Screens(om);
    }

    /// <summary>Each data holder field from the data file of its class.</summary>
    private static void LoadData(ObjectManager om)
    {
        foreach (FieldInfo field in typeof(ObjectManager).GetFields())
            if (typeof(DataHolder).IsAssignableFrom(field.FieldType)) field.SetValue(om, Data(field.FieldType.Name));
    }

    /// <summary>A blank prefab carrying one of the game's components, its own references filled.</summary>
    private static GameObject Prefab<T>(string name) where T : Component
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<T>();
        Serialization.FillPlaceholders(prefab);
        return prefab;
    }

    /// <summary>The dressable avatar: the species comes from the shop data's species definitions.</summary>
    private static AnimalObject Avatar(GameObject player, DataHolder_Shop shop)
    {
        AnimalObject animal = Add<AnimalObject>(player, "Animal");
        animal.offsetBase = Child(animal.gameObject, "OffsetBase").transform;
        foreach (DataHolder_Shop.ShopData item in shop.m_shopData)
            if (!string.IsNullOrEmpty(item.m_animalSpeciesDef.defID) && !animal.m_speciesDefs.Contains(item.m_animalSpeciesDef))
                animal.m_speciesDefs.Add(item.m_animalSpeciesDef);
        return animal;
    }
}
