/*
 * Drives a collectible bullet that patrols the level grid one cell at a time and turns back when
 * blocked. While detection is on, Update has MoveBullet try a step in the current EBulletMoveType.
 * An allowed step takes the next cell's world position from LevelManager.v3 as the target and
 * switches to gliding. A refused step reverses the direction for the next frame. Touching the
 * player hands the bullet type to PropManager.CurProp, and touching an enemy destroys both the
 * enemy and the bullet.
 */
using UnityEngine;
using RalteRix.Core;
using LTDebug;
using UnityEngine.UI;
using LitJson;
using RalteRix.Managers;
using RalteRix.Enemys;

namespace RalteRix.Props
{
	/// <summary>
	/// 子弹道具
	/// </summary>
	public class PropBullet : BaseProp
	{
		/// <summary>
		/// 子弹移动的方向
		/// </summary>
		public EBulletMoveType m_EBulletMoveType;

		private AudioManager m_AudioManager;
		/// <summary>
		/// World units per second passed to Vector3.MoveTowards. At 60 fps a frame moves about 5 ×
		/// 0.0167 ≈ 0.083 units, so a 1-unit step takes about 12 frames.
		/// </summary>
		private float m_Speed = 5;
		/// <summary>
		/// 开始方向检测
		/// </summary>
		public bool m_StartDetection;
		/// <summary>
		/// 开始移动
		/// </summary>
		private bool m_StartMove;
		private Vector3 m_Target;

		private void Start()
		{
			m_AudioManager = AudioManager.GetInstance();
			m_PropManager = PropManager.GetInstance();
			m_EPropType = State.EPropType.Bullet;
			m_Target = transform.position;
			// Detection starts on, but with EBulletMoveType.Empty MoveBullet does nothing, so such
			// a bullet stays where it was placed.
			m_StartDetection = true;
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			// The bullet sound plays on every trigger contact, including tags that are not handled
			// below.
			m_AudioManager.PlaySource("Bullet");
			switch (col.tag)
			{
				case "Player":
					// Pickup: the player's current prop becomes the Bullet type and the pickup
					// object is removed.
					m_PropManager.CurProp = m_EPropType;
					Destroy(gameObject);
					break;
				case "Enemy":
					m_AudioManager.PlaySource("EnemyDia");
					col.GetComponent<VampireBat>().CreateDiamond();
					Destroy(col.gameObject);
					Destroy(gameObject);
					break;
				case "Enemy2":
					m_AudioManager.PlaySource("EnemyDia");
					col.GetComponent<DiamondBat>().BlastEffect();
					Destroy(col.gameObject);
					Destroy(gameObject);
					break;
			}
		}

		/// <summary>
		/// 右方向
		/// </summary>
		private void RightMove()
		{
			if (m_PropManager.IsRightMove(m_X, m_Y))
			{
				// The grid index moves to the destination cell when the glide starts, not when it
				// ends.
				m_Target = m_PropManager.m_LevelManager.v3[m_X, m_Y + 1];
				m_Y++;
				m_StartMove = true;
				m_StartDetection = false;
			}
			else
			{
				// Blocked, so the bullet reverses instead of waiting; if both sides are blocked,
				// it flips direction every frame without moving.
				m_EBulletMoveType = EBulletMoveType.Left;
			}
		}
		/// <summary>
		/// 左方向
		/// </summary>
		private void LeftMove()
		{
			if (m_PropManager.IsLeftMove(m_X, m_Y))
			{
				m_Target = m_PropManager.m_LevelManager.v3[m_X, m_Y - 1];
				m_Y--;
				m_StartMove = true;
				m_StartDetection = false;
			}
			else
			{
				m_EBulletMoveType = EBulletMoveType.Right;
			}
		}
		/// <summary>
		/// 下方向
		/// </summary>
		private void DownMove()
		{
			if (m_PropManager.IsDownMove(m_X, m_Y))
			{
				m_Target = m_PropManager.m_LevelManager.v3[m_X + 1, m_Y];
				m_X++;
				m_StartMove = true;
				m_StartDetection = false;
			}
			else
			{
				m_EBulletMoveType = EBulletMoveType.Up;
			}
		}
		/// <summary>
		/// 上方向
		/// </summary>
		private void UpMove()
		{
			if (m_PropManager.IsUpMove(m_X, m_Y))
			{
				m_Target = m_PropManager.m_LevelManager.v3[m_X - 1, m_Y];
				m_X--;
				m_StartMove = true;
				m_StartDetection = false;
			}
			else
			{
				m_EBulletMoveType = EBulletMoveType.Down;
			}
		}
		/// <summary>
		/// 子弹移动
		/// </summary>
		private void MoveBullet()
		{
			switch (m_EBulletMoveType)
			{
				case EBulletMoveType.Empty:
					break;
				case EBulletMoveType.Up:
					UpMove();
					break;
				case EBulletMoveType.Down:
					DownMove();
					break;
				case EBulletMoveType.Left:
					LeftMove();
					break;
				case EBulletMoveType.Right:
					RightMove();
					break;
			}
		}

		private void Update()
		{
			if (m_StartDetection)
			{
				MoveBullet();
			}
			if (m_StartMove)
			{
				transform.position = Vector3.MoveTowards(transform.position, m_Target, Time.deltaTime * m_Speed);
				// MoveTowards lands exactly on the target, so the distance reaches 0 on arrival;
				// only then does detection resume for the next step.
				if (Vector3.Distance(transform.position, m_Target) <= 0)
				{
					transform.position = m_Target;
					m_StartDetection = true;
					m_StartMove = false;
				}
			}
		}
	}
}
