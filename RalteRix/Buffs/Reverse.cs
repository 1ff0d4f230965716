/*
 * Reverse pickup that reacts when a collider tagged Player enters its trigger. It plays the
 * Reverse sound and calls ClearBuff if the BuffManager already names a buff. It then sets CurBuff
 * to Reverse, calls UseBuff(true) and destroys itself. Start sets m_BuffType and fetches both
 * manager singletons.
 */
using UnityEngine;
using RalteRix.Managers;
using RalteRix.Singletons;
namespace RalteRix.Buffs
{
    public class Reverse : BaseBuff, Interface.IGameElement
    {
        AudioManager m_AudioManager;
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }

        void Start()
        {
            m_X = 0;
            m_Y = 0;
            m_BuffType = State.EBuffType.Reverse;
            m_buffManager = SingletonTemplate<BuffManager>.GetInstance();
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();

        }
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
                // The sound plays before the CurBuff check, so it is heard whether or not an
                // earlier buff gets cleared.
                m_AudioManager.PlaySource("Reverse");
                if (string.IsNullOrEmpty(m_buffManager.CurBuff))
                {
                    m_buffManager.CurBuff = "Reverse";
                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);

                }
                else
                {
                    m_buffManager.ClearBuff();
                    m_buffManager.CurBuff = "Reverse";
                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);

                }
            }
        }
    }
}
