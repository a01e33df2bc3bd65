/*
 * A click plays the rotation tween with forward set to false and names Disable as its finish
 * callback; Disable clears that callback so later tween ends skip it, then hides both objects.
 */
using UnityEngine;

public class UIDebug_pat : Actor
{
    public TweenRotation m_rotTween;
    public GameObject m_buttonsObject;
    public GameObject m_closeButton;

    private void OnClick()
    {
        m_rotTween.Play(false);
        m_rotTween.callWhenFinished = "Disable";
    }

    public void Disable()
    {
        m_rotTween.callWhenFinished = null;
        m_buttonsObject.SetActive(false);
        m_closeButton.SetActive(false);
    }
}
