/*
 * Level scene startup: gets the shared UI manager in Awake and opens the level panels one frame
 * later through a coroutine. When the scene object is destroyed, it clears the manager's panel
 * pool.
 */
using RalteRix.Managers;
using RalteRix.Singletons;
using System.Collections;

using UnityEngine;

namespace RalteRix.Core
{
    public class LevelScene : MonoBehaviour
    {
        UIManager m_UImanager;

        void Awake()
        {
            m_UImanager = SingletonTemplate<UIManager>.GetInstance();
            // The coroutine is started by its name as a string, so renaming LoadPanel stops it
            // from running.
            StartCoroutine("LoadPanel");
        }

        void Start()
        {

        }

        void Update()
        {

        }

        IEnumerator LoadPanel()
        {
            // Holds OnLevelScene back until the next frame.
            yield return null;
            m_UImanager.OnLevelScene();
        }

        void OnDestroy()
        {
            m_UImanager.ClearPanelPool();
        }
    }

}
