// Stand-in for NGUI 2.x's UIButtonMessage: when its object is clicked (or pressed or released, as
// its trigger says) it sends functionName to the target, with the clicked object as argument. No
// target means its own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
    }

    public GameObject target;
    public string functionName = "";
    public Trigger trigger = Trigger.OnClick;

    public void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    public void OnPress(bool isPressed)
    {
        bool fires = isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease;
        if (enabled && fires)
        {
            Send();
        }
    }

    private void Send()
    {
        if (string.IsNullOrEmpty(functionName))
        {
            return;
        }
        if (target == null)
        {
            target = gameObject;
        }
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
