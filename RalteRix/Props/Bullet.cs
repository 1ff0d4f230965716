/*
 * Bullet pickup. Start records the Bullet type and the PropManager; a trigger contact from a
 * Player-tagged collider sets CurProp to Bullet, and other tags are ignored. SetPosition only
 * stores grid coordinates.
 */
using UnityEngine;
using RalteRix.Singletons;
using RalteRix.Managers;
using RalteRix.State;
using RalteRix.Interface;

namespace RalteRix.Props
{
    public class Bullet : BaseProp, IGameElement
    {
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }
        // Use this for initialization
        void Start()
        {
            m_EPropType = EPropType.Bullet;
            m_PropManager = SingletonTemplate<PropManager>.GetInstance();
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
                m_PropManager.CurProp = m_EPropType;
            }
        }
    }
}
