/*
 * Runs the gold purchase panel. Start caches the shared managers, wires the return button and the
 * two buy buttons, and shows the user's current gold. A buy press checks network reachability,
 * records which button it was in m_Index, starts that purchase through m_YijieManager and disables
 * the button. The button stays disabled until WWWManager raises OnAddGoldWinCallBack, which
 * re-enables the button m_Index names. The gold text follows the user's OnGoldNumChangeCallBack,
 * and OnDestroy removes every handler Start added.
 */
using UnityEngine;
using UnityEngine.UI;
using RalteRix.Levels;
using RalteRix.Managers;
using RalteRix.Singletons;
using RalteRix.SDKs;

namespace RalteRix.UI
{
	public class WidgetBuyGoldPanel :BaseUI
	{
		private Button m_ReturnBtn,m_BuyGold_A,m_BuyGold_B;

		private Text m_GoldNum;

		private Animator m_Animator;

		private UserManager m_UserManager;

		private AudioManager m_AudioManager;

		private WWWManager m_WWWManager;

		private UIManager m_UiManager;

		private YiJieSdkManager m_YijieManager;

		/// <summary>
		/// Which buy button is waiting for a purchase result: 1 for A, 2 for B. It starts at 1 and
		/// holds only the most recent press.
		/// </summary>
		private int m_Index=1;

		private void Start(){
			//支付代码
			m_YijieManager=FindObjectOfType<YiJieSdkManager>();
			m_WWWManager=SingletonTemplate<WWWManager>.GetInstance();
			m_WWWManager.OnAddGoldWinCallBack+=AddGoldCallBack;
			m_UserManager=SingletonTemplate<UserManager>.GetInstance();
			m_AudioManager=SingletonTemplate<AudioManager>.GetInstance();
			m_UiManager=SingletonTemplate<UIManager>.GetInstance();
			m_UserManager.m_User.OnGoldNumChangeCallBack+=ChangeUserGoldNumCallBack;
			m_Animator=GetComponent<Animator>();
			m_ReturnBtn=transform.FindChild("ReturnButton/ReturnBtn").GetComponent<Button>();
			m_ReturnBtn.onClick.AddListener(ClosePanel);
			m_BuyGold_A=transform.FindChild("BuyGoldButton_A/BuyGoldBtn_A").GetComponent<Button>();
			m_BuyGold_A.onClick.AddListener(BuyGoldButtonA);
			m_BuyGold_B=transform.FindChild("BuyGoldButton_B/BuyGoldBtn_B").GetComponent<Button>();
			m_BuyGold_B.onClick.AddListener(BuyGoldButtonB);
			m_GoldNum=transform.FindChild("GoldNum").GetComponent<Text>();
			//初始获取金币数量并显示
			m_GoldNum.text=m_UserManager.m_User.m_GoldNum.ToString();
		}

		/// <summary>
		/// Uses m_Animator, which is only assigned in Start, so the panel must have started before
		/// it is opened.
		/// </summary>
		public override void OpenPanel ()
		{
			base.OpenPanel ();
			m_Animator.SetTrigger("Show");
		}
		public override void ClosePanel ()
		{
			base.ClosePanel ();
			m_AudioManager.PlaySource("OnClick");
			m_Animator.SetTrigger("Close");
		}

		private void ChangeUserGoldNumCallBack(int gold){
			m_GoldNum.text=gold.ToString();
		}

		private void BuyGoldButtonA(){
			// With no network the error panel opens and the method returns early, so m_Index and
			// the button keep their previous state.
			if(Application.internetReachability==NetworkReachability.NotReachable){
				m_UiManager.OpenPanelMainScene("WWWErrorPanel");
				return;
			}
			m_Index=1;
			m_YijieManager.PayOneButtonCallBack();
			// The button stays disabled until AddGoldCallBack re-enables it, which blocks a second
			// tap while the purchase is pending.
			m_BuyGold_A.interactable=false;
		}

		private void BuyGoldButtonB(){
			if(Application.internetReachability==NetworkReachability.NotReachable){
				m_UiManager.OpenPanelMainScene("WWWErrorPanel");
				return;
			}
			m_Index=2;
			m_YijieManager.PayTwoButtonCallBack();
			m_BuyGold_B.interactable=false;
		}

		/// <summary>
		/// 返回计费回调。
		/// </summary>
		/// <param name="isWin">Bool.</param>
		private void AddGoldCallBack(bool isWin){
			// isWin is not read, so success and failure both re-enable the button chosen by
			// m_Index.
			switch(m_Index){
			case 1:m_BuyGold_A.interactable=true;
				break;
			case 2:m_BuyGold_B.interactable=true;
				break;
			}

		}

		private void OnDestroy(){
			m_WWWManager.OnAddGoldWinCallBack-=AddGoldCallBack;
			m_ReturnBtn.onClick.RemoveListener(ClosePanel);
			m_BuyGold_A.onClick.RemoveListener(BuyGoldButtonA);
			m_BuyGold_B.onClick.RemoveListener(BuyGoldButtonB);
			m_UserManager.m_User.OnGoldNumChangeCallBack-=ChangeUserGoldNumCallBack;
		}

	}
}
