///管理放置在全局的管理者 ///全局管理者包含--登录场景与选择关卡场景中的所有管理类
///2016.3.10 

using RalteRix.SDKs;
using RalteRix.Singletons;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalteRix.Managers
{
    public class GlobalManager : MonoBehaviour
    {
        /// <summary>
        /// 是否唯一
        /// </summary>
        private static bool s_IsSingle = true;
        /// <summary>
        /// 挂载对象
        /// </summary>
        private static GameObject s_GameRoot;

        /// <summary>
        /// Holds one Release call per manager, in the order the managers were added, so they can be
        /// released in reverse.
        /// </summary>
        private static IList<Action> m_Singletonreleaselist = new List<Action>();

        void Awake()
        {
            // s_IsSingle is static and becomes false at the end of the first OnInit. A later
            // GlobalManager that wakes up, for example when this scene loads again, skips setup,
            // so the first root is kept.
            if (s_IsSingle)
            {
                s_GameRoot = gameObject;
                // DontDestroyOnLoad keeps the root, and every manager component on it, alive
                // across scene loads.
                DontDestroyOnLoad(gameObject);
                OnInit();
            }
        }

        /// <summary>
        /// 管理类初始化
        /// </summary>
        void OnInit()
        {
            Debug.Log("初始化各种全局Manager");
            // Each manager's Init runs inside AddSingletonManager, in the order of these calls, so
            // a manager whose Init looks up another one relies on that one being listed above it.
            AddSingletonManager<SaveManager>();
            AddSingletonManager<ResourcePathManager>();
            AddSingletonManager<UIResourceManager>();
            AddSingletonManager<AudioManager>();
            AddSingletonManager<UserManager>();
            AddSingletonManager<WWWManager>();
            AddSingletonManager<UIManager>();
            AddSingletonManager<TalkingDataManager>();

            
            s_IsSingle = false;
            // Started by name, so the string must match the method name GoLoginScene.
            StartCoroutine("GoLoginScene");
        }
        void Start()
        {
        }

        /// <summary>
        /// 初始化加载完所有的管理者后，跳转到登录场景
        /// </summary>
        /// <returns></returns>
        IEnumerator GoLoginScene()
        {
            Debug.Log("全局管理者加载完毕,跳转到login界面");
            // Waits 0.1 seconds before switching scenes.
            yield return new WaitForSeconds(0.1f);

            SceneManager.LoadScene("LoginScene");
        }

        private static void AddSingletonManager<T>() where T : SingletonTemplate<T>
        {
            // A manager already on the root is not added again, so it is not initialized twice and
            // gets no second release entry.
            if (s_GameRoot.GetComponent<T>() == null)
            {//GameRoot没有添加过此脚本
                T t = s_GameRoot.AddComponent<T>();
                // The instance is registered before Init runs.
                t.SetInstance(t);
                t.Init();
                m_Singletonreleaselist.Add(() =>
                {
                    t.Release();
                });
            }
        }

        /// <summary>
        /// 在全局管理者被销毁之前，释放一些须释放的资源
        /// </summary>
        public void OnApplicationQuit()
        {
            if (m_Singletonreleaselist.Count > 0)
            {
                // Releases in the reverse order of adding, so managers added later are released
                // before the ones they were added after.
                for (int i = m_Singletonreleaselist.Count - 1; i >= 0; i--)
                {
                    m_Singletonreleaselist[i].Invoke();
                }
                // Emptying the list means a second call releases nothing.
                m_Singletonreleaselist.Clear();
            }
        }

        /// <summary>
        /// 在关卡场景中得到单例对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetSingleton<T>() where T : SingletonTemplate<T>
        {
            // s_GameRoot is set in Awake, so this may only be called after a GlobalManager has
            // woken up; a missing manager is added on demand.
            T t = s_GameRoot.GetComponent<T>();
            if (t == null)
            {
                AddSingletonManager<T>();
                t = s_GameRoot.GetComponent<T>();
            }

            return t;
        }

    }
}
