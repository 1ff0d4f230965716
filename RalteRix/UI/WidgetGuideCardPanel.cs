/*
 * Shows a guide card image over a paused level. OpenPanel stops the timer, the player and the
 * enemies, plays Show and loads the card picture named by m_GuideCardId. A click on the background
 * child calls ClosePanel, which plays Close and resumes the timer and movement. Closing takes
 * effect only from 0.1 s after opening, tracked by m_AnimatorPlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RalteRix.Managers;
using RalteRix.Joystick;
using RalteRix.Singletons;
using System.Collections;

namespace RalteRix.UI
{
    public class WidgetGuideCardPanel : BaseUI
    {
        private HeroManager m_HeroManager;
        private TimerManager m_TimerManager;
        private UIResourceManager m_UIRM;
        private EnemyManager m_EnemyManager;
        private MyJoystickControl m_MyJoystickControl;

        private Animator m_Animator;
        private GuideCardPanel m_GuideCardBg;

        private Image m_GuideCardImage;
        /// <summary>
        /// Read in OpenPanel to choose the card image, so it has to be set before the panel opens.
        /// </summary>
        public string m_GuideCardId;
        /// <summary>
        /// Becomes true 0.1 s after OpenPanel and false on each effective close; ClosePanel does
        /// its work only while it is true.
        /// </summary>
        private bool m_AnimatorPlay;
        
        private void Start()
        {
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_TimerManager = SingletonTemplate<TimerManager>.GetInstance();
            m_UIRM = SingletonTemplate<UIResourceManager>.GetInstance();
            m_EnemyManager = SingletonTemplate<EnemyManager>.GetInstance();
            m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();
            // The background child gets a click handler that calls this panel's ClosePanel; child
            // 2 holds the card image.
            m_GuideCardBg = transform.GetChild(0).GetComponent<Image>().gameObject.AddComponent<GuideCardPanel>();
            m_GuideCardBg.Setup(ClosePanel);
            m_GuideCardImage = transform.GetChild(2).GetComponent<Image>();
            m_Animator = GetComponent<Animator>();
        }

        IEnumerator AnimatorPlayTimer()
        {
            yield return new WaitForSeconds(0.1f);
            m_AnimatorPlay = true;
        }

        /// <summary>
        /// Passing true pauses the timer, player and enemies; false restarts them. Both movement
        /// calls receive the same flag.
        /// </summary>
        private void SetUp(bool isStop)
        {
            if (isStop)
            {
                m_TimerManager.StopTimer();
                m_HeroManager.StopPlayerMove(isStop);
                m_EnemyManager.IsStopEnemyMove(isStop);
            }
            else
            {
                m_TimerManager.AgainStartTimer();
                m_HeroManager.StopPlayerMove(isStop);
                m_EnemyManager.IsStopEnemyMove(isStop);
            }
        }

        public override void OpenPanel()
        {
            base.OpenPanel();
            m_MyJoystickControl.HideJoystick(false);
            SetUp(true);
            m_Animator.SetTrigger("Show");    
            // The object is activated before StartCoroutine below, because Unity cannot start a
            // coroutine on an inactive GameObject.
            gameObject.SetActive(true);
            m_UIRM.SetGuideCardImage(m_GuideCardImage, m_GuideCardId);
            m_GuideCardImage.SetNativeSize();
            StartCoroutine("AnimatorPlayTimer");
        }

        public override void ClosePanel()
        {
            base.ClosePanel();
            // A click within 0.1 s of opening, or a second close, finds this false and runs only
            // base.ClosePanel.
            if (m_AnimatorPlay)
            {
                m_MyJoystickControl.HideJoystick(true);
                m_Animator.SetTrigger("Close");
                m_AnimatorPlay = false;
                SetUp(false);
            }
        }

        private class GuideCardPanel : MonoBehaviour, IPointerClickHandler
        {
            private System.Action ac;

            public void Setup(System.Action action)
            {
                ac = action;
            }

            /// <summary>
            /// Unity calls this when a pointer click on the background image reaches it through the
            /// EventSystem.
            /// </summary>
            public void OnPointerClick(PointerEventData eventData)
            {
                ac.Invoke();
            }

        }
    }
}
