/*
 * Soil tile that marks itself destroyable by fireball and explosion, and spawns a pooled bubble
 * effect at its position whenever the player enters its trigger.
 */
using RalteRix.Interface;
using UnityEngine;
using RalteRix.Managers;
using RalteRix.Singletons;

namespace RalteRix.SceneElements
{
    /// <summary>
    /// 泥土
    /// </summary>
    public class Soil : Element ,IGameElement
    {


        private PoolManager m_PM;
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }
        void Start()
        {
            m_PM = SingletonTemplate<PoolManager>.GetInstance();
            isDestroyByFireball = true;
            isDestroyByExplode = true;
            isSmooth = false;

        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.CompareTag("Player"))
            {
                // A new effect is requested from BubbleEffectPool on every entry and is not
                // recycled by this class.
                GameObject go = m_PM.Request("BubbleEffectPool");
                go.transform.position = transform.position;
            }
        }

    }

}
