using UnityEngine;

/// <summary>
/// Base for screen widgets, which register with the UI manager on Start and unregister on destroy.
/// </summary>
public class UI : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Core.UIManager.Add(this);
        // Registration comes first, so the widget is already registered when Initialize subscribes
        // to events.
        Initialize();
    }

    // Should unsubscribe from core events.
    public virtual void OnDestroy()
    {
        // Subclasses must call the base, or the manager keeps a stale reference.
        Core.UIManager.Remove(this);
    }

    // Subscribe to events in this call.
    public virtual void Initialize()
    {
    }

    // Heartbeat of the UI, ideally where updates should be made.
    public virtual void Heartbeat()
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }
}
