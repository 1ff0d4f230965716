/*
 * Builds the level select list. Start finds the scrollbar and the level group, then
 * SetChildRaycastTarget adds a nested LoadingScene component to each child that has level data and
 * gives it that level's LevelInfo and ClickLevelCallBack. Each LoadingScene fills its own button,
 * stars and label in its Start, and on click it parses its level id and calls back.
 * ClickLevelCallBack can stop at a star gate for levels 50 and 80. Otherwise it records the chosen
 * level, logs it and loads the Loading scene after a short coroutine delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RalteRix.Singletons;
using RalteRix.Levels;
using RalteRix.Managers;
using RalteRix.UserInfo;
using RalteRix.SDKs;

namespace RalteRix.UI
{
	public class WidgetLevelMenuPanel :MonoBehaviour
	{
		private TalkingDataManager m_TalkingData;

		private UIManager m_UiManager;

		private UserManager m_UserManager;

		private AudioManager m_AudioManager;

		[SerializeField]
		private int m_MaxLevel;

		private Transform m_LevelGroupData;

		private Scrollbar m_Scrollbar;

		private LoadingScene m_LoadingScene;

		#region function
		private void Start(){
			m_UiManager=SingletonTemplate<UIManager>.GetInstance();
			m_UserManager=SingletonTemplate<UserManager>.GetInstance();
			m_AudioManager=SingletonTemplate<AudioManager>.GetInstance();
			m_TalkingData=SingletonTemplate<TalkingDataManager>.GetInstance();
			m_Scrollbar=transform.FindChild("Scrollbar").GetComponent<Scrollbar>();
			m_LevelGroupData=transform.FindChild("ScrollView/Mask/LevelGroup");
			//给每个关卡添加组件和添加监听事件
			SetChildRaycastTarget();
		}
		//通过关卡数量设置Scroller。
		private void SetScrollbar(int maxLevelNum){
			// The scrollbar moves in bands of 18 levels. For example, a count of 40 falls in 37 to
			// 54 and sets 0.54. A count of zero or less matches no band and leaves the value
			// unchanged.
			if(maxLevelNum > 0 && maxLevelNum <= 18){
				m_Scrollbar.value=1;
			}else if(maxLevelNum > 18 && maxLevelNum <= 36){
				m_Scrollbar.value=0.77f;
			}else if(maxLevelNum > 36 && maxLevelNum <= 54){
				m_Scrollbar.value=0.54f;
			}else if(maxLevelNum > 54 && maxLevelNum <= 72){
				m_Scrollbar.value=0.314f;
			}else if(maxLevelNum > 72){
				m_Scrollbar.value=0.001f;
			}
		}
		public void SetChildRaycastTarget(){
			//获取数据
			for(int i=0;i<96;i++){
				// Only the first GetMaxLevelInfoNum children, at most 96, get a component. The
				// rest have no click handler, and GetChild needs that many children to exist.
				if(i < m_UserManager.GetMaxLevelInfoNum()){
					// SetUp runs right after AddComponent, before the new component's Start, so
					// m_LevelInfo is already set when SetImage reads it.
					LoadingScene ls=m_LevelGroupData.GetChild(i).gameObject.AddComponent<LoadingScene>();
					ls.SetUp(m_UserManager.GetLevelInfoById(i),ClickLevelCallBack);
				}
			}
			//通过数量控制Scroller的value
			SetScrollbar(m_UserManager.GetMaxLevelInfoNum());
			//开启垃圾回收
			Resources.UnloadUnusedAssets();
		}
		//点击关卡的回调
		public void ClickLevelCallBack(int index){
			// Only levels 50 and 80 are gated. Below 130 or 190 stars the prompt opens with the
			// threshold's name and the level is not entered: at level 50, 129 stars stops here and
			// 130 goes through.
			m_AudioManager.PlaySource("OnClick");
			//根据选择的关卡不同判断是否是打开时间
			//以下存在通过判断星星数量进行判定
			switch(index){
			//判断是否需要提示
			case 50:if(m_UserManager.m_User.m_StarNum<130){
					m_UiManager.OpenPanelMainScene("WidgetOpenLevelPrompt","Num130");
					return;
				}break;
			case 80:if(m_UserManager.m_User.m_StarNum<190){
					m_UiManager.OpenPanelMainScene("WidgetOpenLevelPrompt","Num190");
					return;
				}break;
			}
			m_UserManager.SetOnClickLevl(index);
			m_TalkingData.OnClickLecel("关卡"+index);
			// The coroutine is started by name, so this string must match SkipInstruction exactly.
			StartCoroutine ("SkipInstruction");
		}
		IEnumerator SkipInstruction(){
			// WaitForSeconds counts scaled time, so the scene load waits for 0.1 s of game time.
			yield return new WaitForSeconds(0.1f);
			SceneManager.LoadScene ("Loading");
		}

		/// <summary>
		/// One level cell. Its fields are filled by SetUp and then shown by Start through SetImage.
		/// </summary>
		private class LoadingScene :MonoBehaviour
		{
			//通过传递的值加载对应的数据，读取<LevelInfo>类获得3个值。
			private int m_GetStarNum;
			//监听调转场景的回调
			private Action<int> m_ClickLevelCallBack;
			//点击事件
			private Button m_Button;
			//背景图片
			private Image m_Image;
			//锁定标识
			private Image m_Lock;
			//关卡文字
			private Text m_GameLevel;
			//加载3个Star
			private Image[] m_Stars=new Image[3];
			//接收一个值用于控制动态加载图片.
			private int m_level;
			//读取图片资源管理器
			private UIResourceManager m_UIRM;
			//注册时接收的<LevelInfo>类型的值。判断数据类型
			private LevelInfo m_LevelInfo;

			private void Start(){
				m_UIRM=SingletonTemplate<UIResourceManager>.GetInstance();
				m_Image=transform.FindChild("Level/BgLast").GetComponent<Image>();
				m_Button=transform.FindChild("Level/BgLast").GetComponent<Button>();
				m_Lock=transform.FindChild("Level/Lock").GetComponent<Image>();
				m_GameLevel=transform.FindChild("Level/Level").GetComponent<Text>();
				m_Stars[0]=transform.FindChild("Level/Star_A").GetComponent<Image>();
				m_Stars[0].gameObject.SetActive(true);
				m_Stars[1]=transform.FindChild("Level/Star_B").GetComponent<Image>();
				m_Stars[1].gameObject.SetActive(true);
				m_Stars[2]=transform.FindChild("Level/Star_C").GetComponent<Image>();
				m_Stars[2].gameObject.SetActive(true);
				m_Button.onClick.AddListener(OnClick);
				//调用加载图片资源函数
				SetImage();
			}
			//转换为可识别数据类型<LevelInfo>存储数据。
			public void SetUp(LevelInfo li,Action<int> ac){
				this.m_LevelInfo=li;
				this.m_ClickLevelCallBack=ac;
			}
			/// <summary>
			/// m_LevelStar must be between 0 and 3 because m_Stars holds three images. Stars up to
			/// that count get the lit sprite, and the others keep the sprite they already had.
			/// </summary>
			private void SetImage(){
				//加载3个Start
				for(int i=0;i<m_LevelInfo.m_LevelStar;i++){
					m_UIRM.SetGetStarImg(m_Stars[i],"LightStar");
				}
				//设置关卡是否存在
				m_Lock.enabled=false;
				// Every cell that gets this component is shown as unlocked, because the lock image
				// is disabled above.
				m_UIRM.SetLevelStart(m_Image);
				m_GameLevel.text=m_LevelInfo.m_levelId;
				//以上关卡id、关卡进度两个参数通过数据文件获得，并进行设置。
			}
			//关卡点击的回调
			private void OnClick(){
				// m_levelId must parse as an integer, or int.Parse throws. This parsed id, not the
				// child index, is what ClickLevelCallBack compares with 50 and 80.
				m_ClickLevelCallBack(int.Parse(m_LevelInfo.m_levelId));
			}
			//垃圾回收
			private void OnDestroy(){
				m_Button.onClick.RemoveListener(OnClick);
				System.GC.Collect();
			}
		}
		#endregion
	}
}
