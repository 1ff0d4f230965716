///掌管所有怪物：移动、死亡等情况

using RalteRix.Enemys;
using RalteRix.Interface;
using RalteRix.SceneElements;
using RalteRix.Singletons;
using System;
using UnityEngine;

namespace RalteRix.Managers
{
    /// <summary>
    /// Tracks the enemies in a level and answers grid questions for them. All grid access goes
    /// through LevelManager.m_Maps and v3, both indexed as [row, column], where a null cell counts
    /// as empty.
    /// </summary>
    public class EnemyManager : SingletonTemplate<EnemyManager>
    {
        //关卡管理者
        public LevelManager m_LevelManager;
        //玩家管理者
        public HeroManager m_HeroManager;
        //对象池管理者
        private PoolManager m_PM;
        //资源地址者管理者
        private ResourcePathManager m_RPM;
        //怪物总数量
        private int m_EnemySum;

        public override void Init()
        {
            base.Init();
            OnInit();
        }

        /// <summary>
        /// LevelManager must already exist here, because its map-end event is hooked now and only
        /// fires later, from LevelManager.StartGame.
        /// </summary>
        void OnInit()
        {
            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();
            m_LevelManager.OnCreateMapEndCallBack += OnCreateMapCallBackEnd;
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_PM = SingletonTemplate<PoolManager>.GetInstance();
            m_RPM = SingletonTemplate<ResourcePathManager>.GetInstance();
        }
        public override void Release()
        {
            base.Release();
        }

        void Start()
        {

        }

        /// <summary>
        /// 创建地图后回调，当UI关闭后、怪物执行运动
        /// </summary>
        void OnCreateMapCallBackEnd()
        {
            // FindObjectsOfType searches the scene and returns only active enemies. The count
            // taken here is the baseline that GetCurEnemyCount subtracts from.
            BaseEnemy[] enemies = UnityEngine.Object.FindObjectsOfType<BaseEnemy>();
            m_EnemySum = enemies.Length;
            if (m_EnemySum > 0)
            {
                for (int i = 0; i < enemies.Length; i++)
                {
                    enemies[i].m_IsMove = true;
                }
            }
        }

        /// <summary>
        /// 设置怪物是否能执行运动
        /// </summary>
        /// <param name="isStop"></param>
        public void IsStopEnemyMove(bool isStop)
        {
            // m_EnemySum stays 0 until the map-end callback runs, so before the game starts this
            // call does nothing. Passing true stops every enemy and false lets them move again.
            if (m_EnemySum > 0)
            {
                BaseEnemy[] enemies = UnityEngine.Object.FindObjectsOfType<BaseEnemy>();
                for (int i = 0; i < enemies.Length; i++)
                {
                    enemies[i].m_IsMove = !isStop;
                }
            }
        }

        /// <summary>
        /// 获取当前怪物死亡数
        /// </summary>
        /// <returns></returns>
        public int GetCurEnemyCount()
        {
            if (m_EnemySum > 0)
            {
                // Example: 5 enemies found at map end and 3 still present now gives 5 - 3 = 2
                // defeated. A level with no enemies always gives 0.
                BaseEnemy[] enemies = UnityEngine.Object.FindObjectsOfType<BaseEnemy>();
                return m_EnemySum - enemies.Length;
            }
            return 0;
        }

