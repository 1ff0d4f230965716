/*
 * Holds one level's data as a single shared instance. Init loads a space-separated text asset from
 * Resources under "Maps/" plus the id. It takes the last four tokens as star time, star count,
 * game time and win condition, and fills a 30 by 20 table row by row from the leading tokens.
 */
using UnityEngine;

namespace RalteRix.Levels
{
	public class Level 
	{
		private Level()
		{
			m_Table = new string[30, 20];
			Debug.Log("初始化本关信息");
		}

		private string m_Map;

		public string m_WinFunction
		{
			get;
			private set;
		}

		public string m_GameTime
		{
			get;
			private set;
		}

		public string m_StarConditionNum
		{
			get;
			private set;
		}

		public string m_StarConditionTime
		{
			get;
			private set;
		}

		public string[,] m_Table
		{
			get;
			private set;
		}
		private static Level s_Instance;
		private static readonly object syncObject = new object();

		public static Level GetInstance()
		{
			if (s_Instance == null)
			{
				lock (syncObject)
				{
					if (s_Instance == null)
					{
						s_Instance = new Level();
					}
				}
			}
			return s_Instance;
		}


		public void Init(int id)
		{
			// If no asset exists at this path, the cast yields null and reading .text throws.
			m_Map = ((TextAsset)Resources.Load("Maps/" + id)).text;
			string[] str = m_Map.Split(' ');
			m_StarConditionTime = str[str.Length - 1];
			m_StarConditionNum = str[str.Length - 2];
			m_GameTime = str[str.Length - 3];
			m_WinFunction = str[str.Length - 4];
			Debug.Log(id + "获取钻石时间" + m_StarConditionTime + "获取钻石数" + m_StarConditionNum + "本关时间" + m_GameTime + "本关胜利条件" + m_WinFunction);

			// The table reads tokens 0 to 599 in row order, so cell [1,0] takes token 20.
			int index = 0;
			for (int i = 0; i < m_Table.GetLength(0); i++)
				for (int j = 0; j < m_Table.GetLength(1); j++)
				{
					m_Table[i, j] = str[index++];
				}
		}
	}
}
