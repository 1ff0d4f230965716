/*
 * Drives the in-level HUD: it shows the diamond count against the level's target, the current
 * level number and a minutes:seconds countdown, and turns five buttons into panel requests. Start
 * looks up the manager singletons, subscribes to timer and diamond events, finds child widgets by
 * path, and calls SetUp last, because SetUp needs those lookups done. A nested trigger component
 * on the diamond icon catches objects tagged AddDiamond and hands them to AddDiamond, which swaps
 * them for a pooled UI effect and raises the hero's count. OnDestroy undoes every subscription and
 * listener added in Start.
 */
using LTDebug;
using UnityEngine;
using UnityEngine.UI;
using RalteRix.Managers;
using RalteRix.Singletons;
using UnityEngine.Events;

namespace RalteRix.UI
{
    public class LevelCommonDataPanael : MonoBehaviour
    {
        private UserManager m_UserManager;
        private UIManager m_UIManager;
        private LevelManager m_LevelManager;
        private PoolManager m_PoolManager;
        private AudioManager m_AudioManager;
        private TimerManager m_TimerManager;
        private HeroManager m_HeroManager;
        private SaveManager m_SaveManager;

        private Button m_AddDiamond;
        private Button m_AddTime;
        private Button m_GuideButton;
        private Button m_StopButton;
        private Button m_StarInfoBtn;

        private Text m_DiamondShow;
        private Text m_CurLevelNumber;
        private Text m_TimerShow;

        private ShowDiamondEffect m_ShowDiamondEffect;

        private Transform m_UiEffectPos;

        [SerializeField]
        private float m_Timer;

        /// <summary>
        /// Minimum gold needed before either buy dialog opens. It is public, so a scene or prefab
        /// may hold a value other than 60.
        /// </summary>
        public  int BuyGold = 60;
        private Text m_Text; 
        /// <summary>
        /// Holds the most recent win effect; each win event replaces the reference with a new
        /// instance.
        /// </summary>
        public GameObject UIeffect;
      
        private void Start()
        {
            m_UserManager = SingletonTemplate<UserManager>.GetInstance();
            m_UIManager = SingletonTemplate<UIManager>.GetInstance();
            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();
            m_PoolManager = SingletonTemplate<PoolManager>.GetInstance();
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();
            m_TimerManager = SingletonTemplate<TimerManager>.GetInstance();
            // These four subscriptions are removed in OnDestroy, so any new one added here needs a
            // matching removal there.
            m_TimerManager.OnTimerChangeCallBack += OnTimerChangeCallBack;
            m_TimerManager.OnCountDownCallBack += OnCountDownCallBack;
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_HeroManager.OnHeroDiamondChangeCallBack += HeroDiamondNumChangeCallBack;
            m_HeroManager.OnHeroDiamondWinCallBack += HeroDiamondNumWinCallBack;
            m_SaveManager = SingletonTemplate<SaveManager>.GetInstance();

            // Paths are relative to this panel. A missing child makes the following GetComponent
            // or AddComponent call throw, so renaming a child in the hierarchy breaks Start.
            m_UiEffectPos = transform.FindChild("DiamondShow/Bg"); ;
            // The component is added at runtime and given AddDiamond as its callback before any
            // trigger can reach it.
            m_ShowDiamondEffect = transform.FindChild("DiamondShow/DiamondImg").gameObject.AddComponent<ShowDiamondEffect>();
            m_ShowDiamondEffect.SetUp(AddDiamond);

            m_DiamondShow = transform.FindChild("DiamondShow/DiamondCountText").GetComponent<Text>();
            m_TimerShow = transform.FindChild("TimerShow/TimerText").GetComponent<Text>();
            m_CurLevelNumber = transform.FindChild("CurLevel/LevelNum").GetComponent<Text>();

            m_AddDiamond = transform.FindChild("AddDiamondBtn/AddDiamond").GetComponent<Button>();
            m_AddDiamond.onClick.AddListener(BuyDiamondPanel);

            m_AddTime = transform.FindChild("AddTimeBtn/AddTime").GetComponent<Button>();
            m_AddTime.onClick.AddListener(BuyTimerPanel);

            m_StarInfoBtn = transform.FindChild("StarInfoBtn/Starbtn").GetComponent<Button>();
            m_StarInfoBtn.onClick.AddListener(OpenGetStarInfoPanel);

            m_GuideButton = transform.FindChild("GuideCardPanelBtn/GuideCards").GetComponent<Button>();
            m_GuideButton.onClick.AddListener(OpenGuideCards);

            m_StopButton = transform.FindChild("StopGameBtn/StopBtn").GetComponent<Button>();
            m_StopButton.onClick.AddListener(StopButtonPanel);

            SetUp();
        }

