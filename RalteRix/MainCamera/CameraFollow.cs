/*
 * Brings the camera onto the player once and then keeps it there, with target x and y clamped to
 * cameraMoveRange and the camera's z left unchanged. On the first LateUpdate with a player
 * assigned, the camera either snaps straight on, when the player is closer than m_Distance, or
 * plans a path. In that path the axis with the smaller gap is closed first, glided if that gap is
 * at least m_Dis and snapped otherwise, and then the camera glides to the player's clamped
 * position as it was at that moment. When the path ends, m_StartFollow is set, the player's
 * m_StartMove is cleared, and from then on each frame copies the player's clamped x and y.
 */
using RalteRix.Players;
using UnityEngine;

namespace MainCamera
{
    public class CameraFollow : MonoBehaviour
    {
        /// <summary>
        /// Snap radius: if the player is nearer than this when the plan is made, the camera jumps
        /// straight to the clamped player position with no glide.
        /// </summary>
        [SerializeField] private float m_Distance = 1;

        /// <summary>
        /// Gap on the smaller-gap axis from which that axis is glided as a first leg (m_LongPos)
        /// rather than snapped.
        /// </summary>
        [SerializeField] private float m_Dis = 2;

        public MoveRange cameraMoveRange;

        public PlayerControl m_player;

        public float m_Speed;

        /// <summary>
        /// Glide speed in units per second, used for both the m_LongPos and m_ShortPos legs.
        /// </summary>
        public float m_FirstSpeed;

        /// <summary>
        /// Start resets this to false, so a value set in the inspector does not skip the approach.
        /// </summary>
        [SerializeField] public bool m_StartFollow;

        /// <summary>
        /// True until the first frame with a player assigned, so the approach is planned once and
        /// never re-planned.
        /// </summary>
        private bool m_IsDecide;
        private bool m_IsNear;

        private bool m_Long;

        private bool m_Short;

        private Vector3 m_TargetPos;

        /// <summary>
        /// Final glide target: the player's clamped x and y captured when the plan is made, so
        /// later player movement is only picked up once following starts.
        /// </summary>
        private Vector3 m_ShortPos;

        /// <summary>
        /// First-leg target, which moves only the smaller-gap axis and keeps the camera's current
        /// value on the other.
        /// </summary>
        private Vector3 m_LongPos;

        private float m_GapX;

        private float m_GapY;

        private void Start()
        {
            m_IsDecide = true;
            m_IsNear = false;
            m_Long = false;
            m_Short = false;
            m_StartFollow = false;
        }

        private void LateUpdate()
        {
            // With no player nothing runs, and the plan waits for the first frame in which one is
            // assigned.
            if (m_player == null)
            {
                return;
            }

            if (m_IsDecide)
            {
                if (Vector3.Distance(m_player.transform.position, transform.position) < m_Distance)
                {
                    m_IsNear = true;
                    m_IsDecide = false;
                    transform.position = new Vector3(
                        Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                            cameraMoveRange.rangeXmax),
                        Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                            cameraMoveRange.rangeYmax), transform.position.z);
                }
                else
                {
                    m_GapX = Mathf.Abs(m_player.transform.position.x - transform.position.x);
                    m_GapY = Mathf.Abs(m_player.transform.position.y - transform.position.y);
                    // A tie (m_GapX == m_GapY) takes the else branch, so the y gap is closed first
                    // and x is glided. For example, with the camera at (0,0), the player at (10,3)
                    // and m_Dis 2, the camera glides to (0,3) and then to (10,3).
                    if (m_GapX > m_GapY)
                    {
                        if (m_GapY >= m_Dis)
                        {
                            m_LongPos = new Vector3(transform.position.x,
                                Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                                    cameraMoveRange.rangeYmax), transform.position.z);
                            m_ShortPos = new Vector3(
                                Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                                    cameraMoveRange.rangeXmax),
                                Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                                    cameraMoveRange.rangeYmax), transform.position.z);
                            m_Long = true;
                            m_IsDecide = false;
                        }
                        else
                        {
                            // Gap under m_Dis: y is snapped at once, leaving only the x glide.
                            // With the camera at (0,0), the player at (10,1) and m_Dis 2, the
                            // camera jumps to (0,1) and then glides to (10,1).
                            transform.position = new Vector3(transform.position.x,
                                Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                                    cameraMoveRange.rangeYmax), transform.position.z);
                            m_ShortPos = new Vector3(
                                Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                                    cameraMoveRange.rangeXmax),
                                Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                                    cameraMoveRange.rangeYmax), transform.position.z);
                            m_IsDecide = false;
                            m_Short = true;
                        }
                    }
                    else
                    {
                        if (m_GapX >= m_Dis)
                        {
                            m_LongPos = new Vector3(
                                Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                                    cameraMoveRange.rangeXmax), transform.position.y, transform.position.z);
                            m_ShortPos = new Vector3(
                                Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                                    cameraMoveRange.rangeXmax),
                                Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                                    cameraMoveRange.rangeYmax), transform.position.z);
                            m_Long = true;
                            m_IsDecide = false;
                        }
                        else
                        {
                            transform.position = new Vector3(
                                Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                                    cameraMoveRange.rangeXmax), transform.position.y, transform.position.z);
                            m_ShortPos = new Vector3(
                                Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                                    cameraMoveRange.rangeXmax),
                                Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                                    cameraMoveRange.rangeYmax), transform.position.z);
                            m_IsDecide = false;
                            m_Short = true;
                        }
                    }
                }
            }

            if (m_Long)
            {
                transform.position = Vector3.MoveTowards(transform.position, m_LongPos, Time.deltaTime * m_FirstSpeed);
                // MoveTowards returns the target exactly once it is within one step, so the
                // distance reaches zero and the <= 0f test ends the leg.
                if (Vector3.Distance(transform.position,m_LongPos)<=0f)
                {
                    transform.position = m_LongPos;
                    m_Long = false;
                    // Because the m_Short block runs next, the second leg starts in this same
                    // frame.
                    m_Short = true;
                }
            }

            if (m_Short)
            {
                transform.position =
                    Vector3.MoveTowards(transform.position, m_ShortPos, Time.deltaTime * m_FirstSpeed);
                if (Vector3.Distance(transform.position, m_ShortPos) <= 0f)
                {
                    transform.position = m_ShortPos;
                    m_Short = false;
                    m_StartFollow = true;
                    // Both the glide arrival and the near-snap case clear the player's m_StartMove
                    // in the same frame that following begins.
                    m_player.m_StartMove = false;
                }
            }

            if (m_IsNear)
            {
                m_IsNear = false;
                m_StartFollow = true;
                m_player.m_StartMove = false;
            }

            if (m_StartFollow)
            {
                if (m_player == null)
                {
                    return;
                }

                // From here on the camera tracks the live player position every frame, with no
                // smoothing.
                transform.position = new Vector3(
                    Mathf.Clamp(m_player.transform.position.x, cameraMoveRange.rangeXmin,
                        cameraMoveRange.rangeXmax),
                    Mathf.Clamp(m_player.transform.position.y, cameraMoveRange.rangeYmin,
                        cameraMoveRange.rangeYmax), transform.position.z);
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
