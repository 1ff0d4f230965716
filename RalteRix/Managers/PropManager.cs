/*
 * Applies the currently selected prop from the hero's grid cell in one of four directions, and
 * answers whether the hero can step into a neighbouring cell. UseProp reads the hero's row and
 * column from HeroManager and dispatches on CurProp to a per-prop Use method. That method inspects
 * the adjacent cell in LevelManager.m_Maps and, when its contents qualify, hands the cell to a
 * helper that plays a sound, fires an animator trigger, and destroys, replaces or spawns objects
 * at the matching world position in LevelManager.v3. Direction codes are 0 Up (row minus one), 1
 * Down (row plus one), 2 Left (column minus one) and 3 Right (column plus one). Once a fireball,
 * magic ball, bomb or bullet takes effect, ResetProp switches CurProp back to BasicSkill, and
 * every assignment to CurProp raises OnCurPropChangeCallback. Init must run before any use so the
 * cached managers are set.
 */
using RalteRix.Enemys;
using RalteRix.Interface;
using RalteRix.Players;
using RalteRix.Props;
using RalteRix.SceneElements;
using RalteRix.State;
using RalteRix.Singletons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace RalteRix.Managers
{
    /// <summary>
    /// 道具管理器
    /// </summary>
    public class PropManager : SingletonTemplate<PropManager>
    {
        /// <summary>
        /// Carries no arguments, so subscribers read CurProp themselves when it fires.
        /// </summary>
        public delegate void OnCurPropChange();//当道具改变时（道具类型发生改变时）
        public event OnCurPropChange OnCurPropChangeCallback;

        /// <summary>
        /// Backing field for CurProp; assign through the property so listeners are notified.
        /// </summary>
        private EPropType m_CurProp;//当前技能
        private ResourcePathManager m_RPM;
        private AudioManager m_AudioManager;
        public LevelManager m_LevelManager;
        private HeroManager m_HeroManager;
        private PoolManager m_PoolManager;
        /// <summary>
        /// Animator that receives every prop trigger; UseProp does nothing while this is null.
        /// </summary>
        public Animator m_Animator;
        /// <summary>
        /// Scratch row index for the fireball target, written only in UseFireBall just before each
        /// FireBall call.
        /// </summary>
        int indexX;//道具作用范围的X下标
        /// <summary>
        /// Scratch column index for the fireball target, written only in UseFireBall for the Left
        /// and Right cases.
        /// </summary>
        int indexY;//道具作用范围的Y下标

        public override void Init()
        {
            base.Init();
            // Caches the other managers; the Use methods dereference these fields without null
            // checks, so they depend on Init having run first.
            OnInit();
        }
        public override void Release()
        {
            base.Release();
        }
        private void OnInit()
        {
            m_RPM = ResourcePathManager.GetInstance();
            m_AudioManager = AudioManager.GetInstance();
            m_LevelManager = LevelManager.GetInstance();
            m_HeroManager = HeroManager.GetInstance();
            m_PoolManager = PoolManager.GetInstance();
        }
        public EPropType CurProp
        {
            get { return m_CurProp; }
            set
            {
                m_CurProp = value;
                // The event fires on every assignment, even when the value is unchanged, so each
                // spent prop notifies listeners through ResetProp.
                if (OnCurPropChangeCallback != null)
                {
                    OnCurPropChangeCallback();
                }
            }
        }

        /// <summary>
        /// PC调用方法
        /// </summary>
        public void UseProp(int direction)
        {
            // Every prop path sets an animator trigger, so nothing is attempted without an
            // animator.
            if (m_Animator == null)
            {
                return;
            }
            // Each branch passes the hero's row (m_X) and column (m_Y); the neighbour lookups
            // expect the adjacent index to lie inside m_Maps, and an unlisted prop type does
            // nothing.
            switch (CurProp)
            {
                case EPropType.Bomb:
                    UseBomb(m_HeroManager.m_PlayerControl.m_X, m_HeroManager.m_PlayerControl.m_Y, direction);
                    break;
                case EPropType.Bullet:
                    UseBullet(m_HeroManager.m_PlayerControl.m_X, m_HeroManager.m_PlayerControl.m_Y, direction);
                    break;
                case EPropType.Fireball:
                    UseFireBall(m_HeroManager.m_PlayerControl.m_X, m_HeroManager.m_PlayerControl.m_Y, direction);
                    break;
                case EPropType.MagicBall:
                    UseMagicBall(m_HeroManager.m_PlayerControl.m_X, m_HeroManager.m_PlayerControl.m_Y, direction);
                    break;
                case EPropType.BasicSkill:
                    UseBasicSkill(m_HeroManager.m_PlayerControl.m_X, m_HeroManager.m_PlayerControl.m_Y, direction);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// StartCoroutine runs a coroutine up to its first yield immediately, so CurProp is already
        /// BasicSkill when StartCoroutine returns; the yield only finishes the coroutine on the
        /// next frame.
        /// </summary>
        private IEnumerator ResetProp()
        {
            CurProp = EPropType.BasicSkill;
            yield return null;
        }

        /// <summary>
        /// 设置播放动画名称
        /// </summary>
        private void SetPlayAnimator(string AnimationName, string openAnimation)
        {
            // Clips playing on layer 0; reading index 0 requires at least one clip to be playing
            // there.
            AnimatorClipInfo[] anims = m_Animator.GetCurrentAnimatorClipInfo(0);
            // Skips the trigger when the named clip is already playing, so it is not queued a
            // second time.
            if (anims[0].clip.name == AnimationName)
            {
                return;
            }
            m_Animator.SetTrigger(openAnimation);
        }

        /// <summary>
        /// 创建一个加钻石引擎
        /// </summary>
        private void CreateAddDiamond(Vector3 v3)
        {
            // The effect object comes from the PoolManager pool rather than being instantiated.
            GameObject addDiamond = m_PoolManager.Request("AddDiamonedPool");
            // Keeps the cell's x and y but places the effect at z 0.
            addDiamond.transform.position = new Vector3(v3.x, v3.y, 0);
        }

        /// <summary>
        /// 创建一个泡泡引擎
        /// </summary>
        private void CreateBubbleEffect(Vector3 v3)
        {
            GameObject bubbleEffect = m_PoolManager.Request("BubbleEffectPool");
            bubbleEffect.transform.position = v3;
        }


        //void***********************************************************************
        /// <summary>
        /// 使用基础技能
        /// </summary>
        private void UseBasicSkill(int x, int y, int direction)
        {
            //原来的类型是泥土和钻石
            switch (direction)
            {
                // Up and Down delegate to BasicSkill, which handles only Soil and Diamond, so a
                // Stone above or below is left alone; the Left and Right cases below can also kick
                // a Stone.
                case 0://Up
                    if (m_LevelManager.m_Maps[x - 1, y] != null)
                    {
                        BasicSkill(x - 1, y, "PTUp");
                    }
                    break;
                case 1://Down
                    if (m_LevelManager.m_Maps[x + 1, y] != null)
                    {
                        BasicSkill(x + 1, y, "PTDown");
                    }
                    break;
                case 2://Left
                    if (m_LevelManager.m_Maps[x, y - 1] != null)
                    {
                        switch (m_LevelManager.m_Maps[x, y - 1].tag)
                        {
                            // Digging soil destroys the object and spawns a bubble at its cell.
                            // The m_Maps slot is not cleared, but Unity's overloaded null
                            // comparison makes it read as null once the destroy completes at the
                            // end of the frame.
                            case "Soil":
                                m_AudioManager.PlaySource("Bubble");
                                m_Animator.SetTrigger("PTLeft");
                                GameObject.Destroy(m_LevelManager.m_Maps[x, y - 1]);
                                CreateBubbleEffect(m_LevelManager.v3[x, y - 1]);
                                break;
                            case "Diamond":
                                // A diamond with m_IsMoveDown set is skipped entirely, with no
                                // sound or animation, and the method returns.
                                if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Diamond>().m_IsMoveDown)
                                {
                                    return;
                                }
                                m_AudioManager.PlaySource("EatDiamond");
                                m_Animator.SetTrigger("PTLeft");
                                GameObject.Destroy(m_LevelManager.m_Maps[x, y - 1]);
                                CreateAddDiamond(m_LevelManager.v3[x, y - 1]);
                                break;
                            case "Stone":
                                // KickStoneLeft decides whether the stone may move; only when it
                                // returns true does the hero play AtkLeft and the stone start
                                // DriveLeft with 3f.
                                if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Stone>().KickStoneLeft())
                                {
                                    m_Animator.SetTrigger("AtkLeft");
                                    m_LevelManager.m_Maps[x, y - 1].GetComponent<Stone>().DriveLeft(3f);   //岩石的向左移动动画
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case 3://Right
                    // Mirrors the Left case using column plus one, the Right triggers and the
                    // Right stone methods.
                    if (m_LevelManager.m_Maps[x, y + 1] != null)
                    {
                        switch (m_LevelManager.m_Maps[x, y + 1].tag)
                        {
                            case "Soil":
                                m_AudioManager.PlaySource("Bubble");
                                m_Animator.SetTrigger("PTRight");
                                GameObject.Destroy(m_LevelManager.m_Maps[x, y + 1]);
                                CreateBubbleEffect(m_LevelManager.v3[x, y + 1]);
                                break;
                            case "Diamond":
                                if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Diamond>().m_IsMoveDown)
                                {
                                    return;
                                }
                                m_AudioManager.PlaySource("EatDiamond");
                                m_Animator.SetTrigger("PTRight");
                                GameObject.Destroy(m_LevelManager.m_Maps[x, y + 1]);
                                CreateAddDiamond(m_LevelManager.v3[x, y + 1]);
                                break;
                            case "Stone":
                                if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Stone>().KickStoneRight())
                                {
                                    m_Animator.SetTrigger("AtkRight");
                                    m_LevelManager.m_Maps[x, y + 1].GetComponent<Stone>()
                                    .DriveRight(3f);  //岩石的向右移动动画
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Shared Soil and Diamond handling for the Up and Down cases. The caller has already
        /// checked that the cell is not null, and any other tag does nothing.
        /// </summary>
        private void BasicSkill(int x, int y, string openAnimation)
        {
            switch (m_LevelManager.m_Maps[x, y].tag)
            {
                case "Soil":
                    m_AudioManager.PlaySource("Bubble");
                    m_Animator.SetTrigger(openAnimation);
                    // Same static Object.Destroy as the GameObject.Destroy calls in UseBasicSkill.
                    Destroy(m_LevelManager.m_Maps[x, y]);
                    CreateBubbleEffect(m_LevelManager.v3[x, y]);
                    break;
                case "Diamond":
                    if (m_LevelManager.m_Maps[x, y].GetComponent<Diamond>().m_IsMoveDown)
                    {
                        return;
                    }
                    m_Animator.SetTrigger(openAnimation);
                    m_AudioManager.PlaySource("EatDiamond");
                    // The pickup effect takes its position from v3 rather than from the diamond,
                    // so the order relative to the deferred Destroy does not matter.
                    CreateAddDiamond(m_LevelManager.v3[x, y]);
                    Destroy(m_LevelManager.m_Maps[x, y]);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 使用火球
        /// </summary>
        private void UseFireBall(int x, int y, int direction)
        {
            // The fireball launches when the adjacent cell is empty or holds an Element flagged
            // isDestroyByFireball. An occupant with no Element component, or one that is not
            // flagged, blocks it. The fireball spawns in the adjacent cell and is aimed at a cell
            // up to seven steps away.
            switch (direction)
            {
                case 0://Up
                    if (m_LevelManager.m_Maps[x - 1, y] == null)
                    {
                        m_AudioManager.PlaySource("Fireball");
                        // The target row is clamped to 0..29. From row 3, 3 - 7 = -4 clamps to 0,
                        // so the fireball is aimed at v3[0, y].
                        indexX = Mathf.Clamp(x - 7, 0, 29);
                        FireBall(m_LevelManager.v3[x - 1, y], m_LevelManager.v3[indexX, y], "AtkUp", 0);
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x - 1, y].GetComponent<Element>() != null)
                        {
                            if (m_LevelManager.m_Maps[x - 1, y].GetComponent<Element>().isDestroyByFireball)
                            {
                                m_AudioManager.PlaySource("Fireball");
                                indexX = Mathf.Clamp(x - 7, 0, 29);
                                FireBall(m_LevelManager.v3[x - 1, y], m_LevelManager.v3[indexX, y], "AtkUp", 0);
                            }
                        }
                    }
                    break;
                case 1://Down
                    if (m_LevelManager.m_Maps[x + 1, y] == null)
                    {
                        m_AudioManager.PlaySource("Fireball");
                        // From row 25, 25 + 7 = 32 clamps to 29.
                        indexX = Mathf.Clamp(x + 7, 0, 29);
                        FireBall(m_LevelManager.v3[x + 1, y], m_LevelManager.v3[indexX, y], "AtkDown", 1);
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x + 1, y].GetComponent<Element>() != null)
                        {
                            if (m_LevelManager.m_Maps[x + 1, y].GetComponent<Element>().isDestroyByFireball)
                            {
                                m_AudioManager.PlaySource("Fireball");
                                indexX = Mathf.Clamp(x + 7, 0, 29);
                                FireBall(m_LevelManager.v3[x + 1, y], m_LevelManager.v3[indexX, y], "AtkDown", 1);
                            }
                        }
                    }
                    break;
                case 2://Left
                    if (m_LevelManager.m_Maps[x, y - 1] == null)
                    {
                        m_AudioManager.PlaySource("Fireball");
                        // Columns clamp to 0..19 instead. Going Left from column 15 the target is
                        // column 8; from column 2, -5 clamps to 0.
                        indexY = Mathf.Clamp(y - 7, 0, 19);
                        FireBall(m_LevelManager.v3[x, y - 1], m_LevelManager.v3[x, indexY], "AtkLeft", 2);
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Element>() != null)
                        {
                            if (m_LevelManager.m_Maps[x, y - 1].GetComponent<Element>().isDestroyByFireball)
                            {
                                m_AudioManager.PlaySource("Fireball");
                                indexY = Mathf.Clamp(y - 7, 0, 19);
                                FireBall(m_LevelManager.v3[x, y - 1], m_LevelManager.v3[x, indexY], "AtkLeft", 2);
                            }
                        }
                    }
                    break;
                case 3://Right
                    if (m_LevelManager.m_Maps[x, y + 1] == null)
                    {
                        m_AudioManager.PlaySource("Fireball");
                        // Going Right from column 15, 22 clamps to 19.
                        indexY = Mathf.Clamp(y + 7, 0, 19);
                        FireBall(m_LevelManager.v3[x, y + 1], m_LevelManager.v3[x, indexY], "AtkRight", 3);
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Element>() != null)
                        {
                            if (m_LevelManager.m_Maps[x, y + 1].GetComponent<Element>().isDestroyByFireball)
                            {
                                m_AudioManager.PlaySource("Fireball");
                                indexY = Mathf.Clamp(y + 7, 0, 19);
                                FireBall(m_LevelManager.v3[x, y + 1], m_LevelManager.v3[x, indexY], "AtkRight", 3);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Plays the attack trigger, spawns the fireball at the neighbour cell and passes it the
        /// target position, the direction code and the path manager, then reverts the prop to
        /// BasicSkill.
        /// </summary>
        private void FireBall(Vector3 pos, Vector3 targetPos, string animationName, int direction)
        {
            m_Animator.SetTrigger(animationName);
            // The prefab path comes from ResourcePathManager; the as-cast yields null if the
            // loaded asset is not a GameObject.
            GameObject Fireball = Instantiate(Resources.Load(m_RPM.GetPropPath("PropFireball")), pos, Quaternion.identity) as GameObject;
            Fireball.GetComponent<PropFireball>().FireballMove(targetPos, direction, m_RPM);
            // String-based StartCoroutine looks up ResetProp by name, so renaming that method
            // stops the reset without any compile error.
            StartCoroutine("ResetProp");
        }

        /// <summary>
        /// 使用魔法球
        /// </summary>
        private void UseMagicBall(int x, int y, int direction)
        {
            // Only an occupied neighbour is passed on; MagicBallEffect then acts on a Diamond or a
            // Stone only.
            switch (direction)
            {
                case 0://Up
                    if (m_LevelManager.m_Maps[x - 1, y] != null)
                    {
                        MagicBallEffect(x - 1, y, "AtkUp");
                    }
                    break;
                case 1://Down
                    if (m_LevelManager.m_Maps[x + 1, y] != null)
                    {
                        MagicBallEffect(x + 1, y, "AtkDown");
                    }
                    break;
                case 2://Left
                    if (m_LevelManager.m_Maps[x, y - 1] != null)
                    {
                        MagicBallEffect(x, y - 1, "AtkLeft");
                    }
                    break;
                case 3://Right
                    if (m_LevelManager.m_Maps[x, y + 1] != null)
                    {
                        MagicBallEffect(x, y + 1, "AtkRight");
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Turns a diamond or stone into a mine element. The old object is destroyed, a glow effect
        /// is spawned and removed after one second, and a prefab from GetMineElementPath("3") for a
        /// diamond or ("4") for a stone takes its place. Any other tag leaves the cell alone and
        /// keeps the current prop.
        /// </summary>
        private void MagicBallEffect(int x, int y, string animationName)
        {
            if (m_LevelManager.m_Maps[x, y].CompareTag("Diamond"))
            {
                m_AudioManager.PlaySource("MagicStone");
                m_Animator.SetTrigger(animationName);
                Destroy(m_LevelManager.m_Maps[x, y]);
                GameObject MagicBall = Instantiate(Resources.Load(m_RPM.GetEffectPath("PropMagicBall")), m_LevelManager.v3[x, y], Quaternion.identity) as GameObject;
                // The second argument is a delay in seconds, so the glow lasts one second.
                Destroy(MagicBall, 1);
                MagicBall.transform.position = m_LevelManager.v3[x, y];
                GameObject landMine = Instantiate(Resources.Load(m_RPM.GetMineElementPath("3")), m_LevelManager.v3[x, y], Quaternion.identity) as GameObject;//实例化地雷预设
                landMine.transform.position = m_LevelManager.v3[x, y];//设置位置
                // Unlike the destroy-only props, this overwrites the grid slot at once, so m_Maps
                // refers to the new object rather than the destroyed one.
                m_LevelManager.m_Maps[x, y] = landMine;//更新地图
                // Gives the new element its grid row and column through IGameElement.
                landMine.GetComponent<IGameElement>().SetPosition(x, y);

                StartCoroutine("ResetProp");
            }
            else if (m_LevelManager.m_Maps[x, y].CompareTag("Stone"))
            {
                m_AudioManager.PlaySource("MagicStone");
                m_Animator.SetTrigger(animationName);
                Destroy(m_LevelManager.m_Maps[x, y]);
                GameObject MagicBall = Instantiate(Resources.Load(m_RPM.GetEffectPath("PropMagicBall")), m_LevelManager.v3[x, y], Quaternion.identity) as GameObject;
                Destroy(MagicBall, 1);//实例化一个发光特效
                MagicBall.transform.position = m_LevelManager.v3[x, y];
                GameObject landMine = Instantiate(Resources.Load(m_RPM.GetMineElementPath("4")), m_LevelManager.v3[x, y], Quaternion.identity) as GameObject;//实例化地雷预设
                landMine.transform.position = m_LevelManager.v3[x, y];//设置位置
                m_LevelManager.m_Maps[x, y] = landMine;//更新地图
                landMine.GetComponent<IGameElement>().SetPosition(x, y);

                StartCoroutine("ResetProp");
            }
        }

        /// <summary>
        /// 使用炸弹
        /// </summary>
        private void UseBomb(int x, int y, int direction)
        {
            // The case numbers follow the same 0 Up, 1 Down, 2 Left, 3 Right scheme as the other
            // props.
            switch (direction)
            {
                case 0:
                    if (m_LevelManager.m_Maps[x - 1, y] != null)
                    {
                        BombEffect(x - 1, y, "AtkUp");  //得到Up方向
                    }
                    break;
                case 1:
                    if (m_LevelManager.m_Maps[x + 1, y] != null)
                    {
                        BombEffect(x + 1, y, "AtkDown");  //得到Down方向
                    }
                    break;
                case 2:
                    if (m_LevelManager.m_Maps[x, y - 1] != null)
                    {
                        BombEffect(x, y - 1, "AtkLeft");  //得到Left方向
                    }
                    break;
                case 3:
                    if (m_LevelManager.m_Maps[x, y + 1] != null)
                    {
                        BombEffect(x, y + 1, "AtkRight");  //得到Right方向
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Only a Stone neighbour is blasted; any other occupant leaves the prop unspent.
        /// </summary>
        private void BombEffect(int x, int y, string AnimationName)
        {
            if (m_LevelManager.m_Maps[x, y].tag == "Stone")
            {
                m_AudioManager.PlaySource("Bomb");      //播放音效
                m_Animator.SetTrigger(AnimationName);

                // The explosion comes from the pool and is placed on the stone's cell. The stone
                // is then destroyed, and its m_Maps slot, not reassigned, reads as null
                // afterwards.
                GameObject bomb = m_PoolManager.Request("BombEffectPool");   //实例化炸弹引擎对象
                bomb.transform.position = m_LevelManager.v3[x, y];
                GameObject.Destroy(m_LevelManager.m_Maps[x, y]);
                StartCoroutine("ResetProp");
            }
        }

        /// <summary>
        /// 使用子弹
        /// </summary>
        private void UseBullet(int x, int y, int direction)
        {
            // A bullet is fired into an empty neighbour or into one that holds a BaseEnemy; any
            // other occupant blocks the shot.
            switch (direction)
            {
                case 0://Up
                    if (m_LevelManager.m_Maps[x - 1, y] == null)
                    {
                        CreateBullet(x - 1, y, EBulletMoveType.Up, "AtkUp");
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x - 1, y].GetComponent<BaseEnemy>() != null)
                        {
                            CreateBullet(x - 1, y, EBulletMoveType.Up, "AtkUp");
                        }
                    }
                    break;
                case 1://Down
                    if (m_LevelManager.m_Maps[x + 1, y] == null)
                    {
                        CreateBullet(x + 1, y, EBulletMoveType.Down, "AtkDown");
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x + 1, y].GetComponent<BaseEnemy>() != null)
                        {
                            CreateBullet(x + 1, y, EBulletMoveType.Down, "AtkDown");
                        }
                    }
                    break;
                case 2://Left
                    if (m_LevelManager.m_Maps[x, y - 1] == null)
                    {
                        CreateBullet(x, y - 1, EBulletMoveType.Left, "AtkLeft");
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x, y - 1].GetComponent<BaseEnemy>() != null)
                        {
                            CreateBullet(x, y - 1, EBulletMoveType.Left, "AtkLeft");
                        }
                    }
                    break;
                case 3://Right
                    if (m_LevelManager.m_Maps[x, y + 1] == null)
                    {
                        CreateBullet(x, y + 1, EBulletMoveType.Right, "AtkRight");
                    }
                    else
                    {
                        if (m_LevelManager.m_Maps[x, y + 1].GetComponent<BaseEnemy>() != null)
                        {
                            CreateBullet(x, y + 1, EBulletMoveType.Right, "AtkRight");
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Spawns the bullet in the neighbour cell, gives PropBullet its move direction and
        /// starting cell, then reverts the prop to BasicSkill.
        /// </summary>
        private void CreateBullet(int x, int y, EBulletMoveType moveType, string animationName)
        {
            m_Animator.SetTrigger(animationName);
            GameObject Bullet = Instantiate(Resources.Load(m_RPM.GetPropPath("PropBullet")), m_LevelManager.v3[x, y], Quaternion.identity) as GameObject;
            Bullet.transform.position = m_LevelManager.v3[x, y];
            // The repeated GetComponent calls fetch the same PropBullet, so all three assignments
            // land on that one component.
            Bullet.GetComponent<PropBullet>().m_EBulletMoveType = moveType;
            Bullet.GetComponent<PropBullet>().m_X = x;
            Bullet.GetComponent<PropBullet>().m_Y = y;
            StartCoroutine("ResetProp");
        }


        //bool***********************************************************************
        //判断英雄能否向Up方向移动
        public bool IsUpMove(int x, int y)
        {
            // A cell is passable when it is empty, holds an enemy, or holds the player; anything
            // else blocks. The other three checks differ only in which neighbour they index.
            if (m_LevelManager.m_Maps[x - 1, y] == null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x - 1, y].GetComponent<BaseEnemy>() != null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x - 1, y].GetComponent<PlayerControl>() != null)
            {
                return true;
            }
            return false;
        }
        //判断英雄能否向Down方向移动
        public bool IsDownMove(int x, int y)
        {
            // Row plus one, with the same three passable cases as IsUpMove.
            if (m_LevelManager.m_Maps[x + 1, y] == null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x + 1, y].GetComponent<BaseEnemy>() != null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x + 1, y].GetComponent<PlayerControl>() != null)
            {
                return true;
            }
            return false;
        }
        //判断英雄能否向Left方向移动
        public bool IsLeftMove(int x, int y)
        {
            // Column minus one, with the same passable cases.
            if (m_LevelManager.m_Maps[x, y - 1] == null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x, y - 1].GetComponent<BaseEnemy>() != null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x, y - 1].GetComponent<PlayerControl>() != null)
            {
                return true;
            }
            return false;

        }
        //判断英雄能否向Right方向移动
        public bool IsRightMove(int x, int y)
        {//获取英雄坐标右边坐标
            // Column plus one, with the same passable cases.
            if (m_LevelManager.m_Maps[x, y + 1] == null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x, y + 1].GetComponent<BaseEnemy>() != null)
            {
                return true;
            }
            if (m_LevelManager.m_Maps[x, y + 1].GetComponent<PlayerControl>() != null)
            {
                return true;
            }
            return false;
        }
    }
}
