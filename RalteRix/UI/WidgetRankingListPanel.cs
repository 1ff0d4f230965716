/*
 * Shows the ranking board. Start caches the managers, wires the return, share and sound buttons,
 * and adds a ShowUserRanking component to the user's row. SetUp then fills that row and activates
 * one pre-built child of RankingData for each ranking entry, adding a ShowRankingList to it. Later
 * calls to OpenPanel refresh the same rows in place and set up any rows beyond those already
 * shown. Both passes grow the content height in 70-unit steps once the rows exceed its original
 * size. A name-change result carrying a null string refreshes the user's row.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using RalteRix.Levels;
using RalteRix.SDKs;
using RalteRix.Managers;
using RalteRix.Singletons;
using RalteRix.Ranks;

namespace RalteRix.UI
{
	public class WidgetRankingListPanel :BaseUI
	{
		private ShareManagers m_ShareManager;

		private WWWManager m_WWWManager;

		private UserManager m_UserManager;

		private AudioManager m_AudioManager;

		private UIManager m_UIManager;

		private Button m_Return,m_ShareBtn,m_SetSoundBtn;

		private Animator m_Animator;

		private ShowRankingList m_ShowRankingList;

		private ShowUserRanking m_ShowUserRanking;

		private GameObject m_RankingItem;

		private float m_RankingItemHeight;

		private Vector2 m_RankingDataSize;

		//获取展示排行榜的物体
		private Transform m_RankingData;

		#region function
		private void Start(){
			m_WWWManager=SingletonTemplate<WWWManager>.GetInstance();
			m_WWWManager.OnChangeUserNameSucceed +=ChangeUserNameWinEndCallBack;
			m_UserManager=SingletonTemplate<UserManager>.GetInstance();
			//初始化ShareManager
			m_ShareManager=FindObjectOfType<ShareManagers>();
			m_AudioManager=SingletonTemplate<AudioManager>.GetInstance();

			m_UIManager=SingletonTemplate<UIManager>.GetInstance();
			m_Animator=GetComponent<Animator>();
			m_Return=transform.FindChild("ReturnMainButton/ReturnButton").GetComponent<Button>();
			m_Return.onClick.AddListener (ClosePanel);
			m_ShareBtn=transform.FindChild("ShareButton/ShareBtn").GetComponent<Button>();
			m_ShareBtn.onClick.AddListener(ShareBtnPanel);
			m_SetSoundBtn=transform.FindChild("SetSoundButton/SetButton").GetComponent<Button>();
			m_SetSoundBtn.onClick.AddListener(SetSoundPanel);
			m_ShowUserRanking=transform.FindChild("UserRankingInfo").gameObject.AddComponent<ShowUserRanking>();
			m_RankingData=transform.FindChild("RankingListPanel/Mask/RankingData");//获取
			// The original content size is kept so the height never drops below it and the width
			// stays at its original x.
			m_RankingDataSize=m_RankingData.GetComponent<RectTransform>().sizeDelta;
			// The row height in content units. SetUp and OpenPanel multiply it by the number of
			// rows to get the content height.
			m_RankingItemHeight=70        ;
			SetUp();
		}
		//设置不同的参数数据用于显示
		private void SetUp(){
			// These values are only stored here. ShowUserRanking writes them to its texts in its
			// own Start, which runs after this call.
			m_ShowUserRanking.SetUp(m_UserManager.m_UserRank.UserId,
				m_UserManager.m_UserRank.UserName,
				m_UserManager.m_UserRank.MaxLevel,
				m_UserManager.m_UserRank.Points
			);
			//直接使用数量多的
			for(int i=0;i<m_UserManager.GetRankingCount();i++){
				// Child i shows ranking entry i, so GetChild throws if the ranking has more
				// entries than RankingData has children.
				Rank r=m_UserManager.GetRankInfo(i);
				m_RankingItem=m_RankingData.GetChild(i).gameObject;
				m_RankingItem.SetActive(true);
				m_RankingItem.AddComponent<ShowRankingList>().SetUp(r.UserId,r.UserName,r.MaxLevel,r.Points);
				// The content height only grows once the i+1 rows reach the original height. For
				// example, with 700 high and rows 70 apart, i=9 sets 700 and i=10 sets 770.
				if(m_RankingDataSize.y <= (i+1)*m_RankingItemHeight){
					m_RankingData.GetComponent<RectTransform>().sizeDelta=new Vector2(m_RankingDataSize.x,(i+1)*m_RankingItemHeight);
				}
			}
			// m_RankingItem is only a scratch variable for the loop and is cleared after each
			// pass.
			m_RankingItem=null;
			m_Animator.SetTrigger("Show");
		}

		public override void OpenPanel ()
		{
			// The Update methods write to Text fields that each row finds in its Start, so those
			// Starts must have run before the panel is reopened.
			base.OpenPanel ();
			//刷新用户数据
			m_ShowUserRanking.UpdateUserRankingInfo(m_UserManager.m_UserRank.UserId,
				m_UserManager.m_User.m_Name,
				m_UserManager.m_UserRank.MaxLevel,
				m_UserManager.m_UserRank.Points
			);
			//刷新整体的排序表数据
			for(int i=0;i<m_UserManager.GetRankingCount();i++){
				Rank r=m_UserManager.GetRankInfo(i);
				m_RankingItem=m_RankingData.GetChild(i).gameObject;
				// activeSelf separates rows shown earlier from new ones. Active rows get their
				// texts updated, and inactive rows are switched on and set up as in SetUp.
				if(m_RankingItem.activeSelf){
					m_RankingItem.GetComponent<ShowRankingList>().UpdateRankingInfo(r.UserId,r.UserName,r.MaxLevel,r.Points);
				}else{
					m_RankingItem.SetActive(true);
					m_RankingItem.AddComponent<ShowRankingList>().SetUp(r.UserId,r.UserName,r.MaxLevel,r.Points);
				}
				if(m_RankingDataSize.y <= (i+1)*m_RankingItemHeight){
					//重新初始化面板的大小
					m_RankingData.GetComponent<RectTransform>().sizeDelta=new Vector2(m_RankingDataSize.x,(i+1)*m_RankingItemHeight);
				}
			}
			m_RankingItem=null;
			m_Animator.SetTrigger("Show");
		}
		public override void ClosePanel ()
		{
			base.ClosePanel ();
			m_AudioManager.PlaySource("OnClick");
			m_Animator.SetTrigger("Close");
		}

		public void ShareBtnPanel(){
			m_AudioManager.PlaySource("OnClick");
			m_ShareManager.ShareRanking();
		}
		private void SetSoundPanel(){
			m_AudioManager.PlaySource("OnClick");
			m_UIManager.OpenPanelMainScene("WidgetSoundSetUIPanel");
		}

		//回调的监听事件
		private void ChangeUserNameWinEndCallBack(string str){
			// Only a null string triggers the refresh, and any other value leaves the user's row
			// as it was.
			if(str==null){
				m_ShowUserRanking.UpdateUserRankingInfo(m_UserManager.m_UserRank.UserId, m_UserManager.m_User.m_Name, m_UserManager.m_UserRank.MaxLevel, m_UserManager.m_UserRank.Points);
			}
		}

		//设置细节显示的第一个调用脚本
		private class ShowUserRanking :MonoBehaviour{

			private string m_RankingId;
			private string m_Name;
			private string m_Level;
			private string m_Points;

			private Text m_RankingTxt;

			private Text m_NameTxt;
			private Text m_LevelTxt;
			private Text m_PointsTxt;
			public void SetUp(string id, string name, string level,string points){
				m_RankingId=id;
				m_Name=name;
				m_Level=level;
				m_Points=points;
			}
			public void UpdateUserRankingInfo(string id,string name,string level,string points){
				m_RankingTxt.text=id;
				m_NameTxt.text=name;
				m_LevelTxt.text=level;
				m_PointsTxt.text=points;
			}
			/// <summary>
			/// Reads children 0 to 3 as the id, name, level and points texts and shows the values
			/// SetUp stored. UpdateUserRankingInfo writes to these same texts.
			/// </summary>
			private void Start(){
				//获取,并进行数据设置
				m_RankingTxt=transform.GetChild(0).GetComponent<Text>();
				m_RankingTxt.text=m_RankingId;
				m_NameTxt=transform.GetChild(1).GetComponent<Text>();
				m_NameTxt.text=m_Name;
				m_LevelTxt=transform.GetChild(2).GetComponent<Text>();
				m_LevelTxt.text=m_Level;
				m_PointsTxt=transform.GetChild(3).GetComponent<Text>();
				m_PointsTxt.text=m_Points;
			}
		}
		//单独进行排名显示的类
		private class ShowRankingList :MonoBehaviour
		{
			/// <summary>
			/// A ranking row. It reads children 2 to 5 as its texts, so the row's first two
			/// children are left untouched.
			/// </summary>
			private string m_RankingId;
			private string m_UserName;
			private string m_MaxLeveL;
			private string m_Points;

			private Text m_RankingTxt;

			private Text m_UserNameTxt;
			private Text m_MaxLevelTxt;
			private Text m_PointsTxt;
			private void Start(){
				//获取相应数据
				m_RankingTxt=transform.GetChild(2).GetComponent<Text>();
				m_RankingTxt.text=m_RankingId;
				m_UserNameTxt=transform.GetChild(3).GetComponent<Text>();
				m_UserNameTxt.text=m_UserName;
				m_MaxLevelTxt=transform.GetChild(4).GetComponent<Text>();
				m_MaxLevelTxt.text=m_MaxLeveL;
				m_PointsTxt=transform.GetChild(5).GetComponent<Text>();
				m_PointsTxt.text=m_Points;

			}

			public void SetUp(string id,string name,string maxLevel,string points){
				m_RankingId=id;
				m_UserName=name;
				m_MaxLeveL=maxLevel;
				m_Points=points;
			}
			/// <summary>
			/// Writes straight to the texts found in Start, and it leaves the values stored by
			/// SetUp unchanged.
			/// </summary>
			public void UpdateRankingInfo(string id,string name,string maxLevel,string points){
				m_RankingTxt.text=id;
				m_UserNameTxt.text=name;
				m_MaxLevelTxt.text=maxLevel;
				m_PointsTxt.text=points;
			}
		}

		/// <summary>
		/// Removes the event handler and the three button listeners that Start added.
		/// </summary>
		private void OnDestroy(){
			m_WWWManager.OnChangeUserNameSucceed -=ChangeUserNameWinEndCallBack;
			m_Return.onClick.RemoveListener (ClosePanel);
			m_ShareBtn.onClick.RemoveListener(ShareBtnPanel);
			m_SetSoundBtn.onClick.RemoveListener(SetSoundPanel);
		}
		#endregion
	}
}
