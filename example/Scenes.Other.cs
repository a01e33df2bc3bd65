// The "Loading" scene (a fading cover over scene changes) and the "Education" scene (the picture book).
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Scene names for the scene loader: Loading is the fading cover shown over scene changes,
    /// Education the picture book.
    /// </summary>
    public const string Loading = "Loading";
    public const string Education = "Education";

    private static void BuildLoading()
    {
        // The loading scene has its own camera. UI_Loading receives the cover's alpha tween in its
        // m_tweens list, left at default settings.
        MainCamera(Root("Camera"));
        GameObject root = Root("UI_Loading");
        UI_Loading loading = root.AddComponent<UI_Loading>();
        UISprite cover = Add<UISprite>(root, "Cover");
        cover.spriteName = "loading";
        loading.m_tweens.Add(cover.gameObject.AddComponent<TweenAlpha>());
    }

    private static void BuildEducation()
    {
        // A separate scene needs its own managers and top bar. The education data is loaded by its
        // class name, as LoadData does for the Game scene.
        ObjectManager om = Managers();
        MainCamera(Root("Camera"));
        GameObject ui = Root("UI");
        om.TopBar = Add<UI_TopBar>(ui, "TopBar");
        om.Education = Add<UI_Education>(ui, "Education");
        om.Education.DataHolder_Education = (DataHolder_Education)Data("DataHolder_Education");
        om.Education.m_book = Child(om.Education.gameObject, "Book");
        Animation book = om.Education.m_book.AddComponent<Animation>();
        // Gives the book's Animation a clip named Intro.
        book.AddClip(new AnimationClip(), "Intro");
        om.Education.m_bookOpenDelay = 0.5f;
        BookControls(om);
    }
}
