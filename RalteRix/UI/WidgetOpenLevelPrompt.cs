/*
 * Prompt shown when a new level opens. OpenPanel reveals the first child and loads the image named
 * by m_ImageName into the DiamondNum image, sized to its sprite. The close button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RalteRix.Managers;
using RalteRix.Singletons;

namespace RalteRix.UI
{
	//开启新关卡提示
	public class WidgetOpenLevelPrompt : BaseUI
	{
		/// <summary>
		/// Set before OpenPanel; SetUp reads it each time the panel opens.
		/// </summary>
		public string m_ImageName;
		private GameObject m_BgPanel;
		private Button m_CloseBtn;
		private Image m_DiamondNum;

		private UIResourceManager m_UIRM;
		// Use this for initialization
		void Start()
		{
			m_UIRM = SingletonTemplate<UIResourceManager>.GetInstance();
			m_BgPanel = transform.GetChild(0).gameObject;
			m_DiamondNum = transform.Find("BackGround/DiamondNum").GetComponent<Image>();

			m_CloseBtn = transform.Find("BackGround/CloseBtn").GetComponent<Button>();
			m_CloseBtn.onClick.AddListener(ClosePanel);

			m_BgPanel.SetActive(false);
		}

		void SetUp()
		{
			m_UIRM.SetPromptInfo(m_DiamondNum,m_ImageName);
			m_DiamondNum.SetNativeSize();
		}
		//调用面板
		public override void OpenPanel()
		{
			base.OpenPanel();
			m_BgPanel.SetActive(true);
			SetUp();
		}

		//关闭面板
		public override void ClosePanel()
		{
			base.ClosePanel();
			m_BgPanel.SetActive(false);
		}

		void OnDestroy()
		{
			m_CloseBtn.onClick.RemoveListener(ClosePanel);
		}
	}
}
