/*
 * Pooled effect that flies at m_Speed (8 by default, editable in the inspector) toward
 * FunctionKey.m_Pos, re-reading the target every frame.
 */
using UnityEngine;
using RalteRix.UI;
using RalteRix.Interface;

namespace RalteRix.Pools
{
    public class PropEffects : MonoBehaviour,IObjectInfo
    {
        [SerializeField]
        private Vector3 m_TargerPos;
        private FunctionKey m_Function;
        [SerializeField]
        private float m_Speed = 8;
        public void Init()
        {
           
        }

        public void Recover()
        {
            
        }

        // Use this for initialization
        void Start()
        {
            
            // FunctionKey is found once in Start, which runs once per instance rather than once
            // per pool hand-out.
            m_Function = FindObjectOfType<FunctionKey>();
            m_TargerPos = m_Function.m_Pos;
        }

        // Update is called once per frame
        void Update()
        {
            m_TargerPos = m_Function.m_Pos;
            transform.position = Vector3.MoveTowards(transform.position, m_TargerPos, Time.deltaTime * m_Speed);
        }
    }
}
