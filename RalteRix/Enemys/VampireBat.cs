/*
 * Moves a bat cell by cell around a grid by a turning rule and resolves contact with the player,
 * without any animation. Each Update, when free to decide, SelectMoveType asks EnemyManager
 * whether a neighbouring cell is open. A successful step updates m_X or m_Y, claims the new cell
 * in LevelManager.m_Maps and takes its world position from LevelManager.v3. Update then glides
 * there, and MoveEnd releases the cell left behind and allows the next decision. A blocked check
 * only rotates m_CurEDirection, so the choice is retried on the following frame.
 */
using UnityEngine;
using RalteRix.Interface;
using RalteRix.State;
using RalteRix.Managers;
using RalteRix.Players;

namespace RalteRix.Enemys
{
    public class VampireBat : BaseEnemy, IGameElement
    {
        /// <summary>
        /// Preference state for the next step rather than the direction currently being travelled;
        /// SelectMoveType shows how it changes.
        /// </summary>
        public EDirection m_CurEDirection;
        public LevelManager m_LevelManager;
        public HeroManager m_HeroManager;
        AudioManager m_AudioManager;
        public float m_Speed;
        /// <summary>
        /// Cleared when a step begins and set again by MoveEnd, so at most one step is chosen at a
        /// time.
        /// </summary>
        bool m_NextDecide;
        /// <summary>
        /// Destination world position for the current step.
        /// </summary>
        Vector3 m_TargetPos;

        /// <summary>
        /// Raised with one of the four flags below when a step starts; the glide in Update runs
        /// only while it is true.
        /// </summary>
        [SerializeField]
        bool m_StartMove;                                                     //是否可以开始移动

        /// <summary>
        /// One of these is raised per step; it tells Update which neighbour to hand to MoveEnd as
        /// the vacated cell.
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
        /// Updates only the grid coordinates; the transform and m_Maps stay unchanged.
        /// </summary>
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }
        void Start()
        {
            m_IsMove = true;
            // Motionless as the first state makes the bat start by trying upward.
            m_CurEDirection = EDirection.Motionless;
            m_EEnemyType = EEnemyType.VampireBat;
            m_AudioManager = AudioManager.GetInstance();
            m_LevelManager = LevelManager.GetInstance();
            m_EnemyManger = EnemyManager.GetInstance();
            m_HeroManager = HeroManager.GetInstance();
            m_TargetPos = transform.position;
            m_NextDecide = true;
        }
        /// <summary>
        /// Receives a direction code (0 up, 1 down, 2 left, 3 right) and the vacated cell. That
        /// cell is emptied only if it still points at this bat, so another occupant's claim is
        /// kept.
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
            m_StartMove = false;
            m_NextDecide = true;
        }
        /// <summary>
        /// Choosing a step before moving means a newly chosen step begins its glide in the same
        /// frame.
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
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    // MoveTowards returns the target exactly once it is within this frame's step,
                    // so the distance reaches zero and this test fires.
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        // An upward step reduced m_X, so the vacated cell is m_X + 1; down, left
                        // and right use m_X - 1, m_Y + 1 and m_Y - 1.
                        MoveEnd(0, m_X + 1, m_Y);
                    }
                }
                if (m_IsMoveDown)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        MoveEnd(1, m_X - 1, m_Y);
                    }
                }
                if (m_IsMoveLeft)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        MoveEnd(2, m_X, m_Y + 1);
                    }
                }
                if (m_IsMoveRight)
                {
                    transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);
                    if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                    {
                        transform.position = m_TargetPos;
                        MoveEnd(3, m_X, m_Y - 1);
                    }
                }
            }
        }
        /// <summary>
        /// Each state tries a turn first and a straight step second: Right tries up then right, Up
        /// tries left then up, Left tries down then left, Down tries right then down. A successful
        /// turn becomes the new state; a double failure rotates to the opposite state without
        /// moving. Example: in Left with down closed and left open, the bat steps left and stays in
        /// Left.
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
        /// Repeats upward steps while the cell above is open; the first closed check switches to
        /// Right.
        /// </summary>
        private void FirstUpMove()
        {
            if (m_EnemyManger.UpMove(m_X, m_Y))
            {
                m_X--;
                // The destination is recorded in m_Maps as soon as the step starts; the old cell
                // is released only when MoveEnd runs.
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                m_StartMove = true;
                m_IsMoveUp = true;
                m_NextDecide = false;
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
                // A straight step in the current direction leaves the state unchanged; only a turn
                // updates it.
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
            }
            else
            {
                m_CurEDirection = EDirection.Up;
            }
        }
        /// <summary>
        /// A Player-tagged contact does nothing while the shield is on. Under rage it plays the
        /// enemy sound, notifies PlayerControl and removes the bat. Otherwise it plays the player
        /// sound, kills the hero and removes the bat.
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
        /// Hands the current grid cell to EnemyManager; while gliding this is already the
        /// destination cell.
        /// </summary>
        public void CreateDiamond()
        {
            m_EnemyManger.CreateDiamond(m_X, m_Y);
        }
    }
}
