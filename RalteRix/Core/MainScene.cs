/*
 * Main scene startup: gets the user and UI manager singletons in Start and opens the main panels a
 * frame later. On destroy, it stops pending coroutines and then clears ranking data and the panel
 * pool.
 */
using RalteRix.Managers;
using RalteRix.Singletons;
using System.Collections;

using UnityEngine;

namespace RalteRix.Core
{
    public class MainScene : MonoBehaviour
    {
        UserManager m_UserManager;
        UIManager m_UiManager;

        void Start()
        {
            m_UserManager = SingletonTemplate<UserManager>.GetInstance();
            m_UiManager = SingletonTemplate<UIManager>.GetInstance();
            // The coroutine is started by name, so this string must stay equal to LoadPanel.
            StartCoroutine("LoadPanel");

        }

        void Update()
        {

        }

        IEnumerator LoadPanel()
        {
            yield return null;
            m_UiManager.OnMainScene();
        }

        void OnDestroy()
        {
            // Stops a pending LoadPanel first, so OnMainScene cannot fire after teardown has
            // begun.
            StopAllCoroutines();
            m_UserManager.ClearRankingData();
            m_UiManager.ClearPanelPool();
        }
    }
    
}
