/*
 * Mystery pickup that reacts when a collider tagged Player enters its trigger. It calls ClearBuff
 * if the BuffManager already names a buff, picks one of five buff names at random, plays that
 * buff's sound, calls UseBuff(true) and destroys itself. Unlike the single-buff pickups, its Start
 * only fetches the two manager singletons and leaves m_BuffType and the coordinates at their
 * defaults.
 */
using UnityEngine;
using RalteRix.Interface;
using RalteRix.Managers;
using RalteRix.State;
using RalteRix.Singletons;
namespace RalteRix.Buffs
{
    public class BuffPackage : BaseBuff, IGameElement
    {
        AudioManager m_AudioManager;
      
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;

        }
        void Start()
        {
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();
            m_buffManager = SingletonTemplate<BuffManager>.GetInstance();

        }
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
                // The sound plays inside ChooseRandomBuff, so here it follows ClearBuff when a
                // buff is being replaced.
                if (string.IsNullOrEmpty(m_buffManager.CurBuff))
                {
                    // CurBuff is assigned inside ChooseRandomBuff, so it already holds the chosen
                    // name when UseBuff is called on the next line.
                    ChooseRandomBuff();
                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);
                }
                else
                {
                    // ClearBuff runs before a new name is chosen, so it is called while CurBuff
                    // still holds the previous buff's name.
                    m_buffManager.ClearBuff();
                    ChooseRandomBuff();

                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);
                }
            }
        }
        /// <summary>
        /// 随机选择一个buff并播放对应音效
        /// </summary>
        void ChooseRandomBuff()
        {
            // Integer Random.Range excludes its upper bound, so this yields 0 to 4, and each of
            // the five cases is equally likely; no default branch is reached.
            switch (Random.Range(0, 5))
            {
                case 0:
                    m_buffManager.CurBuff = "AddSpeed";
                    m_AudioManager.PlaySource("AddSpeed");
                    break;
                case 1:
                    m_buffManager.CurBuff = "SlowSpeed";
                    m_AudioManager.PlaySource("SlowSpeed");
                    break;
                case 2:
                    m_buffManager.CurBuff = "Shield";
                    m_AudioManager.PlaySource("Shield");
                    break;
                case 3:
                    m_buffManager.CurBuff = "Rage";
                    m_AudioManager.PlaySource("Rage");
                    break;
                case 4:
                    m_buffManager.CurBuff = "Reverse";
                    m_AudioManager.PlaySource("Reverse");
                    break;
            }
        }
    }
}
