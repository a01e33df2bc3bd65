/// <summary>
/// Visual effect that adds a Moveable at its starting position when initialized and destroys its
/// game object once m_lifeTime seconds have passed. A lifetime of zero or less keeps it alive
/// indefinitely.
/// </summary>
public class FX : Actor
{
    public float m_lifeTime = 3f;
    public bool m_trackPlayerMovement = true;

    public override void Initialize()
    {
        base.Initialize();
        Moveable = gameObject.AddComponent<Moveable>();
        Moveable.InitValues(gameObject.transform.position.x, gameObject.transform.position.y, m_trackPlayerMovement);
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        if(m_lifeTime > 0f)
        {
            m_lifeTime -= UnityEngine.Time.deltaTime;
            if(m_lifeTime <= 0f)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
