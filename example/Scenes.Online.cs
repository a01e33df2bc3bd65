// The online account's parts of the "Game" scene: the top bar's login popup with its two inputs,
// the error and working popups with their texts.
using UnityEngine;

public static partial class Scenes
{
    private static void Online(ObjectManager om)
    {
        UI_TopBar bar = om.TopBar;
        bar.m_popupLogin = Child(bar.gameObject, "m_popupLogin", false);
        bar.m_fensaRioName = TypedInput(bar.m_popupLogin, "m_fensaRioName");
        bar.m_fensaRioPassword = TypedInput(bar.m_popupLogin, "m_fensaRioPassword");
        bar.m_popupError = Child(bar.gameObject, "m_popupError", false);
        bar.m_locErrorTitle = Text(bar.m_popupError, "m_locErrorTitle");
        bar.m_locError = Text(bar.m_popupError, "m_locError");
        bar.m_popupTalking = Child(bar.gameObject, "m_popupTalking", false);
        bar.m_locTalking = Text(bar.m_popupTalking, "m_locTalking");
    }

    private static UIInput TypedInput(GameObject parent, string name)
    {
        UIInput input = Add<UIInput>(parent, name);
        input.label = input.gameObject.AddComponent<UILabel>();
        return input;
    }

    /// <summary>A label showing its localisation key.</summary>
    private static UILocalize Text(GameObject parent, string name)
    {
        return Add<UILabel>(parent, name).gameObject.AddComponent<UILocalize>();
    }
}
