/*
 * Positions an actor from stored coordinates plus the level's vertical scroll. InitValues must run
 * first, or Heartbeat only logs. Each Heartbeat writes x from CoordX and y from CoordY shifted by
 * how far MoveLevelY has moved since capture, keeping z. While the player lives it then changes
 * CoordX by speed times frame time, bouncing between plus and minus MaxPlatformPositionX when
 * limited, or drifting in one direction when not.
 */
using UnityEngine;

public class Moveable : Actor
{
    private float m_coordX;
    private float m_coordY;

    private float m_moveSpeed;
    private bool m_valuesInit;
    private bool m_moveRight;
    private bool m_limitMovement = true;
    
    protected Vector3 m_position = new Vector3();
    /// <summary>
    /// MoveLevelY captured when InitValues is called with ResetPosition; otherwise 0, so y follows
    /// the full MoveLevelY.
    /// </summary>
    private float m_MoveLevelDiffY;

    public Vector3 Position
    {
        get { return m_position; }
    }

    public virtual void InitValues(float InCoordX, float InCoordY, bool ResetPosition = false)
    {
        m_coordX = InCoordX;
        m_coordY = InCoordY;

        if (ResetPosition)
        {
            m_MoveLevelDiffY = Core.GameManager.ObjectManager.LevelManager.MoveLevelY;
        }

        // A random value at or below 50 out of 100 starts the movement to the right.
        float rand = SharedData.Randomize(100f);

        m_moveRight = rand <= 50f;

        m_valuesInit = true;
    }

    public void SetMoveSpeed(float InMoveSpeed)
    {
        m_moveSpeed = InMoveSpeed;
    }

    public void SetLimitMovement(bool InLimitMovement)
    {
        m_limitMovement = InLimitMovement;
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        if (!m_valuesInit)
        {
            Debug.Log("Values not initialized for: " + gameObject.name);
            return;
        }

        m_position.x = m_coordX;
        // Example: CoordY 2, captured 10 and MoveLevelY now 13 give y = 2 + (13 - 10) = 5.
        m_position.y = m_coordY + (Core.GameManager.ObjectManager.LevelManager.MoveLevelY - m_MoveLevelDiffY);
        m_position.z = gameObject.transform.localPosition.z;

        // The position is written before CoordX changes, so each move shows on the next frame.
        gameObject.transform.localPosition = m_position;

        if (Core.GameManager.ObjectManager.Player.Alive == false)
        {
            return;
        }

        if (m_limitMovement)
        {
            // With limited movement a speed of 0 or below moves nothing.
            if (m_moveSpeed > 0f)
            {
                // Example: a MaxPlatformPositionX of -3 gives bounds of -3 and 3; at a bound the
                // frame only flips direction, and x can pass the bound by one step.
                float max = Mathf.Abs(Core.GameManager.ObjectManager.LevelManager.MaxPlatformPositionX);
                if (m_moveRight)
                {
                    if (m_position.x < max)
                    {
                        CoordX += m_moveSpeed * Time.deltaTime;
                    }
                    else
                    {
                        m_moveRight = !m_moveRight;
                    }
                }
                else
                {
                    if (m_position.x > -max)
                    {
                        CoordX -= m_moveSpeed * Time.deltaTime;
                    }
                    else
                    {
                        m_moveRight = !m_moveRight;
                    }
                }
            }
        }
        else
        {
            // Unlimited movement ignores the direction flag, so a positive speed always moves
            // toward +x.
            CoordX += m_moveSpeed * Time.deltaTime;
        }
    }

    public float CoordX
    {
        get
        {
            return m_coordX;
        }
        set
        {
            m_coordX = value;
        }
    }

    public float CoordY
    {
        get
        {
            return m_coordY;
        }
        set
        {
            m_coordY = value;
        }
    }
}
