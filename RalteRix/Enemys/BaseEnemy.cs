/*
 * Shared grid cell, enemy kind, manager link and movement switch that the bat scripts set and
 * read.
 */
using RalteRix.State;
using RalteRix.Managers;
using UnityEngine;

namespace RalteRix.Enemys
{
    public class BaseEnemy : MonoBehaviour
    {
        public int m_X;
        public int m_Y;
        public EEnemyType m_EEnemyType;
        public EnemyManager m_EnemyManger;
        public bool m_IsMove;
    }
}
