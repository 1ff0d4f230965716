/*
 * Counts a level's time limit down each frame and kills the hero when it runs out. OnInit loads
 * the starting seconds from the current level and subscribes to LevelManager's map-created event,
 * which starts the countdown. Update then lowers m_Timer, publishes its whole-second value through
 * OnTimerChangeCallBack, raises OnCountDownCallBack at 11 seconds and ends the run at 0. StopTimer
 * and AgainStartTimer pause and resume through the whole-second value in m_TimerNum.
 */
using RalteRix.Players;
using RalteRix.Singletons;
using System.Collections;
using UnityEngine;
namespace RalteRix.Managers
{
    public class TimerManager : SingletonTemplate<TimerManager>
    {
        public event System.Action<float> OnTimerChangeCallBack;
        public event System.Action OnCountDownCallBack;

        private bool m_StartTimer = false;
        private float m_Timer = 0;
        /// <summary>
        /// Whole seconds left, truncated from m_Timer; listeners see this value, and resuming
        /// restores from it.
        /// </summary>
        private int m_TimerNum = 0;

        private LevelManager m_LevelManager;
        private HeroManager m_Heromanager;
        private AudioManager m_AudioManager;

        /// <summary>
        /// One-shot guard so the countdown event is raised only once.
        /// </summary>
        private bool m_IsPlayCountDown = true;

        public override void Init()
        {
            base.Init();
            OnInit();
        }
        private void OnInit()
        {
            m_AudioManager = AudioManager.GetInstance();
            m_LevelManager = LevelManager.GetInstance();
            m_LevelManager.OnCreateMapEndCallBack += OnCreateWinCallBack;
            // float.Parse throws if the level's time text is not a number, and LevelManager must
            // already hold the current level when Init runs.
            m_Timer = float.Parse(m_LevelManager.m_CurLevel.m_GameTime);
            m_Heromanager = HeroManager.GetInstance();
        }
        public override void Release()
        {
            base.Release();
        }
        private void OnCreateWinCallBack()
        {
            Debug.LogWarning("地图成功开始计时");
            m_StartTimer = true;
        }

        public void AgainStartTimer()
        {
            // Resumes from whole seconds: pausing at 42.7 stores 42, so the fraction is dropped.
            m_Timer = m_TimerNum;
            m_StartTimer = true;
        }
        public void StopTimer()
        {
            m_TimerNum = (int)m_Timer;
            m_StartTimer = false;
        }
        public int GetCurTimer()
        {
            return m_TimerNum;
        }
        private void Update()
        {
            if (m_StartTimer)
            {
                m_Timer -= Time.deltaTime;
                m_TimerNum = (int)m_Timer;
                if (OnTimerChangeCallBack != null)
                {
                    OnTimerChangeCallBack(m_TimerNum);
                }

                // Fires on the first frame at 11 whole seconds. The flag clears only when a
                // listener exists, so with no subscriber the check repeats on later frames.
                if (m_IsPlayCountDown && m_TimerNum == 11)//小于11秒时播放倒计时音效
                {
                    if (OnCountDownCallBack != null)
                    {
                        OnCountDownCallBack();
                        m_IsPlayCountDown = false;
                    }
                }
                // Truncation makes this true once less than one second remains (m_Timer 0.98 gives
                // 0). The timer then stops and the values are zeroed so the death runs only once.
                if (m_TimerNum == 0)
                {
                 m_StartTimer = false;
                 m_Timer = 0;
                 m_TimerNum = 0;
                 // The death cause is set before HeroDie is called.
                 m_Heromanager.m_HeroDiaType = State.EHeroDiaType.Timer;
                 m_AudioManager.PlaySource("PlayerDia");

                 m_Heromanager.HeroDie();
                }
            }
        }
        private IEnumerator PlayLose()
        {
            yield return new WaitForSeconds(0.2f);
            StartCoroutine("Play");
        }
        /// <summary>
        /// 用金币购买的加一定时间
        /// </summary>
        public void SetTimerNumByBuyGold(int timerNum)
        {
            Debug.Log(m_Timer + "加时间" + timerNum);
            // Only m_TimerNum grows here. m_Timer picks up the bonus when AgainStartTimer copies
            // m_TimerNum back, while a running Update recomputes m_TimerNum from m_Timer each
            // frame.
            m_TimerNum += timerNum;

            Debug.Log(m_Timer + "加时间" + timerNum);
        }

        private void OnDestroy()
        {
            // Removes the subscription so LevelManager no longer calls into this destroyed
            // instance.
            m_LevelManager.OnCreateMapEndCallBack -= OnCreateWinCallBack;
        }
    }
}
