/*
 * Runs the end-of-level results panel: it tallies a score and a star count, animates them, saves
 * and uploads a better result, then offers the next-step buttons. OpenPanel fills in the figures
 * and starts a 0.2 s delay, after which Update counts the total up over m_Timer seconds. Update
 * then starts EffectStarShow, which lights each star and adds its bonus before UpLoadLevelData
 * runs. The buttons appear through SettlementEnd, either directly or once the upload reply reaches
 * SettlementEndCallBack. Start must run before OpenPanel, as it resolves every reference.
 */
namespace RalteRix.UI
{
    using RalteRix.Core;
    using RalteRix.Managers;
    using RalteRix.SDKs;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class WidgetSettlementUI : BaseUI
    {
        /// <summary>
        /// Bonus per star, added to the total as each star lights up.
        /// </summary>
        private const int StarScore = 100;

        private TalkingDataManager m_TalkingData;
        private Animator m_Animator;
        private DataUpLoad m_DataUpLoad;
        /// <summary>
        /// EffectStarShow indexes this from 0 to m_StarNum - 1; Start fills all three slots.
        /// </summary>
        private Image[] m_StarsImg = new Image[3];
        private Transform m_Point;
        public int m_EndLevelNum;
        private Button m_ReturnBtn;
        private Button m_AnewBtn;
        private Button m_NextBtn;
        private LevelCommonDataPanael m_DataPanel;
        private WWWManager m_WWWManager;
        private UserManager m_UserManager;
        private TimerManager m_TimerManager;
        private LevelManager m_LevelManager;
        private EnemyManager m_EnemyManager;
        private HeroManager m_HeroManager;
        private AudioManager m_AudioManager;
        private UIResourceManager m_UIRM;
        private UIManager m_UiManager;
        private Joystick.MyJoystickControl m_Joystick;
        private Text m_GatherDiamond;
        private Text m_ExtraDiamond;
        private Text m_EnemyDeath;
        private Text m_RemainingTime;
        private Text m_Total;
        private int m_DiamondCount;
        private int m_OtherDiamondCount;
        private int m_EnemyCount;
        /// <summary>
        /// Every level earns one star, and SettlementResults adds up to two more, so the count
        /// stays within the three star images.
        /// </summary>
        private int m_StarNum = 1;
        private float m_TimeCount;
        /// <summary>
        /// This is a float so Update can scale it by elapsed time; it also grows by the star
        /// bonuses.
        /// </summary>
        private float m_TotalScore;
        /// <summary>
        /// AnimatorPlayEnd sets this to start the count-up in Update, and Update clears it when the
        /// count-up ends.
        /// </summary>
        private bool m_StateSettlement;
        private float timer;
        private int m_ShownTotal;
        /// <summary>
        /// Length of the count-up in seconds; it is public so it can be set on the component.
        /// </summary>
        public float m_Timer = 1f;

        void Start()
        {
            this.m_UiManager = UIManager.GetInstance();
            this.m_WWWManager = WWWManager.GetInstance();
            // Subscribed here and removed in OnDestroy; the reply arrives after UpLoadLevelData
            // requests an upload.
            this.m_WWWManager.OnSettlementEndCallBack += new Action<bool>(this.SettlementEndCallBack);
            this.m_UserManager = UserManager.GetInstance();
            this.m_TimerManager = TimerManager.GetInstance();
            this.m_AudioManager = AudioManager.GetInstance();
            this.m_LevelManager = LevelManager.GetInstance();
            this.m_HeroManager = HeroManager.GetInstance();
            this.m_EnemyManager = EnemyManager.GetInstance();
            this.m_UIRM = UIResourceManager.GetInstance();
            this.m_TalkingData = TalkingDataManager.GetInstance();
            this.m_Joystick = UnityEngine.Object.FindObjectOfType(typeof(Joystick.MyJoystickControl)) as Joystick.MyJoystickControl;
            this.m_DataPanel = UnityEngine.Object.FindObjectOfType<LevelCommonDataPanael>();
            this.m_Animator = base.GetComponent<Animator>();
            this.m_GatherDiamond = base.transform.FindChild("SettlementAwardNum/DiamondCount").GetComponent<Text>();
            this.m_ExtraDiamond = base.transform.FindChild("SettlementAwardNum/OtherDiamondCount").GetComponent<Text>();
            this.m_EnemyDeath = base.transform.FindChild("SettlementAwardNum/EnemyCount").GetComponent<Text>();
            this.m_RemainingTime = base.transform.FindChild("SettlementAwardNum/TimerCount").GetComponent<Text>();
            this.m_Total = base.transform.FindChild("SettlementAwardNum/TotalText").GetComponent<Text>();
            this.m_Point = base.transform.FindChild("SettlementAwardNum/Ponit");
            this.m_StarsImg[0] = base.transform.FindChild("SettlementStarIcon/Star_A").GetComponent<Image>();
            this.m_StarsImg[1] = base.transform.FindChild("SettlementStarIcon/Star_B").GetComponent<Image>();
            this.m_StarsImg[2] = base.transform.FindChild("SettlementStarIcon/Star_C").GetComponent<Image>();
            this.m_ReturnBtn = base.transform.FindChild("ReturnMainButton/ReturnBtn").GetComponent<Button>();
            this.m_ReturnBtn.onClick.AddListener(new UnityAction(this.ReturnMainScene));
            this.m_AnewBtn = base.transform.FindChild("AnewButton/AnewBtn").GetComponent<Button>();
            this.m_AnewBtn.onClick.AddListener(new UnityAction(this.AnewStartGame));
            this.m_NextBtn = base.transform.FindChild("NextButton/NextBtn").GetComponent<Button>();
            this.m_NextBtn.onClick.AddListener(new UnityAction(this.LoadNextLevel));
        }

        private void SetShowData()
        {
            // Reads each figure from the managers and displays it before the total is computed.
            this.m_DiamondCount = this.m_LevelManager.GetWinDiamondNum();
            this.m_GatherDiamond.text = this.m_DiamondCount.ToString();
            this.m_OtherDiamondCount = this.m_HeroManager.GetOtherDiamondNum();
            this.m_ExtraDiamond.text = this.m_OtherDiamondCount.ToString();
            this.m_EnemyCount = this.m_EnemyManager.GetCurEnemyCount();
            this.m_EnemyDeath.text = this.m_EnemyCount.ToString();
            this.m_TimeCount = this.m_TimerManager.GetCurTimer();
            this.m_RemainingTime.text = this.GetTime(this.m_TimeCount);
            // Weights are 10 per diamond, 50 per extra diamond, 75 per enemy and 5 per whole
            // second. For example, 12, 2, 8 and 65.7 s give 120 + 100 + 600 + 325 = 1145.
            this.m_TotalScore = (this.m_DiamondCount * 10) + (this.m_OtherDiamondCount * 50) + (this.m_EnemyCount * 75) + (((int) this.m_TimeCount) * 5);
            this.SettlementResults();
            this.m_DataPanel.UIeffect.SetActive(false);
            // The count-up waits on this coroutine, so the flag flips 0.2 s after the Show
            // trigger.
            base.StartCoroutine("AnimatorPlayEnd");
            this.m_Animator.SetTrigger("Show");
        }

        private void SettlementResults()
        {
            // int.Parse throws if the condition text is not an integer.
            if (this.m_HeroManager.GetHeroDiamondNum() >= int.Parse(this.m_LevelManager.m_CurLevel.m_StarConditionNum))
            {
                this.m_StarNum++;
            }
            // Compares the timer reading taken in SetShowData with the level's threshold; reaching
            // or passing it adds the star.
            if (this.m_TimeCount >= this.m_LevelManager.GetStarTimer())
            {
                this.m_StarNum++;
            }
        }

        private IEnumerator AnimatorPlayEnd()
        {
            yield return new WaitForSeconds(0.2f);
            this.m_StateSettlement = true;
        }

        public override void OpenPanel()
        {
            base.OpenPanel();
            // DataUpLoad is fetched here, before SetShowData starts the animation chain that ends
            // in UpLoadLevelData, which uses it.
            this.m_DataUpLoad = DataUpLoad.GetInstance();
            this.m_Joystick.HideJoystick(false);
            this.SetShowData();
            // The analytics event name is a fixed prefix plus the current level number.
            this.m_TalkingData.OnlevelWinEnd("关卡" + this.m_UserManager.m_CurLevel);
        }

        public override void ClosePanel()
        {
            base.ClosePanel();
        }

        void Update()
        {
            if (this.m_StateSettlement)
            {
                this.timer += Time.deltaTime;
                // Scales the total by the elapsed fraction; with m_Timer at 1 and a total of 1145,
                // it shows 572 at 0.5 s.
                this.m_ShownTotal = (int) (this.timer / this.m_Timer * this.m_TotalScore);
                this.m_Total.text = this.m_ShownTotal.ToString();
                // On the last frame the fraction can pass 1 and overshoot, so the exact total
                // replaces it in the same frame.
                if (this.timer > this.m_Timer)
                {
                    this.m_Total.text = this.m_TotalScore.ToString();
                    this.m_StateSettlement = false;
                    base.StartCoroutine("EffectStarShow");
                }
            }
        }

        private IEnumerator EffectStarShow()
        {
            // Stars light in order, and each waits for AddScore to finish (about 0.3 s) before the
            // next, so three stars take roughly 0.9 s before the upload step.
            for (int i = 0; i < this.m_StarNum; i++)
            {
                GameObject effecStar = UnityEngine.Object.Instantiate(Resources.Load("Effects/StarEffect_Big")) as GameObject;
                effecStar.transform.position = this.m_StarsImg[i].transform.position;
                // The string form of StartCoroutine passes i as its single argument.
                yield return base.StartCoroutine("AddScore", i);
            }
            this.UpLoadLevelData();
        }

        private IEnumerator AddScore(int i)
        {
            // A star's bonus lands 0.2 s after it lights, followed by a 0.1 s pause; for example,
            // three stars turn 1145 into 1445.
            this.m_UIRM.SetGetStarImg(this.m_StarsImg[i], "LightStar");
            yield return new WaitForSeconds(0.2f);
            GameObject AddScoreEffect = UnityEngine.Object.Instantiate(Resources.Load("Effects/StarEffect")) as GameObject;
            AddScoreEffect.transform.position = this.m_Point.position;
            this.m_TotalScore += StarScore;
            this.m_Total.text = this.m_TotalScore.ToString();
            yield return new WaitForSeconds(0.1f);
        }

        private void UpLoadLevelData()
        {
            // There are three outcomes. Offline opens the error panel without calling
            // SettlementEnd. More stars than the stored best saves and uploads the result, leaving
            // the buttons to SettlementEndCallBack. Anything else shows the buttons at once.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                this.m_UiManager.OpenPanelLevelScene("WWWErrorPanel");
            }
            else if (this.m_StarNum > this.m_UserManager.m_CurLevelInfo.m_LevelStar)
            {
                // m_TotalScore already holds 100 per star from AddScore, so the shown total is saved
                // and uploaded as it is.
                this.m_UserManager.UpdateLevelInfoByLevelId(this.m_StarNum, (int) this.m_TotalScore);
                // DataUpLoad builds a string from total, level and stars, in that order, which is
                // sent with the upload request.
                string str = this.m_DataUpLoad.GetString(this.m_TotalScore.ToString(), this.m_UserManager.m_CurLevel.ToString(), this.m_StarNum.ToString());
                this.m_WWWManager.RequestUpLoadData(this.m_UserManager.m_CurLevel, this.m_StarNum, this.m_TotalScore.ToString(), str);
            }
            else
            {
                this.SettlementEnd();
            }
        }

