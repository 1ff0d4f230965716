/*
 * Quit confirmation panel. Opening hides the joystick, shows the background and plays Show, and
 * closing reverses these steps. The quit button ends the TalkingData session and then calls the
 * YiJie SDK manager's exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RalteRix.Managers;
using RalteRix.SDKs;
using RalteRix.Joystick;

namespace RalteRix.UI
{
	public class WidgetQuitPanel : BaseUI
	{
		private Animator m_Animator;

		private Button m_QuiteBtn;
		private Button m_CloseBtn;
		private GameObject m_Bg;
		private MyJoystickControl m_MyJoystick;
		private YiJieSdkManager m_YiJieManager;
		private void Start()
		{
			m_YiJieManager = FindObjectOfType<YiJieSdkManager>();
			m_MyJoystick = FindObjectOfType<MyJoystickControl>();
			m_Animator = GetComponent<Animator>();
			// The first child is the background toggled with the panel; Start does not hide it.
			m_Bg = transform.GetChild(0).gameObject;
			m_QuiteBtn = transform.FindChild("QuitPanel/QuitButton").GetComponent<Button>();
			m_QuiteBtn.onClick.AddListener(QuitGame);
			m_CloseBtn = transform.FindChild("QuitPanel/ReturnButton").GetComponent<Button>();
			m_CloseBtn.onClick.AddListener(ClosePanel);
		}

		void QuitGame()
		{
			Debug.Log("退出调用");
			TalkingDataGA.OnEnd();
            m_YiJieManager.ExitGameCall();
        }

		public override void OpenPanel()
		{
			base.OpenPanel();
			// FindObjectOfType returns null when no joystick exists in the scene, so both open and
			// close check before using it.
			if (null != m_MyJoystick)
			{
				m_MyJoystick.HideJoystick(false);
			}
			m_Bg.SetActive(true);
			m_Animator.SetTrigger("Show");
		}

		public override void ClosePanel()
		{
			base.ClosePanel();
			if (null != m_MyJoystick)
			{
				m_MyJoystick.HideJoystick(true);
			}
			m_Animator.SetTrigger("Close");
			m_Bg.SetActive(false);
		}

		void OnDestroy()
		{
			m_QuiteBtn.onClick.RemoveListener(QuitGame);
			m_CloseBtn.onClick.RemoveListener(ClosePanel);
		}
	}
}