        private void OpenGetStarInfoPanel()
        {
            m_AudioManager.PlaySource("OnClick");
            m_UIManager.OpenPanelLevelScene("WidgetGetStarInfoPanel");
        }

        private void SetUp()
        {
            // Reads as current count, a slash, then the level's win value, for example "3/10".
            m_DiamondShow.text = m_HeroManager.m_CurDiamondNum + "/" + m_LevelManager.m_CurLevel.m_WinFunction;
            m_CurLevelNumber.text = m_UserManager.m_CurLevel.ToString();
            string time = m_LevelManager.m_CurLevel.m_GameTime;
            // m_GameTime is a string of seconds. float.Parse throws on text that is not a number,
            // which would leave the timer text unset.
            m_TimerShow.text = GetTime(float.Parse(time));
        }

        private void HeroDiamondNumChangeCallBack(int DiamondNum)
        {
            // Same format as SetUp, but the count comes from the event argument instead of
            // HeroManager.
            m_DiamondShow.text = DiamondNum + "/" + m_LevelManager.m_CurLevel.m_WinFunction;
        }

        private void HeroDiamondNumWinCallBack()
        {
            // A new effect is loaded and instantiated on every win event. Passing false to
            // SetParent keeps the prefab's local layout under the Bg anchor instead of its world
            // position.
            UIeffect = Instantiate(Resources.Load("Effects/UiEffect")) as GameObject;
            UIeffect.transform.SetParent(m_UiEffectPos, false);
        }

        private void OnCountDownCallBack()
        {
            m_AudioManager.PlaySource("CountDown");
            GameObject obj = Instantiate(Resources.Load("Effects/WarningBox")) as GameObject;
            // Parented to this panel's parent, so the warning appears as a sibling of the HUD
            // rather than inside it.
            obj.transform.SetParent(transform.parent, false);
        }

        private void OnTimerChangeCallBack(float Timer)
        {
            m_TimerShow.text = GetTime(Timer);
        }

        string GetTime(float time)
        {
            // Joins the two halves: 65.4 s gives "01 : " and "05", shown as "01 : 05".
            return GetMinute(time) + GetSecond(time);
        }

        /// <summary>
        /// Whole hours are dropped by % 3600, so 3725 s shows "02 : 05".
        /// </summary>
        string GetMinute(float time)
        {
            int minute = (int)((time % 3600) / 60);
            string tip;
            if (minute < 10)
            {
                tip = "0" + minute + " : ";
            }
            else
            {
                tip = "" + minute + " : ";
            }
            return tip;
        }

        string GetSecond(float time)
        {
            // The cast drops the fraction, so 59.9 s shows "59". Single-digit results get a
            // leading zero, so 7 becomes "07".
            int second = (int)(time % 3600 % 60);
            string tip;
            if (second < 10)
            {
                tip = "0" + second;
            }
            else
            {
                tip = "" + second;
            }
            return tip;
        }

        private void StopButtonPanel()
        {
            m_AudioManager.PlaySource("OnClick");
            m_UIManager.OpenPanelLevelScene("WidgetSoundSetLevelPanel");
        }

        private void OpenGuideCards()
        {
            m_AudioManager.PlaySource("OnClick");
            // With a negative id from SaveManager the panel is not opened, though the click sound
            // has already played.
            if (m_SaveManager.GetGuideCardId() < 0)
                return;
            m_UIManager.OpenPanelLevelScene("HaveBeenCollectedGuideCardPanel");
        }

