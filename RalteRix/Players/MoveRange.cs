/*
 * Serializable holder for minimum and maximum X and Y values, with no logic of its own.
 */
using System;
using UnityEngine;

namespace RalteRix.Players
{
    /// <summary>
    /// 移动范围类
    /// </summary>
    [Serializable]
    public class MoveRange
    {
        public float rangeXmin;
        public float rangeXmax;
        public float rangeYmin;
        public float rangeYmax;
    }
}
