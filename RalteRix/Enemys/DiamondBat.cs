/*
 * Drives a bat that steps cell by cell around a grid by a turning rule, and kills or is killed by
 * the player on contact. When free to decide, Update calls SelectMoveType, which asks EnemyManager
 * whether a neighbouring cell is open. A successful step changes m_X or m_Y, claims the new cell
 * in LevelManager.m_Maps, takes its world position from LevelManager.v3 and triggers the matching
 * animation. Update then glides toward that position, and MoveEnd frees the cell just left and
 * reopens decision-making. A blocked check only changes m_CurEDirection, so the next frame tries
 * again under the new preference.
 */
using UnityEngine;
using RalteRix.Interface;
using RalteRix.State;
using RalteRix.Managers;
using RalteRix.Players;
using LitJson;

namespace RalteRix.Enemys
{
    public class DiamondBat : BaseEnemy, IGameElement
    {
        /// <summary>
        /// The preference state that decides the next step, not the direction of the step in
        /// progress; see SelectMoveType for how it rotates.
        /// </summary>
        public EDirection m_CurEDirection;
        public LevelManager m_LevelManager;
        public HeroManager m_HeroManager;
        AudioManager m_AudioManager;

        public float m_Speed;

        Animator m_Animator;
        /// <summary>
        /// True while no step is in progress; a starting step clears it and MoveEnd sets it again,
        /// so only one step is chosen at a time.
        /// </summary>
        bool m_NextDecide;
        /// <summary>
        /// World position of the cell being moved into, taken from LevelManager.v3 when a step
        /// starts.
        /// </summary>
        Vector3 m_TargetPos;

        /// <summary>
        /// Set together with one of the four direction flags when a step begins; Update only moves
        /// the transform while it is set.
        /// </summary>
        [SerializeField]
        bool m_StartMove;                                                     //是否可以开始移动

        /// <summary>
        /// One of these four is set per step; Update uses it to pick which previous cell MoveEnd
        /// should free.
        /// </summary>
        [SerializeField]
        bool m_IsMoveUp;
        [SerializeField]
        bool m_IsMoveDown;
        [SerializeField]
        bool m_IsMoveLeft;
        [SerializeField]
        bool m_IsMoveRight;

