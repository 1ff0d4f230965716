/*
 * Pooled UI effect that returns itself to UIAddDiamondPool 0.8 s after each hand-out.
 */
using UnityEngine;
using System.Collections;
using RalteRix.Interface;
using RalteRix.Managers;
using RalteRix.Singletons;

namespace RalteRix.Pools
{
    public class UIAddDiamondEffect : MonoBehaviour, IObjectInfo
    {
        private PoolManager m_PoolManager;
        public void Init()
        {
            // The PoolManager is fetched in Init rather than Start, so it is already set when the
            // coroutine first reaches Recycle.
            m_PoolManager = SingletonTemplate<PoolManager>.GetInstance();
            StartCoroutine("RecycleGameObject");
        }

        IEnumerator RecycleGameObject()
        {
            yield return new WaitForSeconds(0.8f);
            m_PoolManager.Recycle(this.gameObject, "UIAddDiamondPool");
        }

        public void Recover()
        {
           
        }
    }
}
