///掌管整个关卡中的所有地图元素数据处理
///关卡元素内部ID+":"+外部ID
///2016/2/27

using RalteRix.Interface;
using RalteRix.Levels;
using RalteRix.SceneElements;
using RalteRix.Singletons;
using System;
using UnityEngine;

namespace RalteRix.Managers
{
    /// <summary>
    /// Loads the current level, computes a world position for every grid cell and builds the map
    /// objects; StartGame then signals the other managers that play can begin.
    /// </summary>
    public class LevelManager : SingletonTemplate<LevelManager>
    {
        //用户管理类
        private UserManager m_UserManager;
        //资源地址管理类
        private ResourcePathManager m_RM;
        //一下---地图数据-----
        public Level m_CurLevel;

        private GameObject element;

        private int index;

        /// <summary>
        /// World position of each cell, 30 rows by 20 columns, indexed [row, column] the same way
        /// as m_Maps.
        /// </summary>
        public Vector3[,] v3 = new Vector3[30, 20];

        /// <summary>
        /// The object in each cell; null means an empty cell, which EnemyManager treats as open
        /// space.
        /// </summary>
        public GameObject[,] m_Maps = new GameObject[30, 20];

        public event Action OnCreateMapEndCallBack;

        public override void Init()
        {
            base.Init();
            OnInit();
        }
        void Start()
        {
        }
        public override void Release()
        {
            base.Release();
        }

        void OnInit()
        {
            m_UserManager = SingletonTemplate<UserManager>.GetInstance();
            m_RM = SingletonTemplate<ResourcePathManager>.GetInstance();
            m_CurLevel = Level.GetInstance();
            // The level table must be loaded before positions are used and before the map is read;
            // CreateMapPosition comes first because ReadMapData places objects at v3.
            m_CurLevel.Init(m_UserManager.m_CurLevel);
            CreateMapPosition();
            ReadMapData();

        }
        /// <summary>
        /// 创建地图上所有点位置
        /// </summary>
        private void CreateMapPosition()
        {
            for (int i = 0; i < v3.GetLength(0); i++)
            {//行
                for (int j = 0; j < v3.GetLength(1); j++)
                {//列
                    // Columns step +0.64 in x and rows step -0.64 in y, so row 0 is at the top.
                    // Example: [0,0] gives (-6.08, 9.28, 10) and [29,19] gives (6.08, -9.28, 10).
                    // Rounding to two places removes floating-point drift.
                    v3[i, j] = new Vector3((float)Math.Round(-6.08 + j * 0.64, 2), (float)Math.Round(9.28 - i * 0.64, 2), 10);
                }
            }
        }

        /// <summary>
        /// 读取所有地图数据信息
        /// </summary>
        private void ReadMapData()
        {
            // Restarting at 1 means the guide cards of each build are numbered 1, 2, 3 and so on.
            index = 1;
            // The table is read from its last cell back to [0,0], and its size must fit within the
            // 30 by 20 arrays. The reverse order decides which guide card gets which number.
            for (int i = m_CurLevel.m_Table.GetLength(0) - 1; i >= 0; i--)
            {
                for (int j = m_CurLevel.m_Table.GetLength(1) - 1; j >= 0; j--)
                {
                    // A cell whose id has no path stays null in m_Maps.
                    if (string.IsNullOrEmpty(m_RM.GetMineElementPath(m_CurLevel.m_Table[i, j])))
                    {//如果当前元素为空值---与空气对应
                        continue;
                    }
                    //实例化游戏物质
                    element = Instantiate(Resources.Load(m_RM.GetMineElementPath(m_CurLevel.m_Table[i, j])), v3[i, j], Quaternion.identity) as GameObject;
                    if (element.GetComponent<IGameElement>() != null)
                    {//如果脚本中是实现了游戏物体地图元素接口 IGameElement
                        element.GetComponent<IGameElement>().SetPosition(i, j);
                        if (element.CompareTag("GuideCard"))
                        {
                            // Example: if UserManager's current level is 3, the first guide card
                            // met is given "3_1" and the next one "3_2".
                            element.GetComponent<GuideCard>().m_Index = m_UserManager.m_CurLevel + "_" + index++;
                        }
                    }
                    else
                    {
                        Debug.Log(element.name);
                        Debug.LogError("场景对象中没有实现IGameElement接口");
                    }
                    // Objects without IGameElement are still parented and stored, only logged as
                    // errors.
                    element.transform.parent = transform;
                    m_Maps[i, j] = element;
                }
            }
            Debug.Log("创建地图成功");
            // Releases the loaded assets that no instance refers to anymore.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        public void StartGame()
        {
            Debug.Log("开始游戏初始化完成");
            // Handlers subscribed here include HeroManager, which enables player input, and
            // EnemyManager, which counts enemies and lets them move.
            if (OnCreateMapEndCallBack != null)
            {
                OnCreateMapEndCallBack();
            }
        }
        /// <summary>
        /// 获取本关需要获取钻石数（达到此数，则胜利）
        /// </summary>
        /// <returns></returns>
        public int GetWinDiamondNum()
        {
            // Same parse as HeroManager.OnInit; it throws a FormatException on a non-integer
            // string.
            return int.Parse(m_CurLevel.m_WinFunction);
        }

        /// <summary>
        /// 获取本关得星的时间
        /// </summary>
        /// <returns></returns>
        public int GetStarTimer()
        {
            int i_WinTime = int.Parse(m_CurLevel.m_GameTime);
            int i_StarTime = int.Parse(m_CurLevel.m_StarConditionTime);
            // Example: a game time of 120 and a star condition of 30 give 90.
            return i_WinTime - i_StarTime;
        }

        void OnDestroy()
        {
        }
    }
}
