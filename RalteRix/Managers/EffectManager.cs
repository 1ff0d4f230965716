/*
 * Shows a visual effect on the player for the current buff. OnInit subscribes OnBuffChangeCallBack
 * to BuffManager's change event, and OnDestroy unsubscribes it. For each buff name it knows, the
 * handler either instantiates that buff's effect prefab, using a path from ResourcePathManager, as
 * a child of the player in a fixed slot of the five-entry effect array, or it reactivates the
 * instance already in that slot. Any other buff name hides every effect created so far. Matching a
 * name never hides the other slots, so several effects can be visible at once until an unmatched
 * name arrives.
 */
using RalteRix.Singletons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RalteRix.Managers
{
    /// <summary>
    /// Buff效果挂载 管理者
    /// </summary>
    public class EffectManager : SingletonTemplate<EffectManager>
    {
        private Transform player;
        private BuffManager m_BuffManager;
        private ResourcePathManager m_RPM;
        private HeroManager m_HeroManager;

        /// <summary>
        /// Buff 效果
        /// </summary>
        private GameObject[] effect = new GameObject[5];
        
        /// <summary>
        /// 表示Buff出现次数
        /// </summary>
        private static Dictionary<string, int> bc;

        public override void Init()
        {
            base.Init();
            OnInit();
        }
        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// The three lookups and the subscription run only once Init has been called, so no buff
        /// change is handled before this point.
        /// </summary>
        void OnInit()
        {
            m_RPM = SingletonTemplate<ResourcePathManager>.GetInstance();
            m_HeroManager = SingletonTemplate<HeroManager>.GetInstance();
            m_BuffManager = SingletonTemplate<BuffManager>.GetInstance();
            m_BuffManager.OnCurBuffChangeCallback += OnBuffChangeCallBack;
        }

        /// <summary>
        /// 当当前的Buff出现变化时，回调此函数
        /// </summary>
        void OnBuffChangeCallBack()
        {
            // C# matches strings here exactly and case-sensitively. The slots are AddSpeed 0, Rage
            // 1, Reverse 2, Shield 3 and SlowSpeed 4, and each case touches only its own slot.
            switch (m_BuffManager.CurBuff)
            {
                case "AddSpeed":
                    // Unity's == null is also true once the instance has been destroyed along with
                    // its parent player, so in that case a fresh effect is instantiated.
                    if (effect[0] == null)
                    {
                        effect[0] = Instantiate(Resources.Load(m_RPM.GetEffectPath("BuffAddSpeed"))) as GameObject;
                        // SetParent keeps the world position by default, so localPosition is reset
                        // on the next line to pin the effect to the player's origin.
                        effect[0].transform.SetParent(m_HeroManager.m_PlayerControl.transform);
                        effect[0].transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        effect[0].SetActive(true);
                    }
                    break;

                case "Rage":
                    if (effect[1] == null)
                    {
                        effect[1] = Instantiate(Resources.Load(m_RPM.GetEffectPath("BuffRage"))) as GameObject;
                        effect[1].transform.SetParent(m_HeroManager.m_PlayerControl.transform);
                        // Rage is the only effect placed off the player's origin, 0.13 units below
                        // it.
                        effect[1].transform.localPosition = new Vector3(0, -0.13f, 0);
                    }
                    else
                    {
                        effect[1].SetActive(true);
                    }
                    break;

                case "Reverse":
                    if (effect[2] == null)
                    {
                        effect[2] = Instantiate(Resources.Load(m_RPM.GetEffectPath("BuffReverse"))) as GameObject;
                        effect[2].transform.SetParent(m_HeroManager.m_PlayerControl.transform);
                        effect[2].transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        effect[2].SetActive(true);
                    }
                    break;
                case "Shield":
                    if (effect[3] == null)
                    {
                        effect[3] = Instantiate(Resources.Load(m_RPM.GetEffectPath("BuffShield"))) as GameObject;
                        effect[3].transform.SetParent(m_HeroManager.m_PlayerControl.transform);
                        effect[3].transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        effect[3].SetActive(true);
                    }
                    break;
                case "SlowSpeed":
                    if (effect[4] == null)
                    {
                        effect[4] = Instantiate(Resources.Load(m_RPM.GetEffectPath("BuffSlowSpeed"))) as GameObject;
                        effect[4].transform.SetParent(m_HeroManager.m_PlayerControl.transform);
                        effect[4].transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        effect[4].SetActive(true);
                    }
                    break;

                // A null or empty buff name also falls through to here and hides every effect.
                default:
                    CloseEffect();
                    break;
            }
        }
        /// <summary>
        /// Effects are only deactivated, not destroyed, so the next matching buff reuses the same
        /// instance; slots never filled are skipped.
        /// </summary>
        void CloseEffect()
        {
            for (int i = 0; i < effect.Length; i++)
            {
                if (effect[i] != null)
                {
                    effect[i].SetActive(false);
                }
            }
            return;
        }

        void OnDestroy()
        {
            // Keeps BuffManager's event from calling into this component after it is destroyed.
            m_BuffManager.OnCurBuffChangeCallback -= OnBuffChangeCallBack;
        }


    }
}
