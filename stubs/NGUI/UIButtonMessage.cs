// Stand-in for NGUI 2.x's UIButtonMessage: when its object is clicked (or pressed, as its trigger
// says) it sends functionName to the target, with the clicked object as argument. No target means
// its own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
    }

    public GameObject target;
    public string functionName = "";
    public Trigger trigger = Trigger.OnClick;

    public void OnClick()
    {
        if (trigger == Trigger.OnClick)
        {
            Send();
        }
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed && trigger == Trigger.OnPress)
        {
            Send();
        }
    }

    private void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
