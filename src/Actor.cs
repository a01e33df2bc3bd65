/*
 * Base class for scene actors. Awake spawns an optional model prefab as a child once, Start
 * registers the actor with Core.ActorManager and calls the virtual Initialize, and OnDestroy
 * unregisters it. Subclasses override Initialize and Heartbeat; the spawn hooks only toggle the
 * Spawned flag.
 */
using UnityEngine;


public class Actor : MonoBehaviour
{
    private Moveable m_moveable;
    public Animation AnimComponent;
    
    public GameObject m_model;
    protected GameObject m_spawnedModel;
    protected Renderer[] m_renderers;
    
    private bool m_spawned;
    public bool RequiresGamePlayHeartbeat = true;
    
    public Moveable Moveable
    {
        get { return m_moveable; }
        set { m_moveable = value; }
    }
    
    public bool Spawned
    {
        get { return m_spawned; }
    }
    
    void Start()
    {
        Core.ActorManager.Add(this);

        Initialize();
    }
    
    public virtual void OnDestroy()
    {
        Core.ActorManager.Remove(this);
    }
    
    public virtual void Awake()
    {
        // Unity runs Awake before Start, so the model and AnimComponent exist by the time
        // Initialize runs. The m_spawnedModel check keeps a second call from spawning a duplicate.
        if (m_model != null && m_spawnedModel == null)
        {
            GameObject go = Instantiate(m_model) as GameObject;

            go.transform.parent = gameObject.transform;
            go.transform.localPosition = SharedData.Zero;
            go.transform.localRotation = SharedData.Identity;
            go.transform.SetLayer(gameObject.layer);

            AnimComponent = go.animation;

            m_renderers = gameObject.GetComponentsInChildren<Renderer>();
            m_spawnedModel = go;

        }
    }
    
    public virtual void Initialize()
    {
        
    }
    
    public virtual void Heartbeat()
    {
        
    }

    public virtual void OnSpawned()
    {
        m_spawned = true;
    }

    public virtual void OnDespawned()
    {
        m_spawned = false;
    }
    
    public virtual void Despawn()
    {
        if (gameObject.transform.parent != null)
        {
            gameObject.transform.parent = null;
        }
    }
    
}
