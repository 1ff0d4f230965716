/*
 * Moves a falling, rolling and pushable stone on the level grid that it shares with LevelManager.
 * In that grid, m_Maps records which object holds each cell; m_X is the row, which grows
 * downwards, and m_Y is the column, while v3 gives each cell's world position. While the stone is
 * idle, Update calls StoneMoveDetection every frame. That method looks at the cell below, claims a
 * destination cell, sets m_TargetPos and one motion flag, and turns detection off. Update then
 * glides the stone to the target, frees the old cell if it still holds this stone, and turns
 * detection back on; when no move applies, ResetState settles the stone. Callers push it sideways
 * by checking KickStoneLeft, KickStoneRight or PlayerMoveStone and then calling DriveLeft or
 * DriveRight.
 */
using RalteRix.Managers;
using RalteRix.Singletons;
using System.Collections;
using UnityEngine;
using RalteRix.Interface;
using RalteRix.Enemys;


namespace RalteRix.SceneElements
{
    /// <summary>
    /// 实体方块
    /// </summary>
    public class Stone : Element,IGameElement
    {
        /// <summary>
        /// 方块移动类型
        /// </summary>
        private EStoneMoveType m_StoneMoveType;
       


        /// <summary>
        /// 关卡管理器
        /// </summary>
        public LevelManager m_LevelManager;
        /// <summary>
        /// 英雄管理器
        /// </summary>
        private HeroManager m_HeroManager;

        /// <summary>
        /// 音效管理器
        /// </summary>
        private AudioManager m_AudioManager;

        /// <summary>
        /// 实体方块图片
        /// </summary>
        private Transform m_Img;

        /// <summary>
        /// 烟
        /// </summary>
        private GameObject m_Smoke;
        /// <summary>
        /// 烟2
        /// </summary>
        private GameObject m_Smoke1;

        /// <summary>
        /// 目标位置
        /// </summary>
        [SerializeField]
        private Vector3 m_TargetPos;
        /// <summary>
        /// 开始检测
        /// </summary>
        [SerializeField]
        private bool m_StartDetection;
        /// <summary>
        /// 下落速度
        /// </summary>
        [SerializeField]
        private float m_Speed;

        /// <summary>
        /// 左右移动速度
        /// </summary>
        [SerializeField]
        private float m_LeftRightSpeed;

        /// <summary>
        /// 是否开启下移动
        /// </summary>
        private bool m_IsDownMove;
        /// <summary>
        /// 是否开启左移动
        /// </summary>
        private bool m_IsLeftMove;
        /// <summary>
        /// 是否开启右移动
        /// </summary>
        private bool m_IsRightMove;
        /// <summary>
        /// 是否开启移动
        /// </summary>
        public bool m_IsMove;
        /// <summary>
        /// 魔术石头
        /// </summary>
        public bool m_MagicStone;

        /// <summary>
        /// 旋转角度
        /// </summary>
        [SerializeField]
        private float m_Angle;

        /// <summary>
        /// 方块移动速度
        /// </summary>
        [SerializeField]
        private float m_DriveStoneSpeed;

        /// <summary>
        /// 右驱动方块
        /// </summary>
        private bool m_IsDriveRightStone;
        /// <summary>
        /// 左驱动方块
        /// </summary>
        private bool m_IsDriveLeftStone;

        /// <summary>
        /// Count of drives started by DriveLeft or DriveRight; CloseSmoke1 hides the
        /// drive smoke only while it is 0, and ResetState sets it back to 0.
        /// </summary>
        private int m_DriveCount;


