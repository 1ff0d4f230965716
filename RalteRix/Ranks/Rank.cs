/*
 * One ranking entry holding user id, nickname, highest level and points, all as strings and set
 * only through the four-argument constructor.
 */
using UnityEngine;

namespace RalteRix.Ranks
{
	public class Rank 
	{
		public Rank(){}

		public Rank(string id,string name,string level,string points)
		{
			UserId = id;
			UserName = name;
			MaxLevel = level;
			Points = points;
		}
		//用户ID	
		public string UserId
		{
			get; 
			private set;
		}

		//用户昵称
		public string UserName
		{
			get;
			private set;
		}

		//最高关卡级别
		public string MaxLevel
		{
			get;
			private set;
		}

		//积分
		public string Points
		{
			get;
			private set;
		}
	}
}
