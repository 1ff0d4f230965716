/*
 * Pickup that reacts when a collider tagged Player enters its trigger. It plays the AddSpeed sound
 * and calls ClearBuff if the BuffManager already names a buff. It then sets CurBuff to AddSpeed,
 * calls UseBuff(true) and destroys itself. Start must run first, because it fetches both manager
 * singletons that the trigger handler uses.
 */
using UnityEngine;
using RalteRix.Managers;
using RalteRix.Singletons;
namespace RalteRix.Buffs
{
    public class AddSpeed : BaseBuff, Interface.IGameElement
    {
        AudioManager m_AudioManager;
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }

        void Start()
        {
            // Start zeroes the coordinates, so values passed to SetPosition are kept only if that
            // call comes after Start.
            m_X = 0;
            m_Y = 0;
            m_BuffType = State.EBuffType.AddSpeed;
            m_buffManager = SingletonTemplate<RalteRix.Managers.BuffManager>.GetInstance();
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();

        }
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
                m_AudioManager.PlaySource("AddSpeed");
                if (string.IsNullOrEmpty(m_buffManager.CurBuff))
                {
                    m_buffManager.CurBuff = "AddSpeed";
                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);

                }
                else
                {
                    m_buffManager.ClearBuff();
                    m_buffManager.CurBuff = "AddSpeed";
                    m_buffManager.UseBuff(true);
                    Destroy(this.gameObject);

                }
            }
        }
    }
}