        /// <summary>
        /// 设置位置
        /// </summary>
        public void SetPosition(int x, int y)
        {
            // These must hold the stone's cell before the first Update, because detection indexes
            // m_Maps and v3 with them from that frame on.
            m_X = x;
            m_Y = y;
        }
        void Start()
        {
            // isSmooth is what StoneMoveDetection and PlayerMoveStone check on the block below
            // another stone, so a stone landing on this one tries to roll off it.
            isDestroyByFireball = true;
            isDestroyByExplode = true;
            isSmooth = true;
            isDropState = false;
            // The children are expected in this order: 0 the rotating image, 1 the impact smoke, 2
            // the drive smoke.
            m_Img = transform.GetChild(0);
            m_Smoke = transform.GetChild(1).gameObject;
            m_Smoke1 = transform.GetChild(2).gameObject;
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();
            // Starting the target at the current position means no motion moves the stone before
            // detection first picks a cell.
            m_TargetPos = this.transform.position;
            // Detection runs from the first Update, so a stone placed over an empty cell starts
            // falling at once.
            m_StartDetection = true;
        }

        /// <summary>
        /// 方块移动
        /// </summary>
        private void StoneMove()
        {
            switch (m_StoneMoveType)
            {
                case EStoneMoveType.NoMove:

                    break;
                case EStoneMoveType.Down:
                    break;

                case EStoneMoveType.Left:
                    break;

                case EStoneMoveType.Right:
                    break;

                case EStoneMoveType.PlayerLeft:

                    break;
                case EStoneMoveType.playerRight:
                    break;
            }
        }

