/*
 * Same timed self-recycling as the bomb effect: each Init starts a 0.2 s wait, after which the
 * object goes back to BubbleEffectPool.
 */
using UnityEngine;
using RalteRix.Interface;
using RalteRix.Singletons;
using RalteRix.Managers;

namespace RalteRix.Pools
{
    public class RecycleBubble : MonoBehaviour, IObjectInfo
    {
        private PoolManager m_PM;
        private void Start()
        {
            m_PM = SingletonTemplate<PoolManager>.GetInstance();

        }

        private System.Collections.IEnumerator RecycleGameObject()
        {
            yield return new WaitForSeconds(0.2f);
            m_PM.Recycle(this.gameObject, "BubbleEffectPool");
        }

        public void Init()
        {
            // Started by name, so the string must match RecycleGameObject exactly.
            StartCoroutine("RecycleGameObject");
        }

        public void Recover()
        {

        }
    }
}
