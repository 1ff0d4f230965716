/*
 * Absorbs any diamond or stone that touches it. When the cell below is free, it also spawns a
 * prefab loaded from a mine-element path into that cell. Each absorption destroys the incoming
 * element and shows the child effect for 0.3 seconds. MagicStoneEffect gives the spawn its grid
 * cell, places it at the matching v3 position and registers it in LevelManager.m_Maps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalteRix.State;
using RalteRix.Managers;
using RalteRix.Interface;
using RalteRix.Core;
using LTDebug;
using UnityEngine.UI;
using LitJson;

namespace RalteRix.SceneElements
{
	/// <summary>
	/// 魔石
	/// </summary>
	public class MagicStone : Element, IGameElement
	{
		private AudioManager m_AudioManager;
		private LevelManager m_LevelManager;
		private ResourcePathManager m_RPM;
		private GameObject m_Effect;

		public void SetPosition(int x, int y)
		{
			m_X = x;
			m_Y = y;
		}
		private void Start()
		{
			isDestroyByFireball = false;
			isDestroyByExplode = false;
			isSmooth = false;
			// The first child is the flash effect, so the prefab needs at least one child.
			m_Effect = transform.GetChild(0).gameObject;
			m_LevelManager = LevelManager.GetInstance();
			m_RPM = ResourcePathManager.GetInstance();
			m_AudioManager = AudioManager.GetInstance();
		}
		private void OnTriggerEnter2D(Collider2D col)
		{
			if (col.tag == "Diamond")
			{
				// If the cell below is occupied, the element is simply absorbed, with no sound and
				// nothing spawned.
				if (m_LevelManager.m_Maps[m_X + 1, m_Y] == null)
				{
					m_AudioManager.PlaySource("MagicStone");
					CloseEffect();
					Destroy(col.gameObject);
					MagicStoneEffect(m_RPM.GetMineElementPath("3"));
				}
				else
				{
					CloseEffect();
					Destroy(col.gameObject);
				}
			}
			if (col.tag == "Stone")
			{
				if (m_LevelManager.m_Maps[m_X + 1, m_Y] == null)
				{
					m_AudioManager.PlaySource("MagicStone");
					CloseEffect();
					Destroy(col.gameObject);
					MagicStoneEffect(m_RPM.GetMineElementPath("4"));
				}
				else
				{
					CloseEffect();
					Destroy(col.gameObject);
				}
			}
		}
		/// <summary>
		/// 魔石结晶
		/// </summary>
		private void MagicStoneEffect(string path)
		{
			GameObject go = Instantiate(Resources.Load(path)) as GameObject;
			switch (go.tag)
			{
				case "Diamond":
					go.GetComponent<IGameElement>().SetPosition(m_X + 1, m_Y);
					// If another magic stone lies two cells down, the spawn is flagged to fall
					// into it instead of resting on it. The flag is set before the spawn's Start
					// runs, and Diamond's Start does not reset it.
					if (m_LevelManager.m_Maps[m_X + 2, m_Y] != null)
					{
						if (m_LevelManager.m_Maps[m_X + 2, m_Y].tag == "MagicStone")
						{
							go.GetComponent<Diamond>().m_MagicStone = true;
						}
					}
					break;
				case "Stone":
					go.GetComponent<IGameElement>().SetPosition(m_X + 1, m_Y);
					if (m_LevelManager.m_Maps[m_X + 2, m_Y] != null)
					{
						if (m_LevelManager.m_Maps[m_X + 2, m_Y].tag == "MagicStone")
						{
							go.GetComponent<Stone>().m_MagicStone = true;
						}
					}
					break;
			}
			go.transform.position = m_LevelManager.v3[m_X + 1, m_Y];
			// The spawn is registered in the cell below the magic stone at once.
			m_LevelManager.m_Maps[m_X + 1, m_Y] = go;
		}
		private void CloseEffect()
		{
			m_Effect.SetActive(true);
			// Started by name. Every call starts a new coroutine, so an earlier timer can hide the
			// effect early when a second hit arrives within 0.3 seconds.
			StartCoroutine("RecycleEffect");
		}

		IEnumerator RecycleEffect()
		{
			yield return new WaitForSeconds(0.3f);
			m_Effect.SetActive(false);
		}
	}
}
