/*
 * Level exit that stays inert until HeroManager raises OnHeroDiamondWinCallBack, then shows an
 * effect and enables its trigger. Start caches the manager singletons, subscribes to that event
 * and disables the CircleCollider2D. OnDestroy unsubscribes. On the first player contact, in
 * either trigger handler and guarded by the shared m_Frist flag, the portal credits pending
 * diamond pickups, stops the timer, the player and the enemies, and opens the settlement panel
 * with the win sound.
 */
using RalteRix.Interface;
using RalteRix.Managers;
using RalteRix.Singletons;
using UnityEngine;

namespace RalteRix.SceneElements
{
    /// <summary>
    ///传送门
    /// </summary>
    public class Portal :Element , IGameElement
    {
  

        /// <summary>
        /// 资源管理器
        /// </summary>
        private ResourcePathManager m_RPM;
        /// <summary>
        /// 音效管理器
        /// </summary>
        private AudioManager m_AudioManager;
        /// <summary>
        /// 关卡管理器
        /// </summary>
        private LevelManager m_LevelManager;
        /// <summary>
        /// 英雄管理器
        /// </summary>
        private HeroManager m_HeroManager;
        /// <summary>
        /// 生物管理器
        /// </summary>
        private EnemyManager m_EnemyManager;
        private UIManager m_UIManager;
        private PoolManager m_PM;
        private TimerManager m_TimerManager;

        /// <summary>
        /// Disabled in Start, so no trigger handler can fire until the diamond callback turns it
        /// on.
        /// </summary>
        private CircleCollider2D m_CircleCollider2D;
        /// <summary>
        /// Starts true and is cleared by the first player contact, so the win sequence runs at most
        /// once per portal.
        /// </summary>
        private bool m_Frist=true;

        public void SetPosition(int x, int y)
        {
            m_X = x;
            m_Y = y;        
        }
        private void Start()
        {
            m_RPM = SingletonTemplate<ResourcePathManager>.GetInstance();
            m_AudioManager = SingletonTemplate<AudioManager>.GetInstance();
            m_UIManager = SingletonTemplate<UIManager>.GetInstance();
            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_HeroManager.OnHeroDiamondWinCallBack += OnGatherDiamondEndCallBack;
            m_TimerManager = SingletonTemplate<TimerManager>.GetInstance();
            m_PM = SingletonTemplate<PoolManager>.GetInstance();
            m_EnemyManager = SingletonTemplate<EnemyManager>.GetInstance();
            m_CircleCollider2D = GetComponent<CircleCollider2D>();
            m_CircleCollider2D.enabled = false;

            isDestroyByFireball = false;
            isDestroyByExplode = false;
            isSmooth = false;

            // Clears this portal's own cell in the level map. SetPosition must therefore run
            // before Start, because m_X and m_Y are the index.
            m_LevelManager.m_Maps[m_X, m_Y] = null;

        }

        private void OnGatherDiamondEndCallBack()//收集钻石完毕回调
        {
            Debug.Log("收集钻石完毕");
            m_CircleCollider2D.enabled = true;
      
            // The effect path comes from ResourcePathManager. The instance is placed at the portal
            // and is neither parented nor kept here.
            GameObject go = Instantiate(Resources.Load(m_RPM.GetEffectPath("PortalEffect"))) as GameObject;
                go.transform.position = transform.position;
            

        }//获得钻石回调函数

        void OnTriggerEnter2D(Collider2D col)

        {
            if (col.CompareTag("Player"))
            {
                if (m_Frist)
                {
                    m_Frist = false;
                }
                else
                {
                    return;
                }
                // Disabling the player's collider stops further trigger events from it against
                // this portal.
                col.GetComponent<Collider2D>().enabled = false;
                // The AddDiamonedPool dequeue count is the number of diamonds credited. For
                // example, with 3 the hero gains 3, then every object tagged AddDiamond is
                // recycled into that pool.
                if (m_PM.GetDequeueNumber("AddDiamonedPool") > 0)
                {
                    m_HeroManager.AddHeroDiamondNum(m_PM.GetDequeueNumber("AddDiamonedPool"));
                    GameObject[] DiamondObjs = GameObject.FindGameObjectsWithTag("AddDiamond");

                    for (int i = 0; i < DiamondObjs.Length; i++)
                    {

                        m_PM.Recycle(DiamondObjs[i], "AddDiamonedPool");

                    }
                }

                m_TimerManager.StopTimer();
                m_HeroManager.StopPlayerMove(true);
                m_EnemyManager.IsStopEnemyMove(true);
                m_UIManager.OpenPanelLevelScene("WidgetSettlementUI");
                m_AudioManager.SetBgSoundVolumeHalve();
                m_AudioManager.PlaySource("Win");
            }
        }

        void OnTriggerStay2D(Collider2D col)
        {
            // Same steps as OnTriggerEnter2D. Whichever handler reaches the shared m_Frist check
            // first runs them, and the other returns.
            if (col.CompareTag("Player"))
            {
                if (m_Frist)
                {
                    m_Frist = false;
                }
                else
                {
                    return;
                }
                col.GetComponent<Collider2D>().enabled = false;
                if (m_PM.GetDequeueNumber("AddDiamonedPool") > 0)
                {
                    m_HeroManager.AddHeroDiamondNum(m_PM.GetDequeueNumber("AddDiamonedPool"));
                    GameObject[] DiamondObjs = GameObject.FindGameObjectsWithTag("AddDiamond");

                    for (int i = 0; i < DiamondObjs.Length; i++)
                    {

                        m_PM.Recycle(DiamondObjs[i], "AddDiamonedPool");

                    }
                }
                m_TimerManager.StopTimer();
                m_HeroManager.StopPlayerMove(true);
                m_EnemyManager.IsStopEnemyMove(true);
                m_UIManager.OpenPanelLevelScene("WidgetSettlementUI");
                m_AudioManager.SetBgSoundVolumeHalve();
                m_AudioManager.PlaySource("Win");

            }
        }

        void OnDestroy()
        {
            // Unsubscribing keeps the HeroManager singleton from calling back into a destroyed
            // portal.
            m_HeroManager.OnHeroDiamondWinCallBack -= OnGatherDiamondEndCallBack;
        }
    }
}
