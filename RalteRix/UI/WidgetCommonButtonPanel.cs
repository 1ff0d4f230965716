/*
 * Drives the main scene's common button bar. Start caches the shared managers, binds five buttons
 * to their handlers and fills the gold and star texts from the user data. The gold text then
 * follows OnGoldNumChangeCallBack, while the star text is written only once. The ranking button
 * sends a request through WWWManager and stays disabled until OnRankingWinCallBack reports back,
 * and the ranking panel opens only on success. Most handlers play the click sound and log an event
 * through m_TalkingData, then open a panel by name through UIManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RalteRix.Singletons;
using RalteRix.Managers;
using RalteRix.Levels;
using RalteRix.SDKs;

namespace RalteRix.UI
{
	public class WidgetCommonButtonPanel :MonoBehaviour
	{
		private TalkingDataManager m_TalkingData;

		private ShareManagers m_ShareManager;

		private WWWManager m_WWWManager;

		private UserManager m_UserManager;

		private AudioManager m_AudioManager;

		private UIManager m_UIManager;

		private Button m_ReturnBtn,m_AddBut,m_ShareButton,m_RankingListBtn,m_SetButton;

		private Text m_GoldNum;
		private Text m_StarNum;

		#region function
		private void Start(){
			m_TalkingData=SingletonTemplate<TalkingDataManager>.GetInstance();
			//获取WWWManager
			m_WWWManager=SingletonTemplate<WWWManager>.GetInstance();
			//添加rankingwin事件
			m_WWWManager.OnRankingWinCallBack+=RankingWinCallBack;
			//获取实例
			m_UIManager=SingletonTemplate<UIManager>.GetInstance();
			m_AudioManager=SingletonTemplate<AudioManager>.GetInstance();
			m_UserManager=SingletonTemplate<UserManager>.GetInstance();
			//添加委托
			m_UserManager.m_User.OnGoldNumChangeCallBack+=OnChangeUserGoldNumCallBack;
			//获取ShareManager
			m_ShareManager=FindObjectOfType<ShareManagers>();
			//返回主面板
			m_ReturnBtn=transform.FindChild("ReturnLoginButton/ReturnButton").GetComponent<Button>();
			m_ReturnBtn.onClick.AddListener(ReturnLoginScene);
			//购买界面
			m_AddBut=transform.FindChild("AddGoldButton/AddGoldBtn").GetComponent<Button>();
			m_AddBut.onClick.AddListener(ShowBuyPanel);
			//分享事件
			m_ShareButton=transform.FindChild("ShareButton/Share").GetComponent<Button>();
			m_ShareButton.onClick.AddListener(ShareButtonCallBack);
			//显示排行榜面板
			m_RankingListBtn=transform.FindChild("RankingListButton/RankingListBtn").GetComponent<Button>();
			m_RankingListBtn.onClick.AddListener(ShowRankingListPanel);
			//设置音量面板
			m_SetButton=transform.FindChild("SetSoundButton/SetButton").GetComponent<Button>();
			m_SetButton.onClick.AddListener(SetVolumeBtnPanel);
			//获取显示的星星和金币面板
			m_GoldNum=transform.FindChild("GoldNumTxt").GetComponent<Text>();
			m_GoldNum.text=m_UserManager.m_User.m_GoldNum.ToString();
			//根据用户数据初始化总的星星数量
			m_StarNum=transform.FindChild("StarNumTxt").GetComponent<Text>();
			// The star count is shown against a fixed "/288" suffix. This class sets this text
			// only here, so it keeps its starting value while the panel lives.
			m_StarNum.text=m_UserManager.m_User.m_StarNum.ToString()+"/288";
		}
		//金币发生变化的回调
		private void OnChangeUserGoldNumCallBack(int gold){
			m_GoldNum.text=gold.ToString();
		}

		//返回主场景按钮
		private void ReturnLoginScene(){
			//播放点击音效
			m_AudioManager.PlaySource("OnClick");
			//切换场景
			SceneManager.LoadScene("LoginScene");
		}
		//分享按钮
		private void ShareButtonCallBack(){
			m_ShareManager.ShareMain();
		}

		//显示购买界面
		private void ShowBuyPanel(){
			//播放点击音效
			m_AudioManager.PlaySource("OnClick");
			//显示面板
			m_UIManager.OpenPanelMainScene("WidgetBuyGoldPanel");
			//统计购买界面
			m_TalkingData.OnRegisterEvent("Click01","购买按钮","弹出购买界面");
		}

		//显示排行界面
		private void ShowRankingListPanel(){
			// With no network the tap does nothing at all: no event is logged, no panel opens and
			// the button stays enabled.
			if(Application.internetReachability==NetworkReachability.NotReachable){
				return;
			}
			//统计显示排行面板事件
			m_TalkingData.OnRegisterEvent("Click02","排行按钮","弹出排行榜界面");
			// The button is disabled before the request so that repeated taps can't send more
			// requests while one is pending.
			m_RankingListBtn.interactable=false;
			m_WWWManager.RequestRankingListData();
		}

		//获取排行数据后的回调
		private void RankingWinCallBack(bool isWin){
			//播放点击音效
			m_AudioManager.PlaySource("OnClick");
			// The click sound plays here, when the result arrives, rather than on the tap. Both
			// branches re-enable the button, and only success opens the ranking panel.
			if(isWin){
				m_RankingListBtn.interactable=true;
				m_UIManager.OpenPanelMainScene("WidgetRankingListPanel");
			}else{
				m_RankingListBtn.interactable=true;
			}
		}

		//显示设置关卡音量的面板
		public void SetVolumeBtnPanel(){
			//统计点击设置面板事件
			m_TalkingData.OnRegisterEvent("Click03","设置按钮","弹出音量设置界面");
			m_AudioManager.PlaySource("OnClick");
			m_UIManager.OpenPanelMainScene("WidgetSoundSetUIPanel");
		}

		/// <summary>
		/// Removes each listener and event handler that Start added. Nothing was subscribed on the
		/// share manager or m_TalkingData, so they need no cleanup.
		/// </summary>
		private void OnDestroy(){
			m_WWWManager.OnRankingWinCallBack-=RankingWinCallBack;
			m_ShareButton.onClick.RemoveListener(ShareButtonCallBack);
			m_ReturnBtn.onClick.RemoveListener(ReturnLoginScene);
			m_AddBut.onClick.RemoveListener(ShowBuyPanel);
			m_RankingListBtn.onClick.RemoveListener(ShowRankingListPanel);
			m_SetButton.onClick.RemoveListener(SetVolumeBtnPanel);
			m_UserManager.m_User.OnGoldNumChangeCallBack-=OnChangeUserGoldNumCallBack;
		}
		#endregion
	}
}
