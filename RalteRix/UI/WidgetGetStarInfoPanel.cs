/*
 * Panel showing the current level's star conditions: the diamond count and time, read once in
 * Start from the LevelManager's current level. A nested ShowStarInfo component added to the
 * background image turns any click on that image into a call to ClosePanel. Opening the panel
 * hides the joystick, and closing it shows the joystick again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using RalteRix.Managers;
using System;
using RalteRix.Joystick;
using RalteRix.Singletons;

namespace RalteRix.UI
{
	public class WidgetGetStarInfoPanel : BaseUI
	{
		private MyJoystickControl m_MyJoystickControl;

		//关卡数字
		private LevelManager m_levelManager;

		private Text m_GetStarDiamondNum;
		private Text m_GetStarTimerNum;

		private ShowStarInfo m_ShowStarInfo;

		private GameObject m_bg;

		private void Start()
		{
			m_levelManager = SingletonTemplate<LevelManager>.GetInstance();
			m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();

			m_bg = transform.FindChild("Image").gameObject;
			//按任意地方关闭此界面
			m_ShowStarInfo = m_bg.AddComponent<ShowStarInfo>();
			m_ShowStarInfo.SetUp(ClosePanel);

			m_GetStarDiamondNum = transform.FindChild("Image/StarNum").GetComponent<Text>();
			m_GetStarTimerNum = transform.FindChild("Image/TimerNum").GetComponent<Text>();

			// Read only in Start, so a level change after Start leaves the earlier values on
			// screen.
			m_GetStarDiamondNum.text = m_levelManager.m_CurLevel.m_StarConditionNum;
			m_GetStarTimerNum.text = m_levelManager.m_CurLevel.m_StarConditionTime;
		}
		public override void OpenPanel()
		{
			base.OpenPanel();
			m_bg.SetActive(true);
			m_MyJoystickControl.HideJoystick(false);
		}

		public override void ClosePanel()
		{
			base.ClosePanel();
			m_MyJoystickControl.HideJoystick(true);
			m_bg.SetActive(false);
		}

		/// <summary>
		/// Needs SetUp before the first click, because the click invokes the stored action
		/// directly.
		/// </summary>
		public class ShowStarInfo : MonoBehaviour, IPointerClickHandler
		{
			System.Action m_panel;
			public void SetUp(System.Action obj)
			{
				m_panel = obj;
			}
			public void OnPointerClick(PointerEventData eventData)
			{
				m_panel();
			}
		}
	}
}
