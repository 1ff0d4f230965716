/*
 * Bomb pickup. Start sets its type and fetches PropManager; when a collider tagged Player enters
 * its trigger, it makes Bomb the PropManager's current prop. SetPosition only records grid
 * coordinates, and contacts with other tags are ignored.
 */
using UnityEngine;
using RalteRix.Singletons;
using RalteRix.Managers;
using RalteRix.State;
using RalteRix.Interface;

namespace RalteRix.Props
{
    public class Bomb : BaseProp, IGameElement
    {
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }
        // Use this for initialization
        void Start()
        {
            m_EPropType = EPropType.Bomb;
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
