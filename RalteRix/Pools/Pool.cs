/*
 * Object pool for one Resources prefab. Start prewarms m_PrefabCount inactive instances, parents
 * them under this transform and queues them. Request hands one out, making a new instance when the
 * queue is empty, and calls its IObjectInfo.Init. Recycle queues it again, calls Recover and
 * deactivates it. m_PrefabCount tracks every instance created, so GetCurDeQueueNumber can count
 * those in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RalteRix.Interface;

namespace RalteRix.Pools
{
    public class Pool : MonoBehaviour
    {
        public string m_PoolName;
        public int m_PrefabCount;
        public string m_PrefabName;
        public Object m_Prefab;
        private GameObject temp;
        public Queue<GameObject> m_queue = new Queue<GameObject>();
        private void Start()
        {
            // The prefab name is a path relative to a Resources folder; every instance, including
            // overflow ones, comes from this one loaded asset.
            m_Prefab = Resources.Load(m_PrefabName);
            for (int i = 0; i < m_PrefabCount; i++)
            {
                temp = Instantiate(m_Prefab) as GameObject;
                temp.transform.SetParent(this.transform);
                m_queue.Enqueue(temp);
                // Only logs whether the prefab implements IObjectInfo; the instance is queued
                // either way.
                if (temp.GetComponent<IObjectInfo>() != null)
                {
                    Debug.Log("初始化池对象");
                }
                else
                {
                    Debug.LogError("对象池中对象没有实现IObjectInfo接口");
                }

                temp.SetActive(false);
            }
            Debug.Log("生成具体的池");

        }

        public GameObject Request()
        {
            if (m_queue.Count == 0)
            {
                // When the queue is empty, a new instance is made beyond the prewarmed count and
                // counted in it. It is not queued until it is recycled.
                temp = Instantiate(m_Prefab) as GameObject;
                temp.transform.SetParent(this.transform);
                m_PrefabCount++;
            }
            else
            {
                temp = m_queue.Dequeue();
                // Queued instances are inactive, so they are activated before Init runs.
                temp.SetActive(true);
            }
            if (temp.GetComponent<IObjectInfo>() != null)
            {
                // Init is called on every hand-out, new or reused, so pooled components restart
                // their per-use behaviour here, as RecycleBomb does with its timer.
                temp.GetComponent<IObjectInfo>().Init();
            }
            else
            {
                Debug.LogError("对象池中对象没有实现IObjectInfo接口");
                return null;
            }


            return temp;
        }

        public void Recycle(GameObject obj)
        {
            // The object is enqueued before Recover and deactivation; Request later reactivates
            // it.
            m_queue.Enqueue(obj);
            if (obj.GetComponent<IObjectInfo>() != null)
            {
                obj.GetComponent<IObjectInfo>().Recover();
            }
            else
            {
                Debug.LogError("对象池中对象没有实现IObjectInfo接口");
            }
            obj.SetActive(false);
        }

        /// <summary>
        /// Counts objects in use: every instance made, prewarmed or overflow, less those queued.
        /// </summary>
        public int GetCurDeQueueNumber()
        {
            // Example: 5 prewarmed plus 2 overflow gives m_PrefabCount 7; with 3 queued, 4 are in
            // use.
            return m_PrefabCount - m_queue.Count;
        }
    }
}
