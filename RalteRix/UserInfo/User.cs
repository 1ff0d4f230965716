/*
 * Single shared holder of the player's id, nickname, gold and medal count. The four-argument
 * SetUserInfo sets every field including the id, while the three-argument form leaves the id
 * unchanged; neither raises events. SetUserGoldNum replaces the gold and SetUserStarNum adds to
 * the count, and each then passes the new total to its event's subscribers.
 */
using UnityEngine;

namespace RalteRix.UserInfo
{
	//用户信息
	public class User
	{
		private User()
		{
			Debug.Log("初始化用户信息");
		}

		//用户ID
		public string m_Sid
		{
			get;
			private set;
		}

		//用户昵称
		public string m_Name
		{
			get;
			private set;
		}

		//金币数量
		public int m_GoldNum
		{
			get;
			private set;
		}

		//骨头奖牌
		public int m_StarNum
		{
			get;
			private set;
		}

		//事件
		public event System.Action<int> OnStarNumChangeCallBack;
		public event System.Action<int> OnGoldNumChangeCallBack;
		private static User s_Instance;
		private static readonly object syncObject = new object();

		/// <summary>
		/// The outer check skips the lock once the instance exists, and the inner check stops two
		/// threads from both constructing it.
		/// </summary>
		public static User GetInstance()
		{
			if (s_Instance == null)
			{
				lock (syncObject)
				{
					if (s_Instance == null)
					{
						s_Instance = new User();
					}
				}
			}
			return s_Instance;
		}

		public void SetUserInfo(string sid, string name, int goldNum, int starNum)
		{
			m_Sid = sid;
			m_Name = name;
			m_GoldNum = goldNum;
			m_StarNum = starNum;
		}
		public void SetUserInfo(int goldNum, string name, int starNum)
		{
			m_Name = name;
			m_GoldNum = goldNum;
			m_StarNum = starNum;
		}

		public void SetUserGoldNum(int Gold)
		{
			m_GoldNum = Gold;
			if (OnGoldNumChangeCallBack != null)
			{
				OnGoldNumChangeCallBack(m_GoldNum);
			}
		}
		public void SetUserStarNum(int Star)
		{
			// Adds rather than sets: 5 stars plus an argument of 2 gives 7, and a negative
			// argument subtracts.
			m_StarNum += Star;
			if (OnStarNumChangeCallBack != null)
			{
				OnStarNumChangeCallBack(m_StarNum);
			}
		}

		public void SetUserName(string Newname)
		{
			m_Name = Newname;
		}
	}
}
