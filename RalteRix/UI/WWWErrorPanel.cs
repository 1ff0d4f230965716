/*
 * Error panel whose first child starts hidden and is shown by OpenPanel. Its return button loads
 * the login scene in single mode, which replaces every loaded scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace RalteRix.UI
{
	public class WWWErrorPanel : BaseUI
	{
		private Button m_Button;

		private GameObject m_Bg;
		// Use this for initialization
		void Start()
		{
			m_Bg = transform.GetChild(0).gameObject;
			m_Button = transform.FindChild("Bg/ReturnBtn").GetComponent<Button>();
			m_Button.onClick.AddListener(LoadLoginScene);
			// Hidden in Start, so the panel stays invisible until OpenPanel runs.
			m_Bg.SetActive(false);
		}

		void LoadLoginScene()
		{
			SceneManager.LoadScene("LoginScene",LoadSceneMode.Single);
		}

		public override void OpenPanel()
		{
			base.OpenPanel();
			m_Bg.SetActive(true);
		}

		public override void ClosePanel()
		{
			base.ClosePanel();
		}

		private void OnDestroy()
		{
			m_Button.onClick.RemoveListener(LoadLoginScene);
		}
	}
}
