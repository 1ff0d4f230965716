///对象池管理类
///2016.3.7


using RalteRix.Pools;
using RalteRix.Singletons;
using System.Collections.Generic;
using UnityEngine;

namespace RalteRix.Managers
{
    /// <summary>
    /// Creates five object pools by name at start-up and forwards Request, Recycle and queue-count
    /// calls to the Pool component on each one.
    /// </summary>
    public class PoolManager : SingletonTemplate<PoolManager>
    {
        /// <summary>
        /// Maps each pool name to its pool object; EnemyManager requests "BombEffectPool" through
        /// this map.
        /// </summary>
        public Dictionary<string, GameObject> m_pools = new Dictionary<string, GameObject>();
        /// <summary>
        /// 对象池名称
        /// </summary>
        private string[] m_PoolName;
        /// <summary>
        /// 预知体名
        /// </summary>
        private string[] m_PrefabName;
        /// <summary>
        /// 对象池中对象个数
        /// </summary>
        private int[] m_poolObjectCount;


        public int m_PoolCount;
        /// <summary>
        /// 资源路径管理类
        /// </summary>
        private ResourcePathManager m_RPM;


        public override void Init()
        {
            base.Init();
            OnInit();
        }

        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void OnInit()
        {
            m_RPM = SingletonTemplate<ResourcePathManager>.GetInstance();
            // These three arrays run in parallel: entry i of each one describes the same pool.
            // Example: "BombEffectPool" uses "BombEffect" with a count of 1.
            m_PoolName = new string[] { "AddDiamonedPool", "BubbleEffectPool", "UIAddDiamondPool", "BombEffectPool", "PropEffectPool" };
            m_PrefabName = new string[] { "AddDiamond", "BrokenBubble", "UIAddDiamond", "BombEffect", "PropEffect" };
            m_poolObjectCount = new int[] { 10, 10, 10, 1, 1 };
            // The count comes from the name array, so the prefab and count arrays must be at least
            // as long.
            m_PoolCount = m_PoolName.Length;
            CreatePools();
        }
        /// <summary>
        /// 清理字典
        /// </summary>
        public void ClearDictionary()
        {
            m_pools.Clear();
        }
        /// <summary>
        /// 创建对象池
        /// </summary>
        public void CreatePools()
        {
            // Dictionary.Add throws on a duplicate key, so the map is cleared before it is
            // refilled.
            m_pools.Clear();
            //加载对象池的预制体
            GameObject poolPrefeb = Resources.Load(m_RPM.GetPoolPath("pool")) as GameObject;

            for (int i = 0; i < m_PoolCount; i++)
            {
                GameObject pool = Instantiate(poolPrefeb);
                pool.name = m_PoolName[i];
                pool.transform.SetParent(transform);
                // Sets the pool's name, object count and resolved prefab path on its Pool
                // component; the Pool itself decides what it does with them.
                pool.GetComponent<Pool>().m_PoolName = m_PoolName[i];
                pool.GetComponent<Pool>().m_PrefabCount = m_poolObjectCount[i];
                pool.GetComponent<Pool>().m_PrefabName = m_RPM.GetPoolPath(m_PrefabName[i]);
                m_pools.Add(m_PoolName[i], pool);
            }
        }
        /// <summary>
        /// 从对象池中得到对象
        /// </summary>
        /// <param name="poolName"></param>
        /// <returns></returns>
        public GameObject Request(string poolName)
        {
            // The dictionary indexer throws a KeyNotFoundException for a name not in m_PoolName.
            return m_pools[poolName].GetComponent<Pool>().Request();
        }
        /// <summary>
        /// 返回对象池对象
        /// </summary>
        /// <param name="obj">返回来的对象</param>
        /// <param name="poolName">对象池分类名称</param>
        public void Recycle(GameObject obj, string poolName)
        {
            m_pools[poolName].GetComponent<Pool>().Recycle(obj);
        }

        /// <summary>
        /// Passes the pool's current dequeue count through unchanged; unknown names throw just as
        /// in Request.
        /// </summary>
        public int GetDequeueNumber(string poolNmae)
        {
            return m_pools[poolNmae].GetComponent<Pool>().GetCurDeQueueNumber();
        }
    }
}
