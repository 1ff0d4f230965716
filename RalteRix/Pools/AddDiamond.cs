/*
 * Pooled effect that flies toward the diamond counter's position on LevelCommonDataPanael at 8
 * units per second, re-reading that position every frame so that a moving target is followed.
 */
using RalteRix.Interface;
using RalteRix.Managers;
using RalteRix.UI;
using UnityEngine;

namespace RalteRix.Pools
{
    public class AddDiamond : MonoBehaviour, IObjectInfo
    {
        private LevelCommonDataPanael m_DataPanel;
        private Vector3 m_TargerPos;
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
           
            // Start runs once per instance rather than on each Request, so this lookup is kept
            // across pool cycles.
            m_DataPanel = FindObjectOfType<LevelCommonDataPanael>();
             
            m_TargerPos = m_DataPanel.GetDiamondEffectGoPos();
        }

        // Update is called once per frame
        void Update()
        {
            m_TargerPos = m_DataPanel.GetDiamondEffectGoPos();
            transform.position = Vector3.MoveTowards(transform.position, m_TargerPos, Time.deltaTime * m_Speed);


        }
    }
}
