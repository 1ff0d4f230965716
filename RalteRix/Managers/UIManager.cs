/*
 * Keeps one BaseUI instance per panel name in m_Pool and shows panels under the scene's UI root.
 * Init fetches the ResourcePathManager and Start creates the pool, so both must have run before
 * any scene setup or open call. Each On*Scene method finds the object tagged MainUIRoot and
 * registers that scene's panels, either by loading prefabs from Resources or by taking objects
 * already placed in the scene. The open methods reuse a pooled panel when its name is present and
 * otherwise instantiate and pool it, some first handing data to the panel's component.
 * ClearPanelPool empties the pool between scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalteRix.UI;
using RalteRix.Singletons;

namespace RalteRix.Managers
{
    /// <summary>
    /// UIManager
    /// into scene auto build 
    /// </summary>
    public class UIManager : SingletonTemplate<UIManager>
    {
        #region Private Mark
        private GameObject m_QuitPanel;

        /// <summary>
        /// Keys are the panel names passed to GetUIPanelPath; each name can appear only once, since
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        [SerializeField]
        private Dictionary<string, BaseUI> m_Pool;
        /// <summary>
        /// Scratch list used only by ClearPanelPool to hold the keys while entries are removed.
        /// </summary>
        private IList<string> m_KeysPool;
        private ResourcePathManager m_RPM;
        /// <summary>
        /// Set by each On*Scene method; panels created on demand are parented here, so before any
        /// scene setup this is still null.
        /// </summary>
        private Transform m_UIRoot;

        #endregion

        #region Private Fnction

        public override void Init()
        {
            base.Init();
            OnInit();
        }
        public override void Release()
        {
            base.Release();
        }

        private void OnInit()
        {
            // Every panel load resolves its Resources path through this manager.
            m_RPM = ResourcePathManager.GetInstance();
        }

        /// <summary>
        /// The pool is created here rather than in Init, so Unity must have called Start on this
        /// component before a scene setup registers panels.
        /// </summary>
        private void Start()
        {
            m_Pool = new Dictionary<string, BaseUI>();
            m_KeysPool = new List<string>();
        }

        /// <summary>
        /// login scene
        /// </summary>
        public void OnLoginScene()
        { 
            // FindGameObjectWithTag returns null when no object carries the tag, and reading
            // transform would then throw, so the scene must contain a MainUIRoot object.
            m_UIRoot = GameObject.FindGameObjectWithTag("MainUIRoot").transform;
            // Registering the quit panel lets the Android back key handled in Update open it.
            SetUp("WidgetQuitPanel",m_UIRoot);
        }

        public void OpenPanelLoginScene(string panelName)
        {
            // A pooled panel is reopened and moved to the last sibling, which Unity UI draws above
            // its siblings.
            if (m_Pool.ContainsKey(panelName))
            {
                m_Pool[panelName].OpenPanel();
                m_Pool[panelName].transform.SetAsLastSibling();
                return;
            }

            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(panelName))) as GameObject;
            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent instead of its world placement.
            g.transform.SetParent(m_UIRoot, false);

            g.transform.SetAsLastSibling();

            // The new instance gets no OpenPanel call; it shows in whatever state the prefab has.
            m_Pool.Add(panelName, g.GetComponent<BaseUI>());
        }

        /// <summary>
        /// main scene init
        /// </summary>
        public void OnMainScene()
        {
            m_UIRoot = GameObject.FindGameObjectWithTag("MainUIRoot").transform;
            // WidgetBuyGoldPanel already exists in the main scene, so that scene object is pooled
            // instead of a new copy being loaded.
            SetUp("WidgetBuyGoldPanel", FindObjectOfType<WidgetBuyGoldPanel>());
            // These names go in through Dictionary.Add, so the pool must be cleared between scene
            // setups, or a name repeated across scenes such as WidgetQuitPanel throws.
            SetUp("ErrorInfo", m_UIRoot);
            SetUp("WidgetQuitPanel", m_UIRoot);
            SetUp("WidgetOpenLevelPrompt",m_UIRoot);
            SetUp("WWWErrorPanel", m_UIRoot);
        }

        public void OpenPanelMainScene(string panelName,string imgPath)
        {
            if (m_Pool.ContainsKey(panelName))
            {
                // The image name is set before OpenPanel so the prompt has it when it opens; the
                // pooled panel must carry a WidgetOpenLevelPrompt component.
                m_Pool[panelName].GetComponent<WidgetOpenLevelPrompt>().m_ImageName = imgPath;
                m_Pool[panelName].OpenPanel();
                m_Pool[panelName].transform.SetAsLastSibling();
                return;
            }
            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(panelName))) as GameObject;
            g.GetComponent<WidgetOpenLevelPrompt>().m_ImageName = imgPath;
            g.transform.SetParent(m_UIRoot, false);
            g.transform.SetAsLastSibling();

            m_Pool.Add(panelName, g.GetComponent<BaseUI>());
        
        }

        public void OpenPanelMainScene(string panelName)
        {
            if (m_Pool.ContainsKey(panelName))
            {
                m_Pool[panelName].OpenPanel();
                m_Pool[panelName].transform.SetAsLastSibling();
                return;
            }
            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(panelName))) as GameObject;
            g.transform.SetParent(m_UIRoot, false);
            g.transform.SetAsLastSibling();

            m_Pool.Add(panelName, g.GetComponent<BaseUI>());
        
        }

        public void OpenPanelMainScene(string panelName,string errInfo,string parameter)
        {
            if(m_Pool.ContainsKey(panelName))
            {
                // The error text is handed to the ErrorInfo component before the panel is shown.
                m_Pool[panelName].GetComponent<ErrorInfo>().ChangeNameErrCallBack(errInfo);
                m_Pool[panelName].OpenPanel();
                m_Pool[panelName].transform.SetAsLastSibling();
                return;
            }

            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(panelName))) as GameObject;
            g.GetComponent<ErrorInfo>().ChangeNameErrCallBack(errInfo);
            g.transform.SetParent(m_UIRoot, false);
            g.transform.SetAsLastSibling();

            m_Pool.Add(panelName, g.GetComponent<BaseUI>());

        }
        /// <summary>
        /// level scene
        /// </summary>
        public void OnLevelScene()
        {
            m_UIRoot = GameObject.FindGameObjectWithTag("MainUIRoot").transform;
            // Most level panels are already placed in the level scene and are pooled as found;
            // only TextInfoPanel and WidgetQuitPanel are loaded as prefabs.
            SetUp("TextInfoPanel", m_UIRoot);
            SetUp("WidgetQuitPanel",m_UIRoot);
            SetUp("WidgetGuideCardPanel", FindObjectOfType<WidgetGuideCardPanel>());
            SetUp("WidgetSettlementUI", FindObjectOfType<WidgetSettlementUI>());
            SetUp("HaveBeenCollectedGuideCardPanel", FindObjectOfType<HaveBeenCollectedGuideCardPanel>());
            SetUp("WidgetGetStarInfoPanel", FindObjectOfType<WidgetGetStarInfoPanel>());
            SetUp("WidgetBuyPropTipsPanel", FindObjectOfType<WidgetBuyPropTipsPanel>());
            SetUp("WidgetLoseUI", FindObjectOfType<WidgetLoseUI>());
            SetUp("WWWErrorPanel", FindObjectOfType<WWWErrorPanel>());
            SetUp("WidgetOpenLevelPrompt", FindObjectOfType<WidgetOpenLevelPrompt>());
        }

        public void OpenPanelLevelScene(string panel)
        {
            if (m_Pool.ContainsKey(panel))
            {
                m_Pool[panel].OpenPanel();
                m_Pool[panel].transform.SetAsLastSibling();
                return;
            }

            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(panel))) as GameObject;
            g.transform.SetParent(m_UIRoot, false);
            g.transform.SetAsLastSibling();

            m_Pool.Add(panel, g.GetComponent<BaseUI>());
        }

        public void OpenPanelLevelScene(string panel,State.ECommonUIType ecuit,GameObject buyBtn)
        {
            if (m_Pool.ContainsKey(panel))
            {
                // SetShowPanel receives the UI type and the buy button before the panel opens.
                m_Pool[panel].GetComponent<WidgetBuyPropTipsPanel>().SetShowPanel(ecuit,buyBtn);
                m_Pool[panel].OpenPanel();
                m_Pool[panel].transform.SetAsLastSibling();
                return;
            }

            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(panel))) as GameObject;
            g.transform.SetParent(m_UIRoot, false);

            g.GetComponent<WidgetBuyPropTipsPanel>().SetShowPanel(ecuit, buyBtn);

            g.transform.SetAsLastSibling();

            m_Pool.Add(panel, g.GetComponent<BaseUI>());
        }

        /// <summary>
        /// Only works on a guide card panel already pooled, as OnLevelScene does; this variant
        /// never loads a prefab and logs an error when the name is missing.
        /// </summary>
        public void OpenPanelLevelScene(string panel,string index)
        {
            if (m_Pool.ContainsKey(panel))
            {
                // The card id is written before the panel opens; here the panel is raised to the
                // last sibling before OpenPanel rather than after.
                m_Pool[panel].GetComponent<WidgetGuideCardPanel>().m_GuideCardId = index;
                m_Pool[panel].transform.SetAsLastSibling();
                m_Pool[panel].OpenPanel();
            }
            else
            {
                Debug.LogError("引导牌没加载");
            }
        }
        #endregion

        #region Private Fnction
        /// <summary>
        /// set up a ui to current scene
        /// </summary>
        private void SetUp(string pathName,Transform tf)
        {
            // Resources.Load returns null when the path holds no asset, and Instantiate then
            // throws, so every name passed here needs a prefab at the path GetUIPanelPath returns.
            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(pathName))) as GameObject;
            g.transform.SetParent(tf, false);
            m_Pool.Add(pathName, g.GetComponent<BaseUI>());
        }
        /// <summary>
        /// set up a ui to current scene
        /// </summary>
        private void SetUp(string panelname,BaseUI bu)
        {
            // Registers an existing scene object without loading anything; the panel keeps its
            // current parent.
            m_Pool.Add(panelname, bu);
        }

        private void Update()
        {
            // The Android back button arrives as KeyCode.Escape; on that platform only, pressing
            // it opens or reopens the quit panel.
            if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                OpenPanel("WidgetQuitPanel");
            }
        }

        /// <summary>
        /// open ui panel
        /// </summary>
        public void OpenPanel(string panel)
        {
            if(m_Pool.ContainsKey(panel))
            {
                m_Pool[panel].OpenPanel();
                m_Pool[panel].transform.SetAsLastSibling();
                return;
            }

            GameObject g = Instantiate(Resources.Load(m_RPM.GetUIPanelPath(panel))) as GameObject;
            m_Pool.Add(panel, g.GetComponent<BaseUI>());
            g.transform.SetParent(m_UIRoot, false);
            g.transform.SetAsLastSibling();
        }

        /// <summary>
        /// clear the panel pool
        /// </summary>
        public void ClearPanelPool()
        {
            // Keys are copied out first because a Dictionary cannot be changed while its Keys
            // collection is being enumerated.
            foreach(string key in m_Pool.Keys)
            {
                m_KeysPool.Add(key);
            }

            for(int i = 0; i < m_KeysPool.Count; i++)
            {
                m_Pool.Remove(m_KeysPool[i]);
                m_KeysPool.Remove(m_KeysPool[i]);
            }
            // These clears leave both collections empty whatever the loop removed; the panel
            // objects are not destroyed here, only their references dropped.
            m_Pool.Clear();
            m_KeysPool.Clear();
            // GC.Collect forces a managed collection so the released references can be reclaimed
            // right away.
            GC.Collect();
        }

        private void OnDestroy()
        {
            ClearPanelPool();
        }
        #endregion
    }
}
