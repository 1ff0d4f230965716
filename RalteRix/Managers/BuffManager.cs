/*
 * Holds the player's single active buff by name and applies or reverses it through HeroManager,
 * with a 10-second timer. Setting CurBuff notifies subscribers. UseBuff(true) starts the timer and
 * applies the effect for the current name. Update counts the timer down and at zero reverses the
 * effect and clears CurBuff, which ClearBuff also does at once. Because UseBuff reads CurBuff, the
 * name must be set before applying and cleared only after reversing.
 */
using RalteRix.Singletons;
using UnityEngine;

namespace RalteRix.Managers
{
    public class BuffManager : SingletonTemplate<BuffManager>
    {
        public HeroManager m_HeroManager;
        [SerializeField]
        string m_CurBuff;
        public bool m_IsTime;
        /// <summary>
        /// Seconds left on the buff; reset to 10 on every UseBuff call.
        /// </summary>
        public float m_Time = 10f;

        public delegate void OnCurBuffChange();
        public event OnCurBuffChange OnCurBuffChangeCallback;
        public string CurBuff
        {
            get
            {
                return m_CurBuff;
            }

            set
            {
                m_CurBuff = value;
                if (OnCurBuffChangeCallback != null)
                {
                    OnCurBuffChangeCallback();
                }
            }
        }
        public override void Init()
        {
            base.Init();
            OnInit();
        }

        public override void Release()
        {
            base.Release();
        }
        private void OnInit()
        {
            m_HeroManager = HeroManager.GetInstance();
        }
        /// <summary>
        /// With false the timer is reset and stopped, so Update leaves it alone.
        /// </summary>
        public void StartTime(bool isUse)
        {
            m_Time = 10f;
            m_IsTime = isUse;
        }
        /// <summary>
        /// At a steady 60 frames per second about 600 frames pass before the buff ends;
        /// UseBuff(false) turns m_IsTime off, so the expiry runs once.
        /// </summary>
        void Update()
        {
            if (m_IsTime)
            {
                m_Time -= Time.deltaTime;
                if (m_Time <= 0)
                {
                    // Reverse before clearing: with CurBuff null the switch would match nothing
                    // and the effect would stay on.
                    UseBuff(false);
                    CurBuff = null;
                }
            }
        }
        void UseAddSpeed(bool isUse)
        {
            if (isUse)
            {
                m_HeroManager.SetPlayerSpeed(2f, true);
            }
            else
            {
                m_HeroManager.SetPlayerSpeed(2f, false);
            }

        }
        void UseShield(bool isUse)
        {
            if (isUse)
            {
                m_HeroManager.SetOpenShield(isUse);
            }
            else
            {
                m_HeroManager.SetOpenShield(isUse);
            }

        }
        void UseRage(bool isUse)
        {
            if (isUse)
            {
                m_HeroManager.SetOpenRage(isUse);
            }
            else
            {
                m_HeroManager.SetOpenRage(isUse);
            }
        }
        void UseReverse(bool isUse)
        {
            m_HeroManager.SetControlDirection(isUse);
        }
        /// <summary>
        /// Mirrors UseAddSpeed with the flags swapped: SetPlayerSpeed(2f, false) on start and (2f,
        /// true) on end.
        /// </summary>
        void UseSlowSpeed(bool isUse)
        {
            if (isUse)
            {
                m_HeroManager.SetPlayerSpeed(2f, false);
            }
            else
            {
                m_HeroManager.SetPlayerSpeed(2f, true);
            }
        }
        public void ClearBuff()
        {
            UseBuff(false);
            CurBuff = null;
        }
        /// <summary>
        /// An unknown or null name only starts or stops the timer.
        /// </summary>
        public void UseBuff(bool isUse)
        {
            StartTime(isUse);
            switch (CurBuff)
            {
                case "AddSpeed":
                    UseAddSpeed(isUse);
                    break;
                case "Rage":
                    UseRage(isUse);
                    break;
                case "Reverse":
                    UseReverse(isUse);
                    break;
                case "Shield":
                    UseShield(isUse);
                    break;
                case "SlowSpeed":
                    UseSlowSpeed(isUse);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Drops all subscribers when the manager is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (OnCurBuffChangeCallback != null)
            {
                OnCurBuffChangeCallback = null;
            }
        }

    }
}
