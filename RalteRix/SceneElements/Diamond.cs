/*
 * Simulates a diamond that falls and rolls on the level grid, where LevelManager.m_Maps holds the
 * object in each cell and v3 holds the matching world positions. While detection is on,
 * DetectionDiamondMove checks the cell below every frame. It then claims a free cell, drops into a
 * magic stone or an enemy, crushes the player, or rests; MoveLeft and MoveRight decide whether it
 * may roll off what is below. Update glides to the chosen cell and, on arrival, clears the old
 * cell and turns detection back on. Trigger contact does the actual killing.
 */
using UnityEngine;
using RalteRix.Enemys;
using RalteRix.Managers;
using RalteRix.Interface;
using RalteRix.State;
using RalteRix.Core;
using LTDebug;
using UnityEngine.UI;
using LitJson;

namespace RalteRix.SceneElements
{
	/// <summary>
	/// 钻石 -- 易碎
	/// </summary>
	public class Diamond : Element, IGameElement
	{
		private AudioManager m_AudioManager;
		private HeroManager m_HeroManager;
		private LevelManager m_LevelManager;

		[SerializeField]
		private float m_LeftRightSpeed;
		[SerializeField]
		public float m_Speed;
		[SerializeField]
		private Vector3 m_TargetPos;
		/// <summary>
		/// 开始检测方向
		/// </summary>
		public bool m_StartDetection;
		/// <summary>
		/// 是否可以移动
		/// </summary>
		public bool m_IsMove;
		/// <summary>
		/// 是否降落
		/// </summary>
		public bool m_IsMoveDown;
		/// <summary>
		/// 是否左移动
		/// </summary>
		public bool m_IsMoveLeft;
		/// <summary>
		/// 是否右移动
		/// </summary>
		public bool m_IsMoveRight;
		[SerializeField]
		private Vector3 m_ScreenPos;
		[SerializeField]
		private Vector3 m_ViewPos;
		/// <summary>
		/// Set by a fall, or by a MagicStone that spawns this diamond above another one. While it
		/// is set, a MagicStone below is entered rather than rested on. Rolling or resting clears
		/// it.
		/// </summary>
		public bool m_MagicStone;

