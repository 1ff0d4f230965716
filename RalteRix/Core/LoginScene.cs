/*
 * Login scene startup: gets the shared UI manager in Start, opens the login panels a frame later
 * through a coroutine, and empties the panel pool on destroy.
 */
using RalteRix.Managers;
using RalteRix.Singletons;
using System.Collections;

using UnityEngine;

namespace RalteRix.Core
{
    public class LoginScene : MonoBehaviour
    {
        UIManager m_UIManager;

        void Start()
        {
            m_UIManager = SingletonTemplate<UIManager>.GetInstance();
            // Started by name, so this string must match the LoadPanel method.
            StartCoroutine("LoadPanel");
            
        }

        IEnumerator LoadPanel()
        {
            // Delays OnLoginScene by one frame.
            yield return null;
            m_UIManager.OnLoginScene();
        }

        void Update()
        {

        }
        void OnDestroy()
        {
            m_UIManager.ClearPanelPool();
        }
    }   
}
