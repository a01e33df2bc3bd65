/*
 * Ground that follows the level through a Moveable created at coordinates (0, 0) and destroys its
 * GameObject once that position's y drops below -5.
 */
using UnityEngine;

public class Ground : CollidingActor
{
    public override void Initialize()
    {
        base.Initialize();
        
        Moveable = gameObject.AddComponent<Moveable>();
        Moveable.InitValues(0, 0, false);
    }

    public override void Heartbeat()
    {
        base.Heartbeat();
        
        if (Moveable.Position.y < -5f)
        {
            Destroy(gameObject);
        }
    }
}
