/*
 * Spider web tile that holds the player for one second and plays its Show or Close animation
 * depending on whether the player is nearby. Entering the trigger plays a sound, stops the player
 * and sets m_StartTimer. Update then counts m_PauseTime down and releases the player. Separately,
 * every m_Interval seconds Update calls FindPlayer, which scans the 3×3 block of m_Maps around
 * (m_X, m_Y).
 */
using UnityEngine;
using RalteRix.Interface;
using RalteRix.Managers;
using RalteRix.Singletons;

namespace RalteRix.SceneElements
{

    /// <summary>
    ///蜘蛛网
    /// </summary>
    public class SpiderWeb : Element , IGameElement
    {

   /// <summary>
        /// 开启协程
        /// </summary>
        public bool m_StartTimer;

        private HeroManager m_HeroManager;
        /// <summary>
        /// 关卡管理器
        /// </summary>
        private LevelManager m_LevelManager;
        /// <summary>
        /// 音效管理器
        /// </summary>
        private AudioManager m_AudioManager;

        /// <summary>
        /// 动画
        /// </summary>
        [SerializeField]
        private Animator m_Animator;

        /// <summary>
        /// 是否开启计时
        /// </summary>
        [SerializeField]
        private bool m_IsTiming;
        /// <summary>
        /// 计时器
        /// </summary>
        [SerializeField]
        private float m_Timer;
        /// <summary>
        /// 间隔时间
        /// </summary>
        public float m_Interval;
        /// <summary>
        /// 停留时间
        /// </summary>
        private float m_PauseTime = 1;
        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;
        }

        void Start()
        {

            isDestroyByFireball = false;
            isDestroyByExplode = false;
            isSmooth = false;
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();
            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();
            // The Animator is taken from the first child, so the web's prefab needs at least one
            // child.
            m_Animator = transform.GetChild(0).GetComponent<Animator>();

            // Clears the web's own map cell. This relies on SetPosition having run before Start.
            m_LevelManager.m_Maps[m_X, m_Y] = null;
            m_IsTiming = true;
            // The first scan comes one full interval after Start. For example, with m_Interval 0.5
            // it runs about 0.5 s in.
            m_Timer = m_Interval;
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
                m_AudioManager.PlaySource("SpiderWeb");
                m_HeroManager.StopPlayerMove(true);
                // Entering again while the player is held only sets the flag again, so the
                // remaining m_PauseTime is not restarted.
                m_StartTimer = true;

            }
        }
        void OnTriggerExit2D(Collider2D col)
        {
            if (col.tag == "Player")
            {
              
            }
        }


        // Update is called once per frame
        void Update()
        {
            if (m_StartTimer)
            {
                m_PauseTime -= Time.deltaTime;
                if (m_PauseTime <= 0)
                {
                    // Releases the player once the countdown passes zero. For example, at 60 fps
                    // this happens after about 60 frames.
                    m_HeroManager.StopPlayerMove(false);
                    m_StartTimer = false;
                    m_PauseTime = 1;
                }
            }

            if (m_IsTiming)
            {
                m_Timer -= Time.deltaTime;
                if (m_Timer <= 0)
                {
                    // Resetting to the full interval, not adding to it, drops any time that
                    // overshot zero.
                    m_Timer = m_Interval;
                    FindPlayer();
                }
            }
        }
        /// <summary>
        /// 检查玩家是否进入
        /// </summary>
        private void FindPlayer()
        {
            if (SeekPlayer())
            {
                m_Animator.SetTrigger("Show");
            }
            else
            {
                m_Animator.SetTrigger("Close");
            }
        }

        /// <summary>
        /// 寻找玩家
        /// </summary>
        private bool SeekPlayer()
        {
            // i and j each run over three values, giving nine cells centred on (m_X, m_Y),
            // including the web's own cleared cell.
            for (int i = m_X - 1; i <= m_X + 1; i++)
            {
                for (int j = m_Y - 1; j <= m_Y + 1; j++)
                {
                    // A null cell is skipped before its tag is compared.
                    if (m_LevelManager.m_Maps[i, j] != null)
                    {
                        if (m_LevelManager.m_Maps[i, j].tag == "Player")
                        {
                            return true;
                        }

                    }
                }
            }
            return false;
        }

    }

}