        private void BuyDiamondPanel()
        {
            m_AudioManager.PlaySource("OnClick");
            // With the default BuyGold of 60, a player with 60 gold gets the tips widget for
            // BuyDiamond, which is passed this button's GameObject. A player with 59 gold gets
            // TextInfoPanel, opened through OpenPanel rather than OpenPanelLevelScene.
            if (m_UserManager.m_User.m_GoldNum >= BuyGold)
                m_UIManager.OpenPanelLevelScene("WidgetBuyPropTipsPanel", State.ECommonUIType.BuyDiamond, m_AddDiamond.gameObject);
            else
            m_UIManager.OpenPanel("TextInfoPanel");
        }

        private void BuyTimerPanel()
        {
            m_AudioManager.PlaySource("OnClick");
            // Same gate as BuyDiamondPanel, but the tips widget is opened with BuyTimer and the
            // time button.
            if (m_UserManager.m_User.m_GoldNum >= BuyGold)
                m_UIManager.OpenPanelLevelScene("WidgetBuyPropTipsPanel", State.ECommonUIType.BuyTimer, m_AddTime.gameObject);
            else
                m_UIManager.OpenPanel("TextInfoPanel");
        }

        /// <summary>
        /// Returns the value ShowDiamondEffect last computed; it is refreshed every frame.
        /// </summary>
        public Vector3 GetDiamondEffectGoPos()
        {
            return m_ShowDiamondEffect.m_Pos;
        }

        /// <summary>
        /// ShowDiamondEffect calls this when a tagged object enters its trigger. The object goes
        /// back to its pool, a UI effect from a second pool is placed on the icon, and the hero's
        /// diamond count is raised last.
        /// </summary>
        public void AddDiamond(GameObject obj)
        {
            m_PoolManager.Recycle(obj, "AddDiamonedPool");
            GameObject go = m_PoolManager.Request("UIAddDiamondPool");
            // Keeps the icon's x and y but fixes z at 5.
            go.transform.position = new Vector3(m_ShowDiamondEffect.transform.position.x, m_ShowDiamondEffect.transform.position.y, 5);
            // SetParent without a second argument keeps the world position just assigned.
            go.transform.SetParent(m_ShowDiamondEffect.transform);
            m_HeroManager.AddHeroDiamondNum();
        }

        private void OnDestroy()
        {
            // Without these removals, the manager events would keep delegates to this destroyed
            // component and call into it later.
            m_TimerManager.OnCountDownCallBack -= OnCountDownCallBack;
            m_TimerManager.OnTimerChangeCallBack -= OnTimerChangeCallBack;
            m_HeroManager.OnHeroDiamondChangeCallBack -= HeroDiamondNumChangeCallBack;
            m_HeroManager.OnHeroDiamondWinCallBack -= HeroDiamondNumWinCallBack;
            m_AddDiamond.onClick.RemoveListener(BuyDiamondPanel);
            m_AddTime.onClick.RemoveListener(BuyTimerPanel);
            m_StarInfoBtn.onClick.RemoveListener(OpenGetStarInfoPanel);
            m_GuideButton.onClick.RemoveListener(OpenGuideCards);
            m_StopButton.onClick.RemoveListener(StopButtonPanel);
        }

        /// <summary>
        /// Sits on the diamond icon. It forwards colliding AddDiamond objects to the callback given
        /// in SetUp and keeps m_Pos current.
        /// </summary>
        private class ShowDiamondEffect : MonoBehaviour
        {
            private System.Action<GameObject> m_AddDiamond;
            public Vector3 m_Pos;

            public void SetUp(System.Action<GameObject> ac)
            {
                m_AddDiamond = ac;
            }

            private void Start()
            {
                // m_Pos is derived from the icon's transform position through Camera.main. Update
                // repeats this every frame, so GetDiamondEffectGoPos reads the latest value.
                m_Pos = Camera.main.WorldToScreenPoint(Camera.main.ScreenToWorldPoint(transform.position));
            }

            private void OnTriggerEnter2D(Collider2D col)
            {
                // Only objects tagged AddDiamond are passed on; other trigger contacts are
                // ignored.
                if (col.CompareTag("AddDiamond"))
                {
                    m_AddDiamond(col.gameObject);
                }
            }

            private void Update()
            {
                m_Pos = Camera.main.WorldToScreenPoint(Camera.main.ScreenToWorldPoint(transform.position));
            }

        }
    }
}