        /// <summary>
        /// 方块移动检测
        /// </summary>
        private void StoneMoveDetection()
        {
            //方块向下移动检测
            if (m_LevelManager.m_Maps[m_X + 1, m_Y] == null)
            {
                // Falling into an empty cell adds one to the row; for example, a stone at [3,5]
                // moves to [4,5] and targets v3[4,5].
                m_X++;
                m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                // The target cell is claimed before the motion begins, and the old cell above is
                // only cleared on arrival in Update, so both cells are occupied in between.
                m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                // m_IsMove lets the falling stone crush a player on a later detection, and it
                // stops neighbouring stones from rolling while it falls.
                m_IsMove = true;
                m_StartDetection = false;
                m_IsDownMove = true;
                // Marks a fall that has just begun, which lets the stone keep passing through a
                // magic stone below it; sideways rolls and ResetState clear it.
                m_MagicStone = true;
                // A fall hides the drive smoke directly, so a stone pushed over an edge drops
                // without it.
                m_Smoke1.SetActive(false);

            }
            else
            {
                //向下有魔术方块
                if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("MagicStone"))
                {
                    //检测是不是第一次移动
                    if (m_MagicStone == true)
                    {
                        m_X++;
                        // When passing into a magic stone's cell the stone does not claim it in
                        // m_Maps; the magic stone keeps the cell.
                        m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                        // Detection stays off until Update reaches the target, so the next check
                        // runs from the magic stone's cell and looks at the cell under it.
                        m_StartDetection = false;
                        m_IsDownMove = true;
                    }
                    else
                    {
                        // A stone that was resting, or had just rolled sideways, does not pass
                        // through and settles on the magic stone.
                        ResetState();
                    }

                }
                else if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<BaseEnemy>() != null)
                {
                    // An enemy below does not stop the fall: the stone claims the enemy's cell,
                    // and the hit itself is handled by OnTriggerEnter2D when the colliders touch.
                    m_X++;
                    m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                    m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                    m_StartDetection = false;
                    m_IsDownMove = true;

                }
                //向下有玩家
                else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Player"))
                {                    
                    // With the shield open, the stone settles on the player whether or not it was
                    // moving.
                    if (m_HeroManager.GetIsOpenShield())
                    {
                        ResetState();
                    }
                    else
                    {
                        // A stone already falling crushes the player below. A stone that was
                        // resting on the player settles instead, so a player standing under a
                        // stone is not killed.
                        if (m_IsMove)
                        {
                            m_X++;
                            m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                            m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                            m_StartDetection = false;
                            m_IsDownMove = true;
                        }
                        else
                        {
                            ResetState();
                        }
                    }

                }
                else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Buff") || m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Prop"))
                {
                    // Buffs and props act as a floor, and the stone settles on them.
                    ResetState();
                }
                else
                {
                    // This branch is reached by anything below that is not a magic stone, an
                    // enemy, the player, a buff or a prop.
                    if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>() != null)
                    {

                        // A block that is not smooth stops the stone. On a smooth block the stone
                        // tries to roll left first, then right.
                        if (!m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>().isSmooth)
                        {
                            ResetState();
                            return;
                        }
                        else if (m_IsMove)
                        {
                            // A moving stone that hits a smooth block shows the impact smoke
                            // before it tries to roll.
                            m_Smoke.SetActive(true);
                            StartCoroutine("CloseSmoke");

                        }


                    }

                    //向左移动
                    if (StoneMoveLeft())
                    {
                        // Rolling left moves one column and claims the side cell in the same row.
                        // The drop into the diagonal cell comes from the next detection, which
                        // finds the cell below empty.
                        m_Y--;
                        m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                        m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                        m_IsMove = true;
                        m_IsLeftMove = true;
                        m_StartDetection = false;
                        // Clearing m_MagicStone means a stone that rolls onto a magic stone
                        // settles on it instead of passing through.
                        m_MagicStone = false;
                        m_AudioManager.PlaySource("StoneMove");
                    }

                    //向右移动
                    else if (StoneMoveRight())
                    {
                        // The right roll mirrors the left one and is tried only when the left roll
                        // is refused.
                        m_Y++;
                        m_TargetPos = m_LevelManager.v3[m_X, m_Y];
                        m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
                        m_IsMove = true;
                        m_IsRightMove = true;
                        m_StartDetection = false;
                        m_MagicStone = false;
                        m_AudioManager.PlaySource("StoneMove");

                    }
                    else
                    {
                        // With both sides refused, the stone settles on the smooth block.
                        ResetState();

                    }
                }
            }
        }

        /// <summary>
        /// Unity sends this only on a 2D trigger contact, so this stone and the other object need
        /// colliders, at least one of them a trigger, and one of them needs a Rigidbody2D.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D col)
        {

            switch (col.tag)
            {

                // Touching the player, a VampireBat ("Enemy") or a DiamondBat ("Enemy2") destroys
                // this stone too. The "Enemy" and "Enemy2" cases require those components on the
                // collider.
                case "Player":

                    m_AudioManager.PlaySource("PlayerDia");
                    m_HeroManager.HeroDie();
                    Destroy(gameObject);

                    break;
                case "Enemy":

                    m_AudioManager.PlaySource("EnemyDia");
                    col.GetComponent<VampireBat>().CreateDiamond();
                    Destroy(gameObject);
                    Destroy(col.gameObject);

                    break;
                case "Enemy2":

                    m_AudioManager.PlaySource("EnemyDia");
                    col.GetComponent<DiamondBat>().BlastEffect();
                    Destroy(gameObject);
                    Destroy(col.gameObject);

                    break;

            }
        }

        /// <summary>
        /// 方块左移动
        /// </summary>
        private bool StoneMoveLeft()
        {
            // A roll is refused while any stone or diamond in the 3x3 around is still moving, so
            // two pieces cannot claim the same cell.
            for (int i = m_X + 1; i >= m_X - 1; i--)
            {
                // The scan covers the full 3x3, including this stone's own cell. The loop order
                // does not change the result, because any moving stone or diamond found returns
                // false.
                for (int j = m_Y + 1; j >= m_Y - 1; j--)
                {
                    if (m_LevelManager.m_Maps[i, j] != null)
                    {
                        if (m_LevelManager.m_Maps[i, j].CompareTag("Stone"))
                        {
                            if (m_LevelManager.m_Maps[i, j].GetComponent<Stone>().m_IsMove)
                            {
                                return false;
                            }
                        }
                        else if(m_LevelManager.m_Maps[i, j].CompareTag("Diamond"))
                        {
                            if(m_LevelManager.m_Maps[i, j].GetComponent<Diamond>().m_IsMove)
                            {
                                return false;
                            }
                        }
                        
                    }
                }
            }

            // Both the side cell and the cell diagonally below it must be empty for the stone to
            // roll that way.
            if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
            {
                // For example, a stone at [4,5] can roll left only if both [4,4] and [5,4] are
                // empty.
                return false;

            }
            if (m_LevelManager.m_Maps[m_X + 1, m_Y - 1] != null)
            {
                return false;
            }

            return true;

        }
        /// <summary>
        /// 方块右移动
        /// </summary>
        private bool StoneMoveRight()
        {
            // This is the same 3x3 scan as in StoneMoveLeft, with the columns read left to right.
            for (int i = m_X + 1; i >= m_X - 1; i--)
            {
                for (int j = m_Y - 1; j <= m_Y + 1; j++)
                {
                    if (m_LevelManager.m_Maps[i, j] != null)
                    {
                        if (m_LevelManager.m_Maps[i, j].CompareTag("Stone"))
                        {
                            if (m_LevelManager.m_Maps[i, j].GetComponent<Stone>().m_IsMove)
                            {
                                return false;
                            }
                        }
                        else if (m_LevelManager.m_Maps[i, j].CompareTag("Diamond"))
                        {
                            if (m_LevelManager.m_Maps[i, j].GetComponent<Diamond>().m_IsMove)
                            {
                                return false;
                            }
                        }

                    }
                }
            }
            // For example, a stone at [4,5] can roll right only if both [4,6] and [5,6] are empty.
            if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
            {
                return false;

            }
            if (m_LevelManager.m_Maps[m_X + 1, m_Y + 1] != null)
            {
                return false;

            }

            return true;
        }

        /// <summary>
        /// Settles the stone. When a moving stone lands on a resting stone, a marble or a magic
        /// stone, the impact sound and smoke play.
        /// </summary>
        private void ResetState()
        {
            // Detection stays on while the stone rests, so this runs every frame for a settled
            // stone. The effects are limited to stones that were moving, so a resting stone stays
            // silent.
            if (m_IsMove)
            {
                if (m_LevelManager.m_Maps[m_X + 1, m_Y] != null)
                {
                    if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Stone"))
                    {
                        // A stone below that is still moving gives no impact.
                        if (!m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Stone>().m_IsMove)
                        {
                            m_AudioManager.PlaySoundsStoneB();
                            m_Smoke.SetActive(true);
                            StartCoroutine("CloseSmoke");

                        }
                    }
                    else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Marble") || m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("MagicStone"))
                    {
                        m_AudioManager.PlaySoundsStoneB();
                        m_Smoke.SetActive(true);
                        StartCoroutine("CloseSmoke");
                    }
                }
            }
            // Settling clears the drive count, which lets a pending CloseSmoke1 hide the drive
            // smoke. Clearing m_MagicStone means a settled stone cannot pass into a magic stone
            // until a new fall begins.
            m_DriveCount = 0;
            m_IsMove = false;
            m_MagicStone = false;
        }

        private IEnumerator CloseSmoke()
        {
            // The impact smoke is hidden 0.3 s after it is shown; each impact starts its own
            // coroutine.
            yield return new WaitForSeconds(0.3f);
            m_Smoke.SetActive(false);
        }

        void Update()
        {
            // Detection runs every frame the stone is not in motion, including while it rests, so
            // a cell emptied below it is noticed on the next frame.
            if (m_StartDetection)
                StoneMoveDetection();

            if (m_IsDownMove)
            {
                // MoveTowards advances at most Time.deltaTime*m_Speed units per frame; for
                // example, m_Speed 6 at 60 frames per second gives 0.1 units per frame.
                transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);

                // MoveTowards stops exactly on the target, so a distance of 0 marks arrival. The
                // cell left behind is cleared only if it still points at this stone.
                if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                {
                    transform.position = m_TargetPos;
                    // After a fall, the cell left behind is the one above, at m_X-1.
                    if (m_LevelManager.m_Maps[m_X - 1, m_Y] != null)
                    {
                        if (m_LevelManager.m_Maps[m_X - 1, m_Y] == this.gameObject)
                        {
                            m_LevelManager.m_Maps[m_X - 1, m_Y] = null;
                        }

                    }

                    // Detection resumes at once, so a stone with an empty cell below keeps falling
                    // cell by cell without a pause.
                    m_StartDetection = true;
                    m_IsDownMove = false;

                }
            }

            if (m_IsLeftMove)
            {
                // The image turns at m_Angle degrees per second, positive when moving left and
                // negated when moving right, so the stone appears to roll while the parent only
                // slides.
                m_Img.Rotate(Vector3.forward * Time.deltaTime * m_Angle, Space.Self);

                transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_LeftRightSpeed);

                if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                {
                    transform.position = m_TargetPos;
                    // After a left roll, the cell left behind is on the right, at m_Y+1.
                    if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
                    {
                        if (m_LevelManager.m_Maps[m_X, m_Y + 1] == this.gameObject)
                        {
                            m_LevelManager.m_Maps[m_X, m_Y + 1] = null;
                        }

                    }
                    m_StartDetection = true;
                    m_IsLeftMove = false;

                }
            }

            if (m_IsRightMove)
            {
                m_Img.Rotate(Vector3.forward * Time.deltaTime * -m_Angle, Space.Self);

                transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_LeftRightSpeed);

                if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                {
                    transform.position = m_TargetPos;
                    // After a right roll, the cell left behind is on the left, at m_Y-1.
                    if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
                    {
                        if (m_LevelManager.m_Maps[m_X, m_Y - 1] == this.gameObject)
                        {
                            m_LevelManager.m_Maps[m_X, m_Y - 1] = null;
                        }

                    }
                    m_StartDetection = true;
                    m_IsRightMove = false;

                }
            }

            
            // Driven moves use the speed passed to DriveLeft or DriveRight instead of
            // m_LeftRightSpeed.
            if(m_IsDriveLeftStone)
            {
                m_Img.Rotate(Vector3.forward * Time.deltaTime * m_Angle, Space.Self);

                transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_DriveStoneSpeed);

                if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                {
                    transform.position = m_TargetPos;
                    if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
                    {
                        if (m_LevelManager.m_Maps[m_X, m_Y + 1] == this.gameObject)
                        {
                            m_LevelManager.m_Maps[m_X, m_Y + 1] = null;
                        }

                    }
                    m_IsDriveLeftStone = false;
                    m_StartDetection = true;
                    // The drive smoke is hidden 0.5 s later if the drive count is 0 by then.
                    StartCoroutine("CloseSmoke1");
                }
            }

            if (m_IsDriveRightStone)
            {
                m_Img.Rotate(Vector3.forward * Time.deltaTime * -m_Angle, Space.Self);

                transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_DriveStoneSpeed);

                if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
                {
                    transform.position = m_TargetPos;
                    if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
                    {
                        if (m_LevelManager.m_Maps[m_X, m_Y - 1] == this.gameObject)
                        {
                            m_LevelManager.m_Maps[m_X, m_Y - 1] = null;
                        }

                    }
                    m_IsDriveRightStone = false;
                    m_StartDetection = true;
                    StartCoroutine("CloseSmoke1");

                }
            }
        }


        /// <summary>
        /// Hides the drive smoke only if no drive is counted in m_DriveCount when the wait ends.
        /// </summary>
        private IEnumerator CloseSmoke1()
        {
            // By the end of the wait, detection has run again. If the stone settled, ResetState
            // has set the count to 0 and the smoke goes out; a stone that started falling has
            // already hidden it in StoneMoveDetection.
            yield return new WaitForSeconds(0.5f);
            if(m_DriveCount ==0)
            {
                m_Smoke1.SetActive(false);
            }

        }

        /// <summary>
        ///玩家踢方块
        /// </summary>
        public bool KickStoneLeft()
        {
            // The stone can be kicked only when it is idle in every kind of motion and the cell on
            // that side is empty.
            if (m_IsDriveRightStone || m_IsDriveLeftStone || m_IsRightMove || m_IsLeftMove || m_IsDownMove)
            {
                // Any motion in progress refuses the kick, so a stone cannot be kicked while it is
                // moving between cells.
                return false;
            }
            else
            {
                // Only the side cell is checked; if the cell below that side is empty, detection
                // makes the stone fall once the drive ends.
                if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
                {
                    return false;

                }
            }
            return true;
        }

        /// <summary>
        /// 玩家向右踢方块
        /// </summary>
        public bool KickStoneRight()
        {
            if (m_IsDriveRightStone || m_IsDriveLeftStone || m_IsRightMove || m_IsLeftMove || m_IsDownMove)
            {
                return false;
            }
            else
            {
                // This mirrors KickStoneLeft for the cell at m_Y+1.
                if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
                {
                    return false;

                }
            }
            return true;
        }

        /// <summary>
        /// 玩家移动方块
        /// </summary>
        public bool PlayerMoveStone(bool direction)
        {
            // true checks the left side (m_Y-1) and false checks the right side (m_Y+1).
            if (direction)
            {
                // A stone with nothing below it cannot be pushed.
                if (m_LevelManager.m_Maps[m_X + 1, m_Y] == null)
                {
                    return false;
                }
                if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
                {
                    return false;

                }
                if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>() != null)
                {
                    // For example, a stone at [4,5] on a smooth block at [5,5] can be pushed left
                    // only if [5,4] is filled; on a block that is not smooth, [5,4] is not
                    // checked.
                    if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>().isSmooth)
                    {
                        if (m_LevelManager.m_Maps[m_X + 1, m_Y - 1] == null)
                        {
                            return false;
                        }
                    }
                }
                // A stone whose m_IsMove is still set cannot be pushed.
                if(m_IsMove)
                {
                    return false;

                }
            }
            else
            {

                // These are the right-hand mirror of the checks above, using m_Y+1 and the
                // diagonal cell [m_X+1, m_Y+1].
                if (m_LevelManager.m_Maps[m_X + 1, m_Y] == null)
                {
                    return false;
                }

                if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
                {
                    return false;

                }

                if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>() != null)
                {
                    if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>().isSmooth)
                    {
                        if (m_LevelManager.m_Maps[m_X + 1, m_Y + 1] == null)
                        {
                            return false;
                        }
                    }
                }
                if (m_IsMove)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The caller must first check KickStoneLeft or PlayerMoveStone, because this method claims
        /// m_Y-1 in m_Maps without checking it.
        /// </summary>
        public void DriveLeft(float speed)
        {
            // Each drive turns on the drive smoke and adds one to m_DriveCount, which keeps
            // CloseSmoke1 from hiding the smoke until ResetState clears the count.
            m_AudioManager.PlaySource("StoneMove");
            m_Smoke1.SetActive(true);
            m_DriveCount++;
            m_DriveStoneSpeed = speed;
            // For example, a stone at [4,5] claims [4,4] and targets v3[4,4]; Update frees [4,5]
            // when the stone arrives.
            m_Y--;
            m_TargetPos = m_LevelManager.v3[m_X, m_Y];
            m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
            // Detection is off for the whole drive, so a fall can only start after the stone
            // reaches its new cell.
            m_StartDetection = false;
            m_IsDriveLeftStone = true;
        }
        /// <summary>
        /// This mirrors DriveLeft and claims m_Y+1 without checking it, so the move is to be
        /// approved first by KickStoneRight or PlayerMoveStone(false).
        /// </summary>
        public void DriveRight(float speed)
        {
            m_AudioManager.PlaySource("StoneMove");
            m_Smoke1.SetActive(true);
            m_DriveCount++;
            m_DriveStoneSpeed = speed;
            m_Y++;
            m_TargetPos = m_LevelManager.v3[m_X, m_Y];
            m_LevelManager.m_Maps[m_X, m_Y] = this.gameObject;
            m_StartDetection = false;
            m_IsDriveRightStone = true;
        }
    }
}
