/*
 * Persists player settings and progress in PlayerPrefs: a rename flag, the user name, the music
 * and sound-effect volumes, and the furthest tutorial card reached. Each getter checks HasKey
 * first and returns a fallback when nothing is stored: null for strings, 1 for volumes and -1 for
 * the tutorial card. Tutorial cards are saved by name through SaveGuideCardName, which maps the
 * name to its index in m_GuideCardNames and stores that index only when it exceeds the one already
 * stored.
 */
using RalteRix.Singletons;
using UnityEngine;

/// <summary>
/// 数据保存类
/// </summary>
namespace RalteRix.Managers
{
    public class SaveManager : SingletonTemplate<SaveManager>
    {
        /// <summary>
        /// The order defines progress: a card's id is its index here, so inserting or reordering
        /// names changes the meaning of ids already saved.
        /// </summary>
        string[] m_GuideCardNames = { "1_1", "2_1", "2_2", "2_3", "4_1", "4_2", "5_1", "6_1", "8_1",
         "10_1","10_2","11_1","11_2","12_1","14_1","16_1","18_1","19_1","19_2" };

        public override void Init()
        {
            base.Init();
        }
        public override void Release()
        {
            base.Release();
        }

        //2.改名卡

        //存储改名卡
        public void SaveChangeName()
        {
            // Every call stores the same value; whether the key exists is what GetChangeName
            // reports.
            PlayerPrefs.SetString("ChangeName", "Yes");
        }
        //得到改名卡
        public string GetChangeName()
        {
            // Returns the stored text, or null when SaveChangeName has never run.
            if (PlayerPrefs.HasKey("ChangeName"))
            {
                //如果存储了改名卡
                return PlayerPrefs.GetString("ChangeName");
            }
            return null;  //null:有改名权限
        }

        //玩家名字
        //存储
        public void SaveUserName(string name)
        {
            // A null or empty name is logged and not stored, so any earlier name survives.
            if (string.IsNullOrEmpty(name))
            {
                Debug.LogError("用户名为空");
                return;
            }
            PlayerPrefs.SetString("UserName", name);
        }
        //得到
        public string GetUserName()
        {
            if (PlayerPrefs.HasKey("UserName"))
            {
                //如果存储了玩家名字
                return PlayerPrefs.GetString("UserName");
            }
            return null;
        }

        /// <summary>
        /// 保存当前声音大小
        /// </summary>
        public void SaveVolume(float volume)
        {
            PlayerPrefs.SetFloat("CurVolume", volume);
        }
        /// <summary>
        /// 获取当前声音大小
        /// </summary>
        public float GetVolume()
        {
            if (PlayerPrefs.HasKey("CurVolume"))
            {
                //如果存储了当前声音大小
                return PlayerPrefs.GetFloat("CurVolume");
            }
            // Full volume is the default when nothing was saved.
            return 1;
        }
        /// <summary>
        /// 保存当前音效大小
        /// </summary>
        public void SaveSoundEffect(float volume)
        {
            PlayerPrefs.SetFloat("CurSoundEffect", volume);
        }
        /// <summary>
        /// 获取当前音效大小
        /// </summary>
        /// <returns></returns>
        public float GetSoundEffect()
        {
            if (PlayerPrefs.HasKey("CurSoundEffect"))
            {
                //如果存储了当前音效大小
                return PlayerPrefs.GetFloat("CurSoundEffect");
            }
            return 1F;
        }


        //存储当前教程随从牌Int数字
        void SaveGuideCardId(int index)
        {

            //如果存储了教程随从牌最大下表示最大
            if (PlayerPrefs.HasKey("GuideCardId"))
            {
                // Keeps the maximum: with 3 stored, saving 1 is ignored and saving 5 replaces it.
                if (index > PlayerPrefs.GetInt("GuideCardId"))
                {
                    PlayerPrefs.SetInt("GuideCardId", index);
                }
                //如果不是那么自己就是最大的
            }
            else //如果没有存储则直接保存
            {
                PlayerPrefs.SetInt("GuideCardId", index);
            }
        }
        public int GetGuideCardId()
        {
            //如果存储了教程随从牌最大下表
            if (PlayerPrefs.HasKey("GuideCardId"))
            {
                return PlayerPrefs.GetInt("GuideCardId");
            }
            // -1 means no card has been saved yet and sits below the lowest index, 0.
            return -1;
        }
        ///  存储当前教程随从派表示
        ///  1_1   首如果你有回合开始时有随从，然后使用法术，而且法术释放后你的场上不出现随从，你的英雄将显示为施法状态。
        ///  2_1   首关最后一个随从消灭时，显示此标识
        ///  2_2   首关木桩模式结束时，显示此标识
        ///  2_3   探索模式
        ///  4_1   首关结束，生成初始随从没显示此标识
        ///  4_2   随从入场特效时显示
        ///  5_1   选择英雄出生点界面显示（时间6秒）
        ///  6_1   友方随从进入战场后低于50%时显示
        ///  8_1   据此标识变为探索时：探索标识变为可探索，此时第一次使用探索，第二次显示任务提醒
        ///  10_1   出现地图的怪兽显示
        ///  10_2   怪兽回合开始时
        ///  11_1   第一次生成出生点显示
        ///  11_2   第二次生成出生点显示
        ///  12_1   探索生成任务点
        ///  14_1   怪物生成完成开始怪物出生特效前显示
        ///  16_1   结束回合按钮变灰时显示Ui
        ///  18_1   任务点图标显示时
        ///  19_1   怪物血量低于50%时显示
        ///  19_2   点击随从开始可攻击标记时
        public void SaveGuideCardName(string guidecard)
        {
            // Linear search by exact, case-sensitive match. A name not in the list is ignored, and
            // a null argument throws at Equals.
            for (int i = 0; i < m_GuideCardNames.Length; i++)
            {
                if (guidecard.Equals(m_GuideCardNames[i]))
                {
                    SaveGuideCardId(i);
                    return;
                }
            }
        }
    }
}
