/*
 * Actor with an axis-aligned collision rectangle in the x–y plane that follows its transform.
 * Heartbeat rebuilds the rectangle from the flattened position plus a fixed offset; when this
 * actor is the player, the offset's x is mirrored by the player's facing. It also caches the four
 * corners for the editor gizmo. SetWidth and SetHeight update both the rectangle and the stored
 * size.
 */
using UnityEngine;

public class CollidingActor : Actor
{
    public bool m_jumpable = false;

    private Rect m_collisionRect;
    public Rect CollisionRect
    {
        get
        {
            return m_collisionRect;
        }
    }

    public Vector3 m_offset = new Vector3(0.0f, 0.0f, 0.0f);
    public float m_width;
    public float m_height;

    public bool m_isPlayer;

    public override void Initialize()
    {
        base.Initialize();
        m_collisionRect.width = m_width;
        m_collisionRect.height = m_height;
    }

    public override void Heartbeat()
    {
        base.Heartbeat();
        UpdateCollisionRect();
    }

    public void SetWidth(float InWidth)
    {
        m_collisionRect.width = InWidth;
        m_width = InWidth;
    }

    public void SetHeight(float InHeight)
    {
        m_collisionRect.height = InHeight;
        m_height = InHeight;
    }

    private Vector3 m_center;
    private Vector3 m_tl;
    private Vector3 m_tr;
    private Vector3 m_bl;
    private Vector3 m_br;

    private void UpdateCollisionRect()
    {
        Vector3 currPos = gameObject.transform.position;
        currPos.z = 0f;

        // m_center stores the position plus the offset, so whenever the offset is non-zero it
        // differs from the raw position and the rectangle is rebuilt every frame.
        if (m_center != currPos)
        {
            m_center = currPos;
            Vector3 offset = m_offset;
            if(m_isPlayer)
            {
                // For example, a facing of -1 turns an offset x of 0.5 into -0.5, which moves the
                // box to the other side of the player.
                offset.x = m_offset.x * Core.GameManager.ObjectManager.Player.Facing;
            }
            m_center = SharedData.VectorAdd(m_center, offset);

            // Setting center keeps the current width and height and moves the rectangle's origin
            // to match.
            m_collisionRect.center = m_center;
            
            // Each corner is the center plus or minus half the size; with width 2 and height 1
            // around (0,0), the top-left corner is (-1,-0.5).
            m_tl = m_center;
            m_tl.x -= m_collisionRect.width * 0.5f;
            m_tl.y -= m_collisionRect.height * 0.5f;

            m_tr = m_center;
            m_tr.x += m_collisionRect.width * 0.5f;
            m_tr.y -= m_collisionRect.height * 0.5f;

            m_bl = m_center;
            m_bl.x -= m_collisionRect.width * 0.5f;
            m_bl.y += m_collisionRect.height * 0.5f;

            m_br = m_center;
            m_br.x += m_collisionRect.width * 0.5f;
            m_br.y += m_collisionRect.height * 0.5f;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(m_tl, m_tr);
        Gizmos.DrawLine(m_tl, m_bl);
        Gizmos.DrawLine(m_tr, m_br);
        Gizmos.DrawLine(m_bl, m_br);
    }
}
