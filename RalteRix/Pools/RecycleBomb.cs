/*
 * Pooled bomb effect that returns itself to BombEffectPool 0.2 s after each hand-out, because
 * Pool.Request calls Init and Init starts the timer.
 */
using UnityEngine;
using System.Collections;
using RalteRix.Interface;
using RalteRix.Singletons;
using RalteRix.Managers;

namespace RalteRix.Pools
{
    public class RecycleBomb : MonoBehaviour, IObjectInfo
    {
        private PoolManager m_PM;
        // Use this for initialization
        void Start()
        {
            m_PM = SingletonTemplate<PoolManager>.GetInstance();

        }

        private IEnumerator RecycleGameObject()
        {
            yield return new WaitForSeconds(0.2f);
            m_PM.Recycle(this.gameObject, "BombEffectPool");
        }

        public void Init()
        {
            // The coroutine is started by name, so this string must match the method name
            // RecycleGameObject.
            StartCoroutine("RecycleGameObject");
        }

        public void Recover()
        {
            
        }
    }
}
