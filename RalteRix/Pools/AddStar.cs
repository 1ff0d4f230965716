/*
 * Pooled effect that flies at 5 units per second toward a Transform given through SetUp. SetUp
 * must be called before the first Update, because the target is dereferenced every frame. On
 * arrival it creates a star effect from Resources and returns itself to AddStarPool.
 */
using UnityEngine;
using RalteRix.Interface;
using UnityEngine.UI;
using RalteRix.Managers;
using RalteRix.Singletons;

namespace RalteRix.Pools
{
    public class AddStar : MonoBehaviour, IObjectInfo
    {
        private Image m_Star;
        private string m_StarName;
        private Transform m_TargetPos;
        private float m_Speed = 5f;
        private UIResourceManager m_UIRM;
        private PoolManager m_PM;
        public void Init()
        {
           
        }

        public void Recover()
        {
            
        }

        public void SetUp(Transform tf)
        {
            m_TargetPos = tf;
        }
        // Use this for initialization
        void Start()
        {
            m_PM = SingletonTemplate<PoolManager>.GetInstance();
    }

        // Update is called once per frame
        void Update()
        {

            transform.position = Vector3.MoveTowards(transform.position, m_TargetPos.position, Time.deltaTime * m_Speed);
            // MoveTowards stops exactly on the target, so the zero-distance test fires on the
            // arrival frame.
            if (Vector3.Distance(transform.position, m_TargetPos.position) <= 0)
            {
                // The star effect is a fresh Instantiate each time, not a pooled object.
                GameObject star = Instantiate(Resources.Load("Effects/StarEffect") as GameObject);
                star.transform.position = this.transform.position;
                m_PM.Recycle(this.gameObject, "AddStarPool");
            }
        }
    }
}
