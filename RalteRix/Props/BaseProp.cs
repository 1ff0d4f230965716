/*
 * Shared fields for prop pickups: grid cell, PropManager reference and prop type, which each
 * subclass fills in during its Start.
 */
using UnityEngine;
using RalteRix.Managers;
using RalteRix.State;
using RalteRix.Interface;

namespace RalteRix.Props
{
    public class BaseProp : MonoBehaviour
    {
        public int m_X, m_Y;
        public PropManager m_PropManager;
        public EPropType m_EPropType;
    }
}
