/*
 * Fields shared by the buff pickups: coordinates, a BuffManager reference and a buff type.
 */
using UnityEngine;
using RalteRix.Managers;
using RalteRix.State;
namespace RalteRix.Buffs
{
    public class BaseBuff : MonoBehaviour
    {
        public int m_X = 0;
        public int m_Y = 0;
        public BuffManager m_buffManager;
        public EBuffType m_BuffType;
    }
}
