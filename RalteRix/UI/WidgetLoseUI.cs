/*
 * Runs the level-lost screen. Start finds the singletons, the joystick, the share component, the
 * animator and three buttons, and hides the background child until OpenPanel. Opening calls
 * HideJoystick(false), shows the background, sends the loss with a reason that depends on the
 * hero's state, stops the timer and plays Show. The buttons return to MainScene, share the loss,
 * or reload LevelScene after a 0.1 s delay. ClosePanel restarts the timer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using RalteRix.Managers;
using RalteRix.Singletons;
using RalteRix.State;
using UnityEngine.UI;
using RalteRix.Joystick;
using RalteRix.SDKs;

namespace RalteRix.UI
{
    public class WidgetLoseUI : BaseUI
    {
        private ShareManagers m_ShareManager;
        private TalkingDataManager m_TalkingData;
        private MyJoystickControl m_MyJoystickControl;
        private UIResourceManager m_UIRM;

        private Animator m_Animator;
        private Image m_Image;

        private AudioManager m_AudioManager;
        private GameObject m_bg;
        private HeroManager m_HeroManager;
        private TimerManager m_TimerManager;
        private UserManager m_UserManager;


        private Button m_ReturnBtn;
        private Button m_ShareBtn;
        private Button m_AnewBtn;

        private void Start()
        {
            m_UserManager = SingletonTemplate<UserManager>.GetInstance();
            m_TimerManager = SingletonTemplate<TimerManager>.GetInstance();
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_UIRM = SingletonTemplate<UIResourceManager>.GetInstance();

            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();
            m_TalkingData = SingletonTemplate<TalkingDataManager>.GetInstance();

            m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();
            m_ShareManager = FindObjectOfType<ShareManagers>();

            m_Animator = transform.GetComponent<Animator>();
            m_bg = transform.GetChild(0).gameObject;
            // Child 0 stays inactive from Start until OpenPanel turns it on.
            m_bg.SetActive(false);
            m_Image = transform.FindChild("LosePanel/ShadeBg").GetComponent<Image>();

            m_ReturnBtn = transform.FindChild("LosePanel/ReturnMainButton/Return").GetComponent<Button>();
            m_ReturnBtn.onClick.AddListener(ReturnMainGame);
            m_ShareBtn = transform.FindChild("LosePanel/ShardButton/ShardBtn").GetComponent<Button>();
            m_ShareBtn.onClick.AddListener(ShareCallBack);

            m_AnewBtn = transform.FindChild("LosePanel/ResetGameButton/AnewStartGame").GetComponent<Button>();
            m_AnewBtn.onClick.AddListener(RestartStartGame);
        }

        public override void OpenPanel()
        {
            base.OpenPanel();
            m_MyJoystickControl.HideJoystick(false);
            m_bg.SetActive(true);

            // Only the Dia case swaps the shade image for a UIResourceManager sprite. Both
            // branches resize the image to its native size and send the loss with a different
            // reason text.
            if (m_HeroManager.m_HeroDiaType == EHeroDiaType.Dia)
            {
                m_UIRM.SetDiaPanelImg(m_Image);
                m_Image.SetNativeSize();
                // The level name is the fixed label plus the current level number, so level 3 is
                // sent as "关卡3".
                m_TalkingData.OnLevelLose("关卡" + m_UserManager.m_CurLevel,"玩家死亡");
            }
            else
            {
                m_TalkingData.OnLevelLose("关卡" + m_UserManager.m_CurLevel, "时间到了");
                m_Image.SetNativeSize();
            }    
            // Stopped here after the analytics call; ClosePanel is where the timer restarts.
            m_TimerManager.StopTimer();
            m_Animator.SetTrigger("Show");
        }

        public override void ClosePanel()
        {
            base.ClosePanel();
            m_MyJoystickControl.HideJoystick(true);
            m_TimerManager.AgainStartTimer();
        }

        private void ShareCallBack()
        {
            m_ShareManager.ShareLose();
        }

        private void ReturnMainGame()
        {
            m_AudioManager.PlaySource("OnClick");
            SceneManager.LoadScene("MainScene");
        }

        private void RestartStartGame()
        {
            // The click is reported with the same level label used for the loss before the reload
            // begins.
            m_TalkingData.OnClickLecel("关卡" + m_UserManager.m_CurLevel);
            m_AudioManager.PlaySource("OnClick");
            StartCoroutine("SkipInstruction");
        }

        private IEnumerator SkipInstruction()
        {
            // The scene loads 0.1 s after the click, once the click sound has been started.
            yield return new WaitForSeconds(0.1f);
            SceneManager.LoadScene("LevelScene");
        }

        private void OnDestroy()
        {
            // Only button listeners are removed, since this panel adds no manager event
            // subscriptions.
            m_ReturnBtn.onClick.RemoveListener(ReturnMainGame);
            m_ShareBtn.onClick.RemoveListener(ShareCallBack);
            m_AnewBtn.onClick.RemoveListener(RestartStartGame);
        }
    }
}
