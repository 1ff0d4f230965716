/*
 * A hard grid block that only stores its cell and flags: both destroy flags are off, and it is
 * smooth, so a diamond resting on it may roll sideways.
 */
using UnityEngine;
using RalteRix.Interface;
using RalteRix.Core;
using LTDebug;
using UnityEngine.UI;
using LitJson;

namespace RalteRix.SceneElements
{
	/// <summary>
	/// 大理石 -- 坚硬
	/// </summary>
	public class Marble : Element, IGameElement
	{
		public void SetPosition(int x, int y)
		{
			m_X = x;
			m_Y = y;
		}

		private void Start()
		{
			isDestroyByFireball = false;
			isDestroyByExplode = false;
			isSmooth = true;
		}
	}
}
