/*
 * Carries one level's id, star count and score. The id is set only by the two-argument
 * constructor, and SetStarIntegral overwrites stars and score together.
 */
using UnityEngine;

namespace RalteRix.Levels
{
	public class LevelInfo 
	{
		public LevelInfo(){}

		public LevelInfo(string id,int starNum)
		{
			m_levelId=id;
			m_LevelStar=starNum;
		}
			public string m_levelId
		{
			get;
			private set;
		}

		public int m_LevelStar
		{
			get;
			private set;
		}
		//关卡的积分
		public int m_levelIntegral
		{
			get;
			private set;
		}

		public void SetStarIntegral(int starNum,int integral)
		{
			m_LevelStar = starNum;
			m_levelIntegral = integral;
		}
	}
}