        private void SettlementEndCallBack(bool isWin)
        {
            if (isWin)
            {
                // 96 is also the level at which SettlementEnd leaves out the Next button.
                if (this.m_UserManager.GetMaxLevelInfoNum() < 96)
                {
                    // SetMaxLevel is called only while the stored max level is below 96, so a win
                    // at the top does not raise it further.
                    this.m_UserManager.SetMaxLevel();
                }
                this.SettlementEnd();
            }
            else
            {
                // A failed upload opens the error panel, and SettlementEnd is not reached.
                this.m_UiManager.OpenPanelLevelScene("WWWErrorPanel");
            }
        }

        private void SettlementEnd()
        {
            if (this.m_UserManager.m_CurLevel == 96)
            {
                this.m_ReturnBtn.gameObject.SetActive(true);
                this.m_AnewBtn.gameObject.SetActive(true);
            }
            else
            {
                this.m_ReturnBtn.gameObject.SetActive(true);
                this.m_AnewBtn.gameObject.SetActive(true);
                this.m_NextBtn.gameObject.SetActive(true);
            }
        }

        private void LoadNextLevel()
        {
            this.m_AudioManager.PlaySource("OnClick");
            switch (this.m_UserManager.m_CurLevel)
            {
                // Moving on from level 49 needs 130 stars in total, and from 79 it
                // needs 190. Short of that, a prompt opens and the level does not advance.
                case 49:
                    if (this.m_UserManager.m_User.m_StarNum < 130)
                    {
                        this.m_UiManager.OpenPanelMainScene("WidgetOpenLevelPrompt", "Num130");
                        return;
                    }
                    break;
                
                case 79:
                    if (this.m_UserManager.m_User.m_StarNum < 190)
                    {
                        this.m_UiManager.OpenPanelMainScene("WidgetOpenLevelPrompt", "Num190");
                        return;
                    }
                    break;
           }
            // This runs before the analytics call, so that event reports the level number after
            // SetNextLevel.
            this.m_UserManager.SetNextLevel();
            this.m_TalkingData.OnClickLecel("关卡" + this.m_UserManager.m_CurLevel);
            SceneManager.LoadScene("Loading");
        }

