/*
 * Shows a paged viewer of the collected guide cards. OpenPanel pauses the timer, reads the highest
 * unlocked card index from the save data, and opens on that card. The left and right buttons then
 * step through cards 0 to that index and update a "current/total" page label. Clicking the shade
 * background, through the nested GuideCardBg, closes the panel, which restarts the timer and plays
 * the close animation. Start must run before OpenPanel, because it caches every reference the
 * other methods use.
 */
using RalteRix.Joystick;
using RalteRix.Managers;
using RalteRix.Singletons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RalteRix.UI
{
    public class HaveBeenCollectedGuideCardPanel : BaseUI
    {
        private Image m_GuideCardImage;
        private Button m_LeftBtn;
        private Button m_RightBtn;
        private Animator m_Animator;
        private string m_MaxIndexName;
        private AudioManager m_AudioManager;
        private SaveManager m_SaveManager;
        private Text m_Paging;
        private GuideCardBg m_ShadeBg;
        private UIResourceManager m_UIRM;
        private MyJoystickControl m_MyJoystickControl;
        private TimerManager m_TimerManager;

        [SerializeField]
        private int m_MaxIndex;
        [SerializeField]
        private int m_CurIndex;
        /// <summary>
        /// Sprite names by card index; there are 19 entries, so GetGuideCardId must return a value
        /// from 0 to 18.
        /// </summary>
        private string[] m_GuideCardNames =
           {"1_1", "2_1", "2_2", "2_3", "4_1", "4_2", "5_1", "6_1", "8_1", "10_1",
            "10_2", "11_1", "11_2", "12_1", "14_1", "16_1", "18_1", "19_1", "19_2",};

        private void Start()
        {
            m_UIRM = UIResourceManager.GetInstance();
            m_AudioManager = AudioManager.GetInstance();
            m_SaveManager = SaveManager.GetInstance();
            m_TimerManager = TimerManager.GetInstance();
            m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();
            m_Animator = GetComponent<Animator>();
            m_GuideCardImage = transform.FindChild("GuideCard").GetComponent<Image>();

            m_LeftBtn = transform.FindChild("LeftButton").GetComponent<Button>();
            m_LeftBtn.onClick.AddListener(OnClickLeftBtn);

            m_RightBtn = transform.FindChild("RightButton").GetComponent<Button>();
            m_RightBtn.onClick.AddListener(OnClickRightBtn);

            m_Paging = transform.FindChild("Paging").GetComponent<Text>();
            m_ShadeBg = transform.FindChild("ShadeBg").gameObject.AddComponent<GuideCardBg>();
            m_ShadeBg.Setup(this);
        }

        private void OnClickLeftBtn()
        {
            m_AudioManager.PlaySource("Tips");
            // Stepping below card 0 clamps back to 0 without reloading the image, and the label is
            // rewritten either way. Example: on "1/4", left gives index -1, which is reset to 0,
            // so the label stays "1/4".
            m_CurIndex--;
            if (m_CurIndex >= 0)
            {
                m_UIRM.SetGuideCardImage(m_GuideCardImage, m_GuideCardNames[m_CurIndex]);
                m_GuideCardImage.SetNativeSize();
            }
            else
            {
                m_CurIndex = 0;
            }
            m_Paging.text = "" + (m_CurIndex + 1) + "/" + (m_MaxIndex + 1);
        }
        private void OnClickRightBtn()
        {
            m_AudioManager.PlaySource("Tips");
            // m_MaxIndex is the last unlocked card, and stepping past it clamps back. Example:
            // with max 3, the index goes 3 to 4 and back to 3, and the label stays "4/4".
            m_CurIndex++;
            if (m_CurIndex <= m_MaxIndex)
            {
                m_UIRM.SetGuideCardImage(m_GuideCardImage, m_GuideCardNames[m_CurIndex]);
                m_GuideCardImage.SetNativeSize();
            }
            else
            {
                m_CurIndex = m_MaxIndex;
            }
            m_Paging.text = "" + (m_CurIndex + 1) + "/" + (m_MaxIndex + 1);
        }


        public override void OpenPanel()
        {
            base.OpenPanel();
            m_TimerManager.StopTimer();
            m_MyJoystickControl.HideJoystick(false);

            // Example: a saved id of 3 opens on card "2_3" with the label "4/4".
            m_MaxIndex = m_SaveManager.GetGuideCardId();
            m_CurIndex = m_MaxIndex;
            m_Paging.text = "" + (m_CurIndex + 1) + "/" + (m_MaxIndex + 1);
            m_UIRM.SetGuideCardImage(m_GuideCardImage, m_GuideCardNames[m_CurIndex]);
            m_GuideCardImage.SetNativeSize();

            m_Animator.SetTrigger("Show");
        }

        public override void ClosePanel()
        {
            base.ClosePanel();
            m_TimerManager.AgainStartTimer();
            m_MyJoystickControl.HideJoystick(true);
            m_AudioManager.PlaySource("OnClick");
            m_Animator.SetTrigger("Close");
        }

        private void OnDestroy()
        {
            m_LeftBtn.onClick.RemoveListener(OnClickLeftBtn);
            m_RightBtn.onClick.RemoveListener(OnClickRightBtn);
        }


        /// <summary>
        /// Added to the ShadeBg child at runtime. Setup must be called before any click, because
        /// OnPointerClick calls ClosePanel on the stored panel.
        /// </summary>
        public class GuideCardBg : MonoBehaviour, IPointerClickHandler
        {
            private HaveBeenCollectedGuideCardPanel m_GuideCardUI;
            public void Setup(HaveBeenCollectedGuideCardPanel panel)
            {
                m_GuideCardUI = panel;
            }
            public void OnPointerClick(PointerEventData eventData)
            {
                m_GuideCardUI.ClosePanel();
            }
        }
    }
}
