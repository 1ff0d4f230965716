/*
 * Holds the player's User object, the ranking list with the player's own rank, and the list of
 * levels with their stars. Level numbers are 1-based: level N is stored at index N-1, so levels
 * must be added through SetLevelInfoData in level order. On the last known level, SetMaxLevel must
 * append the next level before SetNextLevel moves to it, or the list index is out of range.
 * ClearData and ClearRankingData reset level and ranking data separately, and Init must run first
 * because it creates both lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalteRix.Ranks;
using RalteRix.UserInfo;
using RalteRix.Singletons;
using RalteRix.Levels;

namespace RalteRix.Managers
{
    public class UserManager : SingletonTemplate<UserManager>
    {
        public User m_User;
        /// <summary>
        /// Set only by SetUserRankData and reset to null by both clear methods.
        /// </summary>
        public Rank m_UserRank { get; private set; }
        public IList<Rank> m_Ranks;

        public IList<LevelInfo> m_LevelInfos;
        public int m_CurLevel { get; private set; }
        public LevelInfo m_CurLevelInfo;
        
        public void SetOnClickLevl(int level)
        {
            m_CurLevel = level;
            // Example: level 3 reads m_LevelInfos[2]; level 0 or a level above the list count
            // throws.
            m_CurLevelInfo = m_LevelInfos[m_CurLevel - 1];
        }

        public void SetNextLevel()
        {
            m_CurLevel++;
            m_CurLevelInfo = m_LevelInfos[m_CurLevel - 1];
        }

        public override void Init()
        {
            base.Init();
            OnInit();
        }
        public override void Release()
        {
            base.Release();
        }

        private void OnInit()
        {
            m_User = User.GetInstance();
            m_Ranks = new List<Rank>();
            m_LevelInfos = new List<LevelInfo>();
        }

        /// <summary>
        /// set user info data
        /// </summary>
        public void SetUserInfo(string sid,string name,int gold,int star)
        {
            // These wrappers pass straight through to the shared User instance fetched in Init.
            m_User.SetUserInfo(sid,name, gold, star);
        }

        public void SetUserInfo(int gold, string name, int star)
        {
            m_User.SetUserInfo(gold, name, star);
        }

        public void SetUserGold(int gold)
        {
            m_User.SetUserGoldNum(gold);
        }

        public void SetUserStar(int star)
        {
            m_User.SetUserStarNum(star);
        }

        public void SetUserName(string name)
        {
            m_User.SetUserName(name);
        }

        /// <summary>
        /// get the count of level information
        /// </summary>
        public int GetMaxLevelInfoNum()
        {
            return this.m_LevelInfos.Count;
        }

        /// <summary>
        ///  set level data
        /// </summary>
        public void SetLevelInfoData(string levelid,int star)
        {
            LevelInfo info = new LevelInfo(levelid, star);
            this.m_LevelInfos.Add(info);
        }

        /// <summary>
        ///  通过id  获取levelinfo
        /// </summary>
        public LevelInfo GetLevelInfoById(int id)
        {
            // Unlike SetOnClickLevl, id here is a 0-based list index: id 2 returns level 3.
            return m_LevelInfos[id];
        }

        /// <summary>
        ///  update star and integral
        ///  update the player's star data
        /// </summary>
        public void UpdateLevelInfoByLevelId(int star, int integral)
        {
            // The user star call receives the change, not the total: with 1 star stored and 3
            // earned it gets 2, and 0 when a replay earns the same stars. The difference uses
            // m_LevelStar before SetStarIntegral is called with the new values.
            m_User.SetUserStarNum(star - m_CurLevelInfo.m_LevelStar);
            m_CurLevelInfo.SetStarIntegral(star, integral);
        }

        /// <summary>
        /// if win ,this will run
        /// </summary>
        public void SetMaxLevel()
        {
            // Example: with 5 levels and level 5 current, level "6" is appended with 0 stars; on
            // any earlier level nothing changes.
            if (m_CurLevel == m_LevelInfos.Count)
            {
                SetLevelInfoData((m_CurLevel + 1).ToString(), 0);
            }
        }

        /// <summary>
        /// clear the rankings data
        /// </summary>
        public void ClearRankingData()
        {
            for(int i = 0 ; i < m_Ranks.Count; i++)
            {
                m_Ranks[i] = null;
            }

            m_Ranks.Clear();
            m_UserRank = null;
        }

        /// <summary>
        /// set ranklist info
        /// </summary>
        public void SetRanksData(string id,string name, string level, string points)
        {
            Rank rank = new Rank(id,name,level,points);
            this.m_Ranks.Add(rank);
        }

        public void SetUserRankData(string id, string name, string level, string points)
        {
            if("0" == id)
            {
                // An id of "0" is stored as "9999"; any other id is kept as given.
                this.m_UserRank = new Rank("9999", name, level, points);
            }
            else
            {
                this.m_UserRank = new Rank(id, name, level, points);
            }
            
        }

        /// <summary>
        /// get the count of ranklist
        /// </summary>
        public int GetRankingCount()
        {
            return m_Ranks.Count;
        }

        /// <summary>
        /// get ranklist info by id(i)
        /// </summary>
        public Rank GetRankInfo(int i)
        {
            return m_Ranks[i];
        }
            

        /// <summary>
        ///  after unload level,must to clear the data,avoid to do wrong
        /// </summary>
        public void ClearData()
        {
            // Only the levels and the user's rank are cleared; m_Ranks and m_CurLevelInfo keep
            // their contents.
            for(int i = 0; i < this.m_LevelInfos.Count;i++)
            {
                m_LevelInfos[i] = null;
            }
            this.m_LevelInfos.Clear();
            this.m_UserRank = null;
        }

        private void OnDestroy()
        {
           
        } 
    }
}
