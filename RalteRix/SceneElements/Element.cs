using UnityEngine;


namespace  RalteRix.SceneElements
{
    /// <summary>
    /// 场景元素
    /// </summary>
    public abstract class Element :MonoBehaviour
    {
        /// <summary>
        /// X坐标
        /// </summary>
        public int m_X;

        /// <summary>
        /// Y坐标
        /// </summary>
        public int m_Y;

        /// <summary>
        /// 能否被火球摧毁
        /// </summary>
        public bool isDestroyByFireball;

        /// <summary>
        /// 能否被炸药摧毁
        /// </summary>
        public bool isDestroyByExplode;

        /// <summary>
        /// 是否平滑
        /// </summary>
        public bool isSmooth;

        /// <summary>
        /// 掉落状态
        /// </summary>
        public bool isDropState;

       
    }
}