        /// <summary>
        /// Sets only the grid cell; the transform and m_Maps are left as they are.
        /// </summary>
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }
        /// <summary>
        /// Starting in Motionless makes the first decision try to go up.
        /// </summary>
        void Start()
        {
            m_CurEDirection = EDirection.Motionless;
            m_EEnemyType = EEnemyType.VampireBat;
            m_AudioManager = AudioManager.GetInstance();
            m_LevelManager = LevelManager.GetInstance();
            m_EnemyManger = EnemyManager.GetInstance();
            m_HeroManager = HeroManager.GetInstance();
            m_TargetPos = transform.position;
            m_NextDecide = true;
            m_IsMove = true;
            m_Animator = GetComponent<Animator>();
        }
        /// <summary>
        /// Fires the trigger only when the clip playing on layer 0 differs from AnimationName, so
        /// repeated steps in one direction do not retrigger it. For example, two upward steps in a
        /// row fire "Up" once.
        /// </summary>
        private void SetPlayAnimator(string AnimationName, string openAnimation)
        {
            AnimatorClipInfo[] currStateInfo = m_Animator.GetCurrentAnimatorClipInfo(0);
            if (currStateInfo[0].clip.name == AnimationName)
            {
                return;
            }
            m_Animator.SetTrigger(openAnimation);
        }
        /// <summary>
        /// Called when the glide reaches its target, with a direction code (0 up, 1 down, 2 left, 3
        /// right) and the cell the bat just left. That cell is cleared only if it still holds this
        /// bat, so an object that has since claimed it keeps its entry.
        /// </summary>
        private void MoveEnd(int Direction, int x, int y)
        {
            switch (Direction)
            {
                case 0:
                    m_IsMoveUp = false;
                    break;
                case 1:
                    m_IsMoveDown = false;
                    break;
                case 2:
                    m_IsMoveLeft = false;
                    break;
                case 3:
                    m_IsMoveRight = false;
                    break;
            }

            if (m_LevelManager.m_Maps[x, y] != null && m_LevelManager.m_Maps[x, y] == this.gameObject)
            {
                m_LevelManager.m_Maps[x, y] = null;
            }
            // Ending the step here lets the next Update choose a new one.
            m_StartMove = false;
            m_NextDecide = true;
        }
        /// <summary>
        /// Deciding comes before moving in each frame, so a step chosen here starts gliding in the
        /// same frame.
        /// </summary>
        void Update()
        {
            if (m_IsMove && m_NextDecide)
            {
                SelectMoveType();
            }
            if (m_StartMove)
            {
                if (m_IsMoveUp)
                {
                    // MoveTowards lands exactly on the target once the remaining distance fits
                    // within this frame's step, which makes the exact zero test below reachable.
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) == 0)
                    {
                        transform.position = m_TargetPos;
                        // Moving up lowered m_X by one, so the cell left behind is m_X + 1; the
                        // other branches mirror this with m_X - 1, m_Y + 1 and m_Y - 1.
                        MoveEnd(0, m_X + 1, m_Y);
                    }
                }
                if (m_IsMoveDown)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) == 0)
                    {
                        transform.position = m_TargetPos;
                        MoveEnd(1, m_X - 1, m_Y);
                    }
                }
                if (m_IsMoveLeft)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) == 0)
                    {
                        transform.position = m_TargetPos;
                        MoveEnd(2, m_X, m_Y + 1);
                    }
                }
                if (m_IsMoveRight)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) == 0)
                    {
                        transform.position = m_TargetPos;
                        MoveEnd(3, m_X, m_Y - 1);
                    }
                }
            }
        }
        /// <summary>
        /// Each state has a preferred turn and a fallback straight step: Right prefers up, Up
        /// prefers left, Left prefers down, Down prefers right, and Motionless only tries up.
        /// Taking the turn switches to that state; if both checks fail the state rotates (Right to
        /// Left, Up to Down, Left to Right, Down to Up, Motionless to Right) without moving.
        /// Example: in Up with left closed and up open, the bat steps up and stays in Up.
        /// </summary>
        private void SelectMoveType()
        {
            switch (m_CurEDirection)
            {
                case EDirection.Motionless:                    //上走
                    FirstUpMove();
                    break;
                case EDirection.Left:
                    EnemyMoveLeft();
                    break;
                case EDirection.Up:                           //上走
                    EnemyMoveUp();
                    break;
                case EDirection.Right:                          //右走
                    EnemyMoveRight();
                    break;
                case EDirection.Down:                           //下走
                    EnemyMoveDown();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Stays in Motionless and keeps stepping up until the cell above is closed, then hands
        /// over to the Right state.
        /// </summary>
        private void FirstUpMove()
        {
            if (m_EnemyManger.UpMove(m_X, m_Y))
            {
                m_X--;
                // m_Maps shows the bat at its destination from the moment the step begins; the
                // cell it left is cleared only in MoveEnd.
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveUp = true;
                m_NextDecide = false;

                SetPlayAnimator("EnemyMoveUp", "Up");
            }
            else
            {
                m_CurEDirection = EDirection.Right;
            }
        }
        private void EnemyMoveRight()
        {
            if (m_EnemyManger.UpMove(m_X, m_Y))
            {
                m_X--;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveUp = true;
                m_NextDecide = false;

                SetPlayAnimator("EnemyMoveUp", "Up");
                // The state changes only when the turn is taken; a straight step right keeps the
                // Right state.
                m_CurEDirection = EDirection.Up;
            }
            else if (m_EnemyManger.RightMove(m_X, m_Y))
            {
                m_Y++;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveRight = true;
                m_NextDecide = false;

                SetPlayAnimator("EnemyMoveRight", "Right");
            }
            else
            {
                m_CurEDirection = EDirection.Left;
            }
        }
        private void EnemyMoveUp()
        {
            if (m_EnemyManger.LeftMove(m_X, m_Y))
            {
                m_Y--;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveLeft = true;
                m_NextDecide = false;
                SetPlayAnimator("EnemyMoveLeft", "Left");
                m_CurEDirection = EDirection.Left;
            }
            else if (m_EnemyManger.UpMove(m_X, m_Y))
            {
                m_X--;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveUp = true;
                m_NextDecide = false;

                SetPlayAnimator("EnemyMoveUp", "Up");
            }
            else
            {
                m_CurEDirection = EDirection.Down;
            }
        }
        private void EnemyMoveLeft()
        {
            if (m_EnemyManger.DownMove(m_X, m_Y))
            {
                m_X++;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveDown = true;
                m_NextDecide = false;
                SetPlayAnimator("EnemyMoveDown", "Down");
                m_CurEDirection = EDirection.Down;
            }
            else if (m_EnemyManger.LeftMove(m_X, m_Y))
            {
                m_Y--;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveLeft = true;
                m_NextDecide = false;

                SetPlayAnimator("EnemyMoveLeft", "Left");
            }
            else
            {
                m_CurEDirection = EDirection.Right;
            }
        }
        private void EnemyMoveDown()
        {
            if (m_EnemyManger.RightMove(m_X, m_Y))
            {
                m_Y++;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveRight = true;
                m_NextDecide = false;

                SetPlayAnimator("EnemyMoveRight", "Right");
                m_CurEDirection = EDirection.Right;
            }
            else if (m_EnemyManger.DownMove(m_X, m_Y))
            {
                m_X++;
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveDown = true;
                m_NextDecide = false;

                SetPlayAnimator("EnemyMoveDown", "Down");
            }
            else
            {
                m_CurEDirection = EDirection.Up;
            }
        }
        /// <summary>
        /// On contact with a Player-tagged collider, an active shield makes the bat ignore the
        /// touch and survive. Rage plays the enemy sound, tells the player's PlayerControl and
        /// removes the bat. Otherwise the hero dies and the bat is removed as well.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
                if (m_HeroManager.GetIsOpenShield())
                {

                    return;

                }
                if (m_HeroManager.GetIsOpenRage())
                {
                    m_AudioManager.PlaySource("EnemyDia");
                    col.GetComponent<PlayerControl>().EnemyByRagePlayer();
                    Destroy(this.gameObject);
                }
                else
                {
                    m_AudioManager.PlaySource("PlayerDia");
                    m_HeroManager.HeroDie();
                    Destroy(this.gameObject);
                }
            }
        }
        /// <summary>
        /// Passes the bat's current grid cell to EnemyManager; during a glide that is already the
        /// destination cell.
        /// </summary>
        public void BlastEffect()
        {
            m_EnemyManger.BlastEffect(m_X, m_Y);
        }


    }

}