        /// <summary>
        /// 怪物向上能否移动
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public bool UpMove(int i, int j)
        {
            // Requires i >= 1, or reading row i - 1 goes outside the array. Upward moves alone may
            // also enter Diamond and Stone cells; an unshielded player cell is enterable, and
            // anything else blocks.
            if (m_LevelManager.m_Maps[i - 1, j] == null) { return true; }

            if (m_LevelManager.m_Maps[i - 1, j].CompareTag("Player"))
            {
                //如果此时玩家开了盾牌，则怪物不能移动，否则怪物能移动
                if (m_HeroManager.GetIsOpenShield())
                {
                    return false;
                }
                return true;
            }
            if (m_LevelManager.m_Maps[i - 1, j].CompareTag("Diamond"))
            {
                return true;
            }
            if (m_LevelManager.m_Maps[i - 1, j].CompareTag("Stone"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 怪物能否向下移动
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public bool DownMove(int i, int j)
        {
            // Requires i + 1 to be below the 30 rows of m_Maps. Only an empty cell or an
            // unshielded player allows the move.
            if (m_LevelManager.m_Maps[i + 1, j] == null) { return true; }

            if (m_LevelManager.m_Maps[i + 1, j].CompareTag("Player"))
            {
                //如果此时玩家开了盾牌，则怪物不能移动，否则怪物能移动
                if (m_HeroManager.GetIsOpenShield())
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 怪物能否向左移动
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public bool LeftMove(int i, int j)
        {
            // Requires j >= 1. The same rule as DownMove, applied to the cell on the left.
            if (m_LevelManager.m_Maps[i, j - 1] == null) { return true; }

            if (m_LevelManager.m_Maps[i, j - 1].CompareTag("Player"))
            {
                //如果此时玩家开了盾牌，则怪物不能移动，否则怪物能移动
                if (m_HeroManager.GetIsOpenShield())
                {
                    return false;
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// 怪物能否向右移动
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public bool RightMove(int i, int j)
        {
            // Requires j + 1 to be below the 20 columns of m_Maps. The same rule, applied to the
            // cell on the right.
            if (m_LevelManager.m_Maps[i, j + 1] == null) { return true; }

            if (m_LevelManager.m_Maps[i, j + 1].CompareTag("Player"))
            {
                //如果此时玩家开了盾牌，则怪物不能移动，否则怪物能移动
                if (m_HeroManager.GetIsOpenShield())
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 怪物死后周围相应的物体爆炸
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        public void BlastEffect(int i, int j)
        {
            GameObject temp;
            // Visits the 3x3 block centred on (i, j), the centre included, so i and j must each be
            // at least 1 and below their last index. Example: (5, 5) covers rows 4 to 6 and
            // columns 6 down to 4.
            for (int x = i - 1; x <= (i + 1); x++)
            {
                for (int y = (j + 1); y >= (j - 1); y--)
                {
                    // An empty cell gets only the explosion effect. An object that matches none of
                    // the branches below is left as it is, with no effect.
                    if (m_LevelManager.m_Maps[x, y] == null)
                    {
                        temp = m_PM.Request("BombEffectPool");
                        temp.transform.position = m_LevelManager.v3[x, y];
                    }
                    else if (m_LevelManager.m_Maps[x, y].GetComponent<Element>() != null)
                    {
                        // An Element that is not marked isDestroyByExplode blocks the blast and
                        // gets no effect. Element is tested before BaseEnemy, so an object
                        // carrying both follows this rule.
                        if (m_LevelManager.m_Maps[x, y].GetComponent<Element>().isDestroyByExplode)
                        {
                            temp = m_PM.Request("BombEffectPool");
                            temp.transform.position = m_LevelManager.v3[x, y];
                            UnityEngine.GameObject.Destroy(m_LevelManager.m_Maps[x, y]);
                            // Destroy takes effect at the end of the frame, so the cell is cleared
                            // now so that later grid checks in this frame already see it as empty.
                            m_LevelManager.m_Maps[x, y] = null;
                        }
                    }
                    else if (m_LevelManager.m_Maps[x, y].GetComponent<BaseEnemy>() != null)
                    {
                        // Enemies in range are always destroyed, including one still registered in
                        // the centre cell.
                        temp = m_PM.Request("BombEffectPool");
                        temp.transform.position = m_LevelManager.v3[x, y];
                        UnityEngine.GameObject.Destroy(m_LevelManager.m_Maps[x, y]);
                        m_LevelManager.m_Maps[x, y] = null;
                    }
                    else if (m_LevelManager.m_Maps[x, y].CompareTag("Player"))
                    {
                        if (m_HeroManager.GetIsOpenShield())
                        {
                            // A shielded player is skipped outright, with no effect and no damage.
                            continue;
                        }
                        temp = m_PM.Request("BombEffectPool");
                        temp.transform.position = m_LevelManager.v3[x, y];
                        // HeroDie destroys the player object itself, so only the grid cell is
                        // cleared here.
                        m_HeroManager.HeroDie();
                        m_LevelManager.m_Maps[x, y] = null;
                    }
                }
            }
        }
        /// <summary>
        /// 创建钻石
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void CreateDiamond(int x, int y)
        {
            // Loads the prefab that ResourcePathManager gives for element "4". The 3x3 loop and
            // the bounds it needs match BlastEffect, and a new object goes wherever BlastEffect
            // would have removed one or found empty space.
            GameObject diamond = Resources.Load(m_RPM.GetMineElementPath("4")) as GameObject;
            for (int i = (x - 1); i <= (x + 1); i++)
            {
                for (int j = (y + 1); j >= (y - 1); j--)
                {
                    if (m_LevelManager.m_Maps[i, j] == null)
                    {
                        GameObject go = Instantiate(diamond);
                        // SetPosition and the m_Maps entry record the same cell, so the object's
                        // own grid coordinates and the map agree. The object is parented under
                        // this manager, not under LevelManager.
                        go.GetComponent<IGameElement>().SetPosition(i, j);
                        m_LevelManager.m_Maps[i, j] = go;
                        go.transform.position = m_LevelManager.v3[i, j];
                        go.transform.parent = transform;
                    }
                    else if (m_LevelManager.m_Maps[i, j].GetComponent<Element>() != null)
                    {
                        if (m_LevelManager.m_Maps[i, j].GetComponent<Element>().isDestroyByExplode)
                        {
                            Create(i, j, diamond);
                        }
                    }
                    else if (m_LevelManager.m_Maps[i, j].GetComponent<BaseEnemy>() != null)
                    {
                        Create(i, j, diamond);
                    }
                    else if (m_LevelManager.m_Maps[i, j].CompareTag("Player"))
                    {
                        if (m_HeroManager.GetIsOpenShield())
                        {
                            // A shielded player keeps the cell, so no diamond is placed there.
                            continue;
                        }
                        // The player is killed first and its cell is then taken by a new diamond,
                        // the same way as the empty-cell branch.
                        m_HeroManager.HeroDie();
                        m_LevelManager.m_Maps[i, j] = null;
                        GameObject go = Instantiate(diamond);
                        go.GetComponent<IGameElement>().SetPosition(i, j);
                        m_LevelManager.m_Maps[i, j] = go;
                        go.transform.position = m_LevelManager.v3[i, j];
                        go.transform.parent = transform;
                    }
                }

            }
            diamond = null;
            return;
        }
        /// <summary>
        /// Replaces whatever occupies (i, j) with a new instance of obj. The old object is
        /// destroyed at the end of the frame, but the cell points to the new one immediately.
        /// </summary>
        private void Create(int i, int j, GameObject obj)
        {
            GameObject.Destroy(m_LevelManager.m_Maps[i, j]);
            m_LevelManager.m_Maps[i, j] = null;
            GameObject go = Instantiate(obj);
            go.GetComponent<IGameElement>().SetPosition(i, j);
            m_LevelManager.m_Maps[i, j] = go;
            go.transform.position = m_LevelManager.v3[i, j];
            go.transform.parent = transform;
        }

        void OnDestroy()
        {
            // Detaches from LevelManager's event so it cannot call into this destroyed component.
            m_LevelManager.OnCreateMapEndCallBack -= OnCreateMapCallBackEnd;
        }
    }
}
