/*
 * Moves a fireball in a straight line to a target set by FireballMove and destroys it when it
 * arrives. FireballMove attaches a flame effect loaded through ResourcePathManager, rotates it for
 * the direction, and starts the glide that Update performs. When the fireball leaves contact with
 * soil, stone or enemies, it destroys them and keeps going, placing pooled bubble or bomb effects.
 * Magic stone and marble destroy the fireball.
 */
using UnityEngine;
using RalteRix.Core;
using LTDebug;
using UnityEngine.UI;
using LitJson;
using RalteRix.Enemys;
using RalteRix.Managers;

namespace RalteRix.Props
{
	/// <summary>
	/// 火球道具
	/// </summary>
	public class PropFireball : BaseProp
	{
		private AudioManager m_AudioManager;
		private PoolManager m_PM;
		private ResourcePathManager m_RPM;
		private bool m_StartMove;
		public float m_Speed = 4;
		private Vector3 m_Target;

		private GameObject effect;

		private void Start()
		{
			m_PM = PoolManager.GetInstance();
			m_AudioManager = AudioManager.GetInstance();
		}
		/// <summary>
		/// 爆炸特效
		/// </summary>
		private void ShowBomb(Vector3 v3)
		{
			// The effect is taken from the named PoolManager pool and only repositioned; nothing
			// here returns it to the pool.
			GameObject go = m_PM.Request("BombEffectPool");
			go.transform.position = v3;
		}
		/// <summary>
		/// 火球与土块相碰生成冒泡
		/// </summary>
		private void CreateBubble(Vector3 v3)
		{
			GameObject go = m_PM.Request("BubbleEffectPool");
			go.transform.position = v3;
		}

		private void OnTriggerExit2D(Collider2D col)
		{
			// Reacts on leaving a collider, so an object is hit after the fireball has passed over
			// it rather than on first touch.
			switch (col.tag)
			{
				case "Soil":
					m_AudioManager.PlaySource("Bubble");
					CreateBubble(col.transform.position);
					Destroy(col.gameObject);
					break;
				case "Stone":
					ShowBomb(col.transform.position);
					Destroy(col.gameObject);
					break;
				case "MagicStone":
					// Only the MagicStone and Marble cases end the fireball early; every other
					// case leaves it moving.
					Destroy(gameObject);
					break;
				case "Marble":
					Destroy(gameObject);
					break;
				case "Enemy":
					m_AudioManager.PlaySource("EnemyDia");
					col.GetComponent<VampireBat>().CreateDiamond();
					Destroy(col.gameObject);
					break;
				case "Enemy2":
					m_AudioManager.PlaySource("EnemyDia");
					col.GetComponent<DiamondBat>().BlastEffect();
					Destroy(col.gameObject);
					break;
			}
		}
		/// <summary>
		/// 火球移动
		/// </summary>
		/// <param name="v3">目标位置</param>
		/// <param name="direction">0：上方向，1：下方向，2：左方向，3：右方向</param>
		public void FireballMove(Vector3 v3, int direction, ResourcePathManager RPM)
		{
			m_RPM = RPM;
			// The effect is parented at the fireball's origin so it travels with it. Update does
			// nothing until FireballMove has been called.
			effect = Instantiate(Resources.Load(m_RPM.GetEffectPath("PropFireBall"))) as GameObject;
			effect.transform.parent = transform;
			effect.transform.localPosition = Vector3.zero;
			// Values of direction outside 0 to 3 leave the effect unrotated, the same as 1 (down).
			switch (direction)
			{
				case 0:
					// Rotate adds to the prefab's own rotation: 180 degrees for up, 270 for left,
					// 90 for right and none for down.
					effect.transform.Rotate(new Vector3(0, 0, 180));
					break;
				case 1:
					effect.transform.Rotate(new Vector3(0, 0, 0));
					break;
				case 2:
					effect.transform.Rotate(new Vector3(0, 0, 270));
					break;
				case 3:
					effect.transform.Rotate(new Vector3(0, 0, 90));
					break;
			}
			m_Target = v3;
			m_StartMove = true;
		}
		private void Update()
		{
			if (m_StartMove)
			{
				transform.position = Vector3.MoveTowards(transform.position, m_Target, Time.deltaTime * m_Speed);
				// MoveTowards never overshoots, so arrival is exact; the fireball is then removed
				// whether or not it hit anything.
				if (Vector3.Distance(transform.position, m_Target) <= 0)
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
