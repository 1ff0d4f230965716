///管理放置在关卡中的管理者  【只存放于选择关卡中有用的管理者】
///2016.3.4 

using RalteRix.Singletons;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalteRix.Managers
{
    public partial class LocalManager : MonoBehaviour
    {
        /// <summary>
        /// Reassigned on every Awake, so the most recently loaded level object is the root used by
        /// GetSingleton.
        /// </summary>
        private static GameObject s_GameRoot;

        /// <summary>
        /// Static list, so entries stay across level loads unless they are cleared; each release
        /// empties it.
        /// </summary>
        private static IList<Action> m_Singletonreleaselist = new List<Action>();

        private LevelManager m_LevelManager;

        void Awake()
        {
            s_GameRoot = gameObject;
            OnInit();
        }

        void Start()
        {
        }

        /// <summary>
        /// 单例对象初始化
        /// </summary>
        private void OnInit()
        {
            Debug.Log("初始化关卡场景中单例");
            // LevelManager is added before the others; HeroManager's OnInit reads its m_CurLevel.
            AddSingletonManagerLevel<LevelManager>();

            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();

            AddSingletonManagerLevel<HeroManager>();
            AddSingletonManagerLevel<TimerManager>();
            AddSingletonManagerLevel<PoolManager>();
            AddSingletonManagerLevel<PropManager>();
            AddSingletonManagerLevel<EnemyManager>();
            AddSingletonManagerLevel<PropManager>();
            AddSingletonManagerLevel<BuffManager>();
            AddSingletonManagerLevel<EffectManager>();
            // Called last, because it raises the event that HeroManager and EnemyManager subscribe
            // to in their OnInit.
            m_LevelManager.StartGame();
        }

        /// <summary>
        /// 在关卡场景中得到单例对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetSingleton<T>() where T : SingletonTemplate<T>
        {
            // A missing T is added first, then returned.
            T t = s_GameRoot.GetComponent<T>();
            if (t == null)
            {
                AddSingletonManagerLevel<T>();
                t = s_GameRoot.GetComponent<T>();
            }
            return t;
        }
        /// <summary>
        /// 释放场景中的所有单例并销毁挂载对象
        /// </summary>
        private void OnApplicationQuit()
        {
            if (m_Singletonreleaselist.Count > 0)
            {
                // Releases in the reverse order of adding, then empties the list.
                for (int i = m_Singletonreleaselist.Count - 1; i >= 0; i--)
                {
                    m_Singletonreleaselist[i].Invoke();
                }
                m_Singletonreleaselist.Clear();
            }
            // Destroying this object also destroys the level managers attached to it.
            Destroy(gameObject);
            Debug.Log("卸载单例");
        }

        void OnDestroy()
        {
            Debug.Log("卸载levelManager");
            // Scene unloads go through the same release path; the list was emptied on the first
            // pass, so a repeated run releases nothing.
            this.OnApplicationQuit();
            // Forces a full garbage collection after the level managers are released.
            GC.Collect();
        }
    }
}