		/// <summary>
		/// Sets only the grid coordinates; MagicStone calls this on newly spawned diamonds before
		/// their Start, which leaves m_X and m_Y untouched.
		/// </summary>
		public void SetPosition(int x, int y)
		{
			m_X = x;
			m_Y = y;
		}
		private void Start()
		{
			isDestroyByFireball = false;
			isDestroyByExplode = false;
			// Smooth, so another diamond landing on this one may roll off to either side.
			isSmooth = true;
			isDropState = false;
			m_AudioManager = AudioManager.GetInstance();
			m_HeroManager = HeroManager.GetInstance();
			m_LevelManager = LevelManager.GetInstance();
			m_TargetPos = transform.position;
			m_StartDetection = true;
		}
		private void OnTriggerEnter2D(Collider2D col)
		{
			switch (col.tag)
			{
				// Enemies die on any contact, not only while the diamond is falling; the bat's own
				// reaction runs before both objects are destroyed.
				case "Enemy":
					m_AudioManager.PlaySource("EnemyDia");
					col.GetComponent<VampireBat>().CreateDiamond();
					Destroy(gameObject);
					Destroy(col.gameObject);
					break;
				case "Enemy2":
					m_AudioManager.PlaySource("EnemyDia");
					col.GetComponent<DiamondBat>().BlastEffect();
					Destroy(gameObject);
					Destroy(col.gameObject);
					break;
				case "Player":
					// Only a falling diamond kills the hero, and never while the shield is open.
					if (m_IsMoveDown && !m_HeroManager.GetIsOpenShield())
					{
						m_AudioManager.PlaySource("PlayerDia");
						m_HeroManager.HeroDie();
						Destroy(gameObject);
					}
					break;
			}
		}
		/// <summary>
		/// 钻石检测方向
		/// </summary>
		private void DetectionDiamondMove()
		{
			// 检测下面。
			if (m_LevelManager.m_Maps[m_X + 1, m_Y] == null)
			{
				// Free cell below: the diamond claims it in m_Maps at once, before it starts
				// falling, so other elements see it as occupied; Update frees the old cell on
				// arrival. Neighbour cells are indexed without range checks, so every cell around
				// the diamond must exist in m_Maps.
				m_X++;
				m_TargetPos = m_LevelManager.v3[m_X, m_Y];
				m_LevelManager.m_Maps[m_X, m_Y] = gameObject;
				m_IsMoveDown = true;
				m_IsMove = true;
				m_StartDetection = false;
				m_MagicStone = true;
			}
			else
			{
				if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("MagicStone"))
				{
					// Only a diamond that arrived by falling enters the magic stone's cell. It
					// does not claim that cell, so the MagicStone stays registered, and the
					// MagicStone's trigger then consumes the diamond. A resting diamond stays on
					// top.
					if (m_MagicStone)
					{
						m_X++;
						m_TargetPos = m_LevelManager.v3[m_X, m_Y];
						m_IsMoveDown = true;
						m_IsMove = true;
						m_StartDetection = false;
					}
					else
					{
						SetState();
					}
				}
				else if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<BaseEnemy>() != null)
				{
					// Drops onto an enemy without claiming its cell; the trigger contact then
					// destroys both the enemy and the diamond.
					m_X++;
					m_TargetPos = m_LevelManager.v3[m_X, m_Y];
					m_IsMoveDown = true;
					m_IsMove = true;
					m_StartDetection = false;
				}
				else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Player"))
				{
					if (m_HeroManager.GetIsOpenShield())
					{
						SetState();
					}
					else
					{
						// m_IsMove is still set from an earlier fall or roll, so only a diamond
						// that was already moving falls onto the player. A diamond that was
						// resting stays on top.
						if (m_IsMove)
						{
							m_X++;
							m_TargetPos = m_LevelManager.v3[m_X, m_Y];
							m_LevelManager.m_Maps[m_X, m_Y] = gameObject;
							m_IsMoveDown = true;
							m_StartDetection = false;
							m_MagicStone = true;
						}
						else
						{
							SetState();
						}
					}
				}
				else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Buff") || m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Prop"))
				{
					SetState();
				}
				else if (m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>() != null && !m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Element>().isSmooth)
				{
					// Non-smooth elements are surfaces to rest on; smooth ones go on to the roll
					// checks below.
					SetState();
				}
				else if (MoveLeft())// 检测左面或右面
				{
					// Left is tried before right, so a diamond that is free on both sides rolls
					// left.
					m_Y--;
					m_TargetPos = m_LevelManager.v3[m_X, m_Y];
					m_LevelManager.m_Maps[m_X, m_Y] = gameObject;
					m_IsMoveLeft = true;
					m_StartDetection = false;
					m_IsMove = true;
					m_MagicStone = false;
				}
				else if (MoveRight())
				{
					m_Y++;
					m_TargetPos = m_LevelManager.v3[m_X, m_Y];
					m_LevelManager.m_Maps[m_X, m_Y] = gameObject;
					m_IsMoveRight = true;
					m_StartDetection = false;
					m_IsMove = true;
					m_MagicStone = false;
				}
				else
				{
					SetState();
				}
			}
		}

		/// <summary>
		/// Marks the diamond as resting but leaves m_StartDetection on, so the surroundings are
		/// checked again every frame and the diamond falls as soon as the cell below empties.
		/// </summary>
		private void SetState()
		{
			m_MagicStone = false;
			m_IsMove = false;
		}

		private void Update()
		{
			if (m_StartDetection)
			{
				DetectionDiamondMove();
			}
			if (m_IsMoveDown)
			{
				transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_Speed);

				if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
				{
					transform.position = m_TargetPos;
					// The old cell is cleared only if it still holds this diamond, so an object
					// that has moved into it since is not erased from the map.
					if (m_LevelManager.m_Maps[m_X - 1, m_Y] != null && m_LevelManager.m_Maps[m_X - 1, m_Y] == gameObject)
					{
						m_LevelManager.m_Maps[m_X - 1, m_Y] = null;
					}
					m_IsMoveDown = false;
					m_StartDetection = true;
				}
			}
			if (m_IsMoveLeft)
			{
				// Rolls use m_LeftRightSpeed and falls use m_Speed.
				transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_LeftRightSpeed);
				if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
				{
					transform.position = m_TargetPos;
					if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null && m_LevelManager.m_Maps[m_X, m_Y + 1] == gameObject)
					{
						m_LevelManager.m_Maps[m_X, m_Y + 1] = null;
					}
					m_IsMoveLeft = false;
					m_StartDetection = true;
				}
			}
			if (m_IsMoveRight)
			{
				transform.position = Vector3.MoveTowards(transform.position, m_TargetPos, Time.deltaTime * m_LeftRightSpeed);
				if (Vector3.Distance(transform.position, m_TargetPos) <= 0)
				{
					transform.position = m_TargetPos;
					if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null && m_LevelManager.m_Maps[m_X, m_Y - 1] == gameObject)
					{
						m_LevelManager.m_Maps[m_X, m_Y - 1] = null;
					}
					m_IsMoveRight = false;
					m_StartDetection = true;
				}
			}
		}

		/// <summary>
		/// 向左是否可动 
		/// </summary>
		private bool MoveLeft()
		{
			// m_X + 1, m_Y 下面的石头或宝石正在移动，不可以往左动
			if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Stone") && m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Stone>().m_IsMove)
			{
				// Called only when the cell below is occupied. The diamond may not roll off a
				// Stone or Diamond that is still moving.
				return false;
			}
			else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Diamond") && m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Diamond>().m_IsMove)
			{
				return false;
			}
			// m_X - 1, m_Y 的上面的宝石或者石头，可以移动的情况下不能往左移动
			if (m_LevelManager.m_Maps[m_X - 1, m_Y] != null)
			{
				// A moving Stone or Diamond directly above, or up-left, also blocks the roll.
				if (m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("Stone") && m_LevelManager.m_Maps[m_X - 1, m_Y].GetComponent<Stone>().m_IsMove)
				{
					return false;
				}
				if (m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("Diamond") && m_LevelManager.m_Maps[m_X - 1, m_Y].GetComponent<Diamond>().m_IsMove)
				{
					return false;
				}
			}
			// m_X - 1, m_Y - 1  左上面宝石石头可动，无法移动。
			if (m_LevelManager.m_Maps[m_X - 1, m_Y - 1] != null)
			{
				if (m_LevelManager.m_Maps[m_X - 1, m_Y - 1].CompareTag("Stone") && m_LevelManager.m_Maps[m_X - 1, m_Y - 1].GetComponent<Stone>().m_IsMove)
				{
					return false;
				}
				if (m_LevelManager.m_Maps[m_X - 1, m_Y - 1].CompareTag("Diamond") && m_LevelManager.m_Maps[m_X - 1, m_Y - 1].GetComponent<Diamond>().m_IsMove)
				{
					return false;
				}
			}
			// 左边有值的情况下，是卡住状态，无法移动
			if (m_LevelManager.m_Maps[m_X, m_Y - 1] != null)
			{
				// Both the left cell and the cell below-left must be empty, so the diamond falls
				// on the next check after rolling. Example: a diamond at [3,4] resting on marble
				// at [4,4], with [3,3] and [4,3] empty, rolls to [3,3] and then falls to [4,3].
				return false;
			}
			// 左下面有值，无法移动
			if (m_LevelManager.m_Maps[m_X + 1, m_Y - 1] != null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 向右是否可动 
		/// </summary>
		private bool MoveRight()
		{
			// Mirror of MoveLeft, checking the up-right, right and down-right cells instead.
			if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Stone") && m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Stone>().m_IsMove)
			{
				return false;
			}
			else if (m_LevelManager.m_Maps[m_X + 1, m_Y].CompareTag("Diamond") && m_LevelManager.m_Maps[m_X + 1, m_Y].GetComponent<Diamond>().m_IsMove)
			{
				return false;
			}
			if (m_LevelManager.m_Maps[m_X - 1, m_Y] != null)
			{
				if (m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("Stone") && m_LevelManager.m_Maps[m_X - 1, m_Y].GetComponent<Stone>().m_IsMove)
				{
					return false;
				}
				if (m_LevelManager.m_Maps[m_X - 1, m_Y].CompareTag("Diamond") && m_LevelManager.m_Maps[m_X - 1, m_Y].GetComponent<Diamond>().m_IsMove)
				{
					return false;
				}
			}
			if (m_LevelManager.m_Maps[m_X - 1, m_Y + 1] != null)
			{
				if (m_LevelManager.m_Maps[m_X - 1, m_Y + 1].CompareTag("Stone") && m_LevelManager.m_Maps[m_X - 1, m_Y + 1].GetComponent<Stone>().m_IsMove)
				{
					return false;
				}
				if (m_LevelManager.m_Maps[m_X - 1, m_Y + 1].CompareTag("Diamond") && m_LevelManager.m_Maps[m_X - 1, m_Y + 1].GetComponent<Diamond>().m_IsMove)
				{
					return false;
				}
			}
			if (m_LevelManager.m_Maps[m_X, m_Y + 1] != null)
			{
				return false;
			}
			if (m_LevelManager.m_Maps[m_X + 1, m_Y + 1] != null)
			{
				return false;
			}
			return true;
		}
	}
}
