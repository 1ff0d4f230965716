/*
 * Confirmation panel for buying a diamond or extra time with gold during play. A caller first sets
 * the purchase type and the button to hide through SetShowPanel, then OpenPanel fills the prompt
 * image, hides the joystick and pauses the timer. Pressing OK disables itself and sends a
 * gold-spend request to the web manager. The manager's callback re-enables OK and, on success,
 * applies the purchase, records it for analytics, hides the buy button and resumes play. Pressing
 * No closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RalteRix.SDKs;
using RalteRix.Managers;
using RalteRix.State;
using RalteRix.Joystick;

namespace RalteRix.UI
{
	public class WidgetBuyPropTipsPanel : BaseUI
	{
		/// <summary>
		/// Gold price requested for a diamond, also reported to analytics.
		/// </summary>
		private const int BUYDIAMOND = 60;

		private const int BUYTIMER = 60;

		/// <summary>
		/// Value passed to SetTimerNumByBuyGold on a successful time purchase, separate from the
		/// gold price.
		/// </summary>
		private const int m_BuyTimer = 6;

		private TalkingDataManager m_TalkingData;
		private MyJoystickControl m_MyJoystickControl;
		private UIResourceManager m_UIRM;
		private TimerManager m_TimerManager;
		private HeroManager m_HeroManager;
		private AudioManager m_AudioManager;
		private WWWManager m_WWWManager;

		private Animator m_Animator;

		//当前选中界面值
		public ECommonUIType m_ECommonUIType;
		//画布
		private GameObject m_BG;
		private Image m_InfoImg;

		private Button m_Ok;
		private Button m_No;

		private GameObject m_AddPropBtn;
		void Start()
		{
			m_TalkingData = Singletons.SingletonTemplate<TalkingDataManager>.GetInstance();
			m_UIRM = Singletons.SingletonTemplate<UIResourceManager>.GetInstance();
			m_AudioManager = Singletons.SingletonTemplate<AudioManager>.GetInstance();
			m_WWWManager = Singletons.SingletonTemplate<WWWManager>.GetInstance();
			// While this panel exists, every spend result raised by the manager reaches this
			// handler; it is unsubscribed in OnDestroy.
			m_WWWManager.OnSpendGoldEndLoseCallBack += OnBuyGoldEndCallBack;
			m_HeroManager = Singletons.SingletonTemplate<HeroManager>.GetInstance();
			m_TimerManager = Singletons.SingletonTemplate<TimerManager>.GetInstance();
			m_MyJoystickControl = FindObjectOfType<MyJoystickControl>();
			m_Animator = GetComponent<Animator>();
			m_BG = transform.GetChild(0).gameObject;
			m_BG.SetActive(false);

			m_InfoImg = transform.FindChild("BgPanel/Image").GetComponent<Image>();

			m_Ok = transform.FindChild("BgPanel/OkBtn").GetComponent<Button>();
			m_Ok.onClick.AddListener(BuyPropBtn);

			m_No = transform.FindChild("BgPanel/NoBtn").GetComponent<Button>();
			m_No.onClick.AddListener(ClosePanel);
		}

		//界面初始化
		void SetUp()
		{
			// Other and unrecognised types leave the prompt image as it was, but the image is
			// still resized, the timer paused and the animation shown.
			switch (m_ECommonUIType)
			{
				case ECommonUIType.Other:
					break;
				case ECommonUIType.BuyDiamond:
					m_UIRM.SetPromptInfo(m_InfoImg, "BuyDiamondPrompt");
					break;
				case ECommonUIType.BuyTimer:
					m_UIRM.SetPromptInfo(m_InfoImg, "BuyTimerPrompt");
					break;
				default:
					break;
			}
			m_InfoImg.SetNativeSize();
			m_MyJoystickControl.HideJoystick(false);
			m_TimerManager.StopTimer();
			m_Animator.SetTrigger("Show");
		}
		//物品的类型
		public void SetShowPanel(ECommonUIType ECUT, GameObject btn)
		{
			// Must run before OpenPanel so SetUp and the purchase pick the right prompt and price.
			m_ECommonUIType = ECUT;
			m_AddPropBtn = btn;
		}

		//购买道具界面
		public void BuyPropBtn()
		{
			m_AudioManager.PlaySource("OnClick");

			// Disabled to block repeat requests until OnBuyGoldEndCallBack re-enables it.
			m_Ok.interactable = false;
			switch (m_ECommonUIType)
			{
				case ECommonUIType.Other:
					break;
				case ECommonUIType.BuyDiamond:
					BuyWin(BUYDIAMOND);
					break;
				case ECommonUIType.BuyTimer:
					BuyWin(BUYTIMER);
					break;
				default:
					break;
			}
		}
		//过场动画
		public override void OpenPanel()
		{
			base.OpenPanel();
			m_BG.SetActive(true);
			SetUp();
			m_Animator.SetTrigger("Show");
		}

		public override void ClosePanel()
		{
			base.ClosePanel();
			m_TimerManager.AgainStartTimer();
			m_MyJoystickControl.HideJoystick(true);
			m_AudioManager.PlaySource("OnClick");
			m_BG.SetActive(false);
			m_Animator.SetTrigger("Close");
		}

		void BuyWin(int buyGoldNum)
		{
			m_WWWManager.RequestExpenditureGoldData(buyGoldNum);
		}

		//购买成功
		void OnBuyGoldEndCallBack(bool isBuyWin)
		{
			// On failure only OK is restored, and the panel stays open.
			if (!isBuyWin)
			{
				m_Ok.interactable = true;
				return;
			}
			m_Ok.interactable = true;
			// Hides the button passed to SetShowPanel.
			m_AddPropBtn.SetActive(false);
			switch (m_ECommonUIType)
			{
				case ECommonUIType.BuyDiamond:
					m_HeroManager.AddHeroDiamondNum();
					m_TalkingData.OnBuyProp("加钻石", 1, BUYDIAMOND);
					// Started by name, so the use event is logged one frame after the buy event.
					StartCoroutine("BuyProp", "加钻石");
					Debug.LogWarning("购买钻石");
					break;
				case ECommonUIType.BuyTimer:
					m_TimerManager.SetTimerNumByBuyGold(m_BuyTimer);
					m_TalkingData.OnBuyProp("加时间", 1, BUYTIMER);
					StartCoroutine("BuyProp", "加时间");
					Debug.LogWarning("购买成功时间");
					break;
				default:
					break;
			}
			// Repeats ClosePanel's resume steps without calling it, so no click sound plays and
			// base.ClosePanel is not run.
			m_TimerManager.AgainStartTimer();
			m_MyJoystickControl.HideJoystick(true);
			m_BG.SetActive(false);
			m_Animator.SetTrigger("Close");
		}

		IEnumerator BuyProp(string propName)
		{
			yield return null;
			m_TalkingData.OnUseProp(propName, 1);

		}
		private void OnDestroy()
		{
			m_WWWManager.OnSpendGoldEndLoseCallBack -= OnBuyGoldEndCallBack;
			m_Ok.onClick.RemoveListener(BuyPropBtn);
			m_No.onClick.RemoveListener(ClosePanel);
		}
	}
}
