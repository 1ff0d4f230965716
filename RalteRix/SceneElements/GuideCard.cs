/*
 * Shows a guide card while the player walks over it, then removes it. Entering plays the tip
 * sound, opens WidgetGuideCardPanel with m_Index and records the index through SaveManager.
 * Leaving plays the sound again and destroys the card.
 */
using UnityEngine;
using RalteRix.Managers;
using RalteRix.Interface;
using RalteRix.Core;
using LTDebug;
using UnityEngine.UI;
using LitJson;

namespace RalteRix.SceneElements
{
	/// <summary>
	/// 指导卡 -- 无
	/// </summary>
	public class GuideCard : Element, IGameElement
	{
		private AudioManager m_AudioManager;
		private UIManager m_UIManager;
		private SaveManager m_SaveManager;

		public string m_Index;

		public void SetPosition(int x, int y)
		{
			m_X = x;
			m_Y = y;
		}
		private void Start()
		{
			isDestroyByFireball = false;
			isDestroyByExplode = false;
			// Not smooth, so a diamond landing on the card rests instead of rolling off.
			isSmooth = false;
			m_UIManager = UIManager.GetInstance();
			m_AudioManager = AudioManager.GetInstance();
			m_SaveManager = SaveManager.GetInstance();
		}
		private void OnTriggerEnter2D(Collider2D col)
		{
			if (col.CompareTag("Player"))
			{
				m_AudioManager.PlaySource("Tips");
				m_UIManager.OpenPanelLevelScene("WidgetGuideCardPanel", m_Index);
				m_SaveManager.SaveGuideCardName(m_Index);
			}
		}
		private void OnTriggerExit2D(Collider2D col)
		{
			if (col.CompareTag("Player"))
			{
				m_AudioManager.PlaySource("Tips");
				Destroy(gameObject);
			}
		}
	}
}