        private void ReturnMainScene()
        {
            this.m_AudioManager.PlaySource("OnClick");
            this.m_TalkingData.OnRegisterEvent("Click10", "返回按钮", "返回关卡选择界面");
            SceneManager.LoadScene("MainScene");
        }

        private void AnewStartGame()
        {
            this.m_AudioManager.PlaySource("OnClick");
            this.m_TalkingData.OnRegisterEvent("Click11", "重玩按钮", "重新开始游戏" + this.m_UserManager.m_CurLevel);
            // Reloads LevelScene after a 0.1 s delay in SkipInstruction, instead of at once.
            base.StartCoroutine("SkipInstruction");
        }

        private IEnumerator SkipInstruction()
        {
            yield return new WaitForSeconds(0.1f);
            SceneManager.LoadScene("LevelScene");
        }

        private string GetTime(float time)
        {
            // Minutes and seconds are padded to two digits, so 125.6 gives "02:05". Hours are
            // dropped, so 3725 also gives "02:05".
            return this.GetMinute(time) + this.GetSecond(time);
        }

        private string GetMinute(float time)
        {
            // Whole minutes within the hour; 125.6 gives 2.
            int minute = (int) (time % 3600f / 60f);
            if (minute < 10)
            {
                return "0" + minute.ToString() + ":";
            }
            return minute.ToString() + ":";
        }

        private string GetSecond(float time)
        {
            // Whole seconds within the minute, truncated; 125.6 gives 5.
            int second = (int) (time % 3600f % 60f);
            if (second < 10)
            {
                return "0" + second.ToString();
            }
            return second.ToString();
        }

        void OnDestroy()
        {
            // Unhooks the server callback and the button listeners, so a destroyed panel gets no
            // further calls.
            this.m_WWWManager.OnSettlementEndCallBack -= new Action<bool>(this.SettlementEndCallBack);
            this.m_ReturnBtn.onClick.RemoveListener(new UnityAction(this.ReturnMainScene));
            this.m_AnewBtn.onClick.RemoveListener(new UnityAction(this.AnewStartGame));
            this.m_NextBtn.onClick.RemoveListener(new UnityAction(this.LoadNextLevel));
        }
    }
}
