/*
 * Shield pickup that reacts when a collider tagged Player enters its trigger. It plays the Shield
 * sound and calls ClearBuff if the BuffManager already names a buff. It then sets CurBuff to
 * Shield, calls UseBuff(true) and destroys itself. Start sets m_BuffType and fetches both manager
 * singletons.
 */
using UnityEngine;
using RalteRix.Managers;
using RalteRix.Singletons;
namespace RalteRix.Buffs
{
    public class Shield : BaseBuff, Interface.IGameElement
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
            m_BuffType = State.EBuffType.Shield;
            m_buffManager = SingletonTemplate<RalteRix.Managers.BuffManager>.GetInstance();
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();

        }
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
                m_AudioManager.PlaySource("Shield");
                if (string.IsNullOrEmpty(m_buffManager.CurBuff))
                {
                    m_buffManager.CurBuff = "Shield";
                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);

                }
                else
                {
                    m_buffManager.ClearBuff();
                    // The name is set before UseBuff is called and the pickup is destroyed last,
                    // matching the empty-buff branch above.
                    m_buffManager.CurBuff = "Shield";
                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);

                }
            }
        }
    }
}
