///1.掌管关卡游戏中玩家角色控制类。当玩家吃到钻石则钻石数加一，且播放钻石动画、粒子效果，如已满足通关条件则播放过关动画
///2.当掌控下的角色死亡后，则播放玩家死亡动画，且瞬间爆炸

using RalteRix.Players;
using RalteRix.Singletons;
using RalteRix.State;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalteRix.Managers
{
    /// <summary>
    /// Handles the player during a level: it gates and redirects movement input, keeps the diamond
    /// count and the win check, holds the shield, rage and reverse flags, and runs the death
    /// sequence.
    /// </summary>
    public class HeroManager : SingletonTemplate<HeroManager>
    {
        //UI管理类
        private UIManager m_UIManager;
        //关卡管理者
        private LevelManager m_LevelManager;
        //用户管理者
        private UserManager m_UserManager;
        //玩家角色控制类
        public PlayerControl m_PlayerControl;
        //计时器管理者
        public TimerManager m_TimerManager;
        //声音管理者
        private AudioManager m_AudioMnaager;

        /// <summary>
        /// 关卡胜利需要吃的钻石数
        /// </summary>
        private int m_WinDiamond;

        /// <summary>
        /// 是否开启防护屏障
        /// </summary>
        private bool m_OpenShield;
        /// <summary>
        /// 是否开启狂暴
        /// </summary>
        private bool m_OpenRage;
        /// <summary>
        /// 1.控制反向
        /// </summary>
        private bool m_Reverse;
        /// <summary>
        /// 玩家吃钻石是，是吃宝石还是钻石
        /// </summary>
        public EHeroDiaType m_HeroDiaType = EHeroDiaType.Dia;
        /// <summary>
        /// 判断角色是否能移动
        /// </summary>
        private bool m_IsStopMove = true;

        /// <summary>
        /// 当玩家钻石数发生了变化，调用的回调
        /// </summary>
        public event Action<int> OnHeroDiamondChangeCallBack;

        public event Action OnHeroDiamondWinCallBack;

        /// <summary>
        /// Reset to 0 in OnInit and changed only by the two AddHeroDiamondNum overloads.
        /// </summary>
        public int m_CurDiamondNum { get; private set; }

        public override void Init()
        {
            base.Init();
            OnInit();
        }

        public override void Release()
        {
            base.Release();
        }

        void OnInit()
        {
            m_UIManager = SingletonTemplate<UIManager>.GetInstance();
            m_AudioMnaager = SingletonTemplate<AudioManager>.GetInstance();
            m_LevelManager = SingletonTemplate<LevelManager>.GetInstance();
            m_LevelManager.OnCreateMapEndCallBack += OnCreateWinCallBack;
            // Reads LevelManager.m_CurLevel, so LevelManager must be initialized first. int.Parse
            // throws a FormatException if m_WinFunction is not an integer string.
            m_WinDiamond = int.Parse(m_LevelManager.m_CurLevel.m_WinFunction);
            m_CurDiamondNum = 0;
        }

        /// <summary>
        /// OnCreateMapEndCallBack的回调函数，创建完成以后，玩家能进行移动操作
        /// </summary>
        void OnCreateWinCallBack()
        {
            // m_IsStopMove starts as true, so movement input is ignored until
            // LevelManager.StartGame raises the map-end event.
            m_IsStopMove = false;
        }
        void Start()
        {
        }

        /// <summary>
        /// 得到玩家钻石数量
        /// </summary>
        /// <returns></returns>
        public int GetHeroDiamondNum()
        {
            return m_CurDiamondNum;
        }
        /// <summary>
        /// 得到怪物钻石数量
        /// </summary>
        /// <returns></returns>
        public int GetOtherDiamondNum()
        {
            // The count beyond the target. Example: target 10 and 13 collected gives 3; with only
            // 7 collected it gives -3.
            return m_CurDiamondNum - m_WinDiamond;
        }
        /// <summary>
        /// 设置玩家钻石数
        /// </summary>
        public void AddHeroDiamondNum()
        {
            m_CurDiamondNum++;
            if (OnHeroDiamondChangeCallBack != null)
            {//玩家吃到钻石发生了改变
                OnHeroDiamondChangeCallBack(m_CurDiamondNum);
            }
            // The test is for equality, so with a target of 10 the win event fires on the step
            // from 9 to 10 and not again on 11.
            if (m_CurDiamondNum == m_WinDiamond)
            {//如果吃的钻石数等于通关所需要的数量
                if (OnHeroDiamondWinCallBack != null)
                {
                    OnHeroDiamondWinCallBack();
                }
            }
        }

        /// <summary>
        /// Adds num to the count without raising either event and without the win check.
        /// </summary>
        public void AddHeroDiamondNum(int num)
        {
            m_CurDiamondNum += num;
        }
        /// <summary>
        /// 玩家是否开启了保护屏蔽
        /// </summary>
        /// <returns></returns>
        public bool GetIsOpenShield()
        {
            return m_OpenShield;
        }
        /// <summary>
        /// 玩家是否开启了虎威
        /// </summary>
        /// <returns></returns>
        public bool GetIsOpenRage()
        {
            return m_OpenRage;
        }

        public bool GetIsOpenReverse()
        {
            return m_Reverse;
        }
        /// <summary>
        /// 设置玩家移动速度--加速
        /// </summary>
        public void SetPlayerSpeed(float multiple, bool addSpeed)
        {
            // Adding and subtracting the same amount cancel out, for example +2 and then -2.
            // m_PlayerControl must be set.
            if (addSpeed)
            {
                m_PlayerControl.m_Speed += multiple;
            }
            else
            {
                m_PlayerControl.m_Speed -= multiple;
            }
        }
        /// <summary>
        /// 设置玩家控制方向
        /// </summary>
        /// <param name="isReverse"></param>
        public void SetControlDirection(bool isReverse)
        {
            m_Reverse = isReverse;
        }
        /// <summary>
        /// 设置是否开启防护屏障
        /// </summary>
        /// <param name="isOpen"></param>
        public void SetOpenShield(bool isOpen)
        {
            // EnemyManager reads this flag to keep enemies out of the player's cell and to spare
            // the player from blasts.
            m_OpenShield = isOpen;
        }
        /// <summary>
        /// 设置是否开启狂暴
        /// </summary>
        /// <param name="isOpen"></param>
        public void SetOpenRage(bool isOpen)
        {
            m_OpenRage = isOpen;
        }
        /// <summary>
        /// 控制角色能否移动
        /// </summary>
        /// <param name="isStop"></param>
        public void StopPlayerMove(bool isStop)
        {
            m_IsStopMove = isStop;
        }
        /// <summary>
        /// 角色向上移动
        /// </summary>
        public void PlayerMoveUp()
        {
            // Each move method has two guards: one for a missing or destroyed player, since
            // Unity's == null covers destroyed objects, and one for m_IsStopMove. While m_Reverse
            // is set, the direction is then swapped for its opposite: up becomes down and left
            // becomes right.
            if (m_PlayerControl == null)
            {
                return;
            }
            if (m_IsStopMove)
            {
                return;
            }
            //如果控制是反向的
            if (m_Reverse)
            {
                m_PlayerControl.PlayerMoveDown();
            }
            else
            {
                m_PlayerControl.PlayerMoveUp();
            }
        }
        /// <summary>
        /// 角色向下移动
        /// </summary>
        public void PlayerMoveDown()
        {
            //如果当前的玩家是被删除的
            if (m_PlayerControl == null)
            {
                return;
            }

            if (m_IsStopMove)
            {
                return;
            }
            //如果控制是反向的
            if (m_Reverse)
            {
                m_PlayerControl.PlayerMoveUp();
            }
            else
            {
                m_PlayerControl.PlayerMoveDown();
            }
        }
        /// <summary>
        /// 角色向左移动
        /// </summary>
        public void PlayerMoveLeft()
        {
            if (m_PlayerControl == null)
            {
                return;
            }

            if (m_IsStopMove)
            {
                return;
            }
            //如果控制是反向的
            if (m_Reverse)
            {
                m_PlayerControl.PlayerMoveRight();
            }
            else
            {
                m_PlayerControl.PlayerMoveLeft();
            }
        }
        /// <summary>
        /// 角色向右移动
        /// </summary>
        public void PlayerMoveRight()
        {
            if (m_PlayerControl == null)
            {
                return;
            }

            if (m_IsStopMove)
            {
                return;
            }
            //如果控制是反向的
            if (m_Reverse)
            {
                m_PlayerControl.PlayerMoveLeft();
            }
            else
            {
                m_PlayerControl.PlayerMoveRight();
            }
        }
        /// <summary>
        /// 当游戏角色死亡
        /// </summary>
        public void HeroDie()
        {
            // Requires m_PlayerControl to be set. The death effect is placed at the player's
            // position, which is read before the player is destroyed.
            GameObject o = Instantiate(Resources.Load("Effects/UserDie")) as GameObject;
            o.transform.position = m_PlayerControl.transform.position;
            m_AudioMnaager.SetBgSoundVolumeHalve();
            Destroy(m_PlayerControl.gameObject);
            m_AudioMnaager.PlaySource("Lose");
            // The coroutine runs on this manager rather than on the destroyed player, so the lose
            // panel still opens.
            StartCoroutine("OpenLoseUI");
        }

        /// <summary>
        /// 延迟打开关卡失败界面
        /// </summary>
        /// <returns></returns>
        IEnumerator OpenLoseUI()
        {
            // Waits 1.5 seconds so the death effect and sound play before the lose panel appears.
            yield return new WaitForSeconds(1.5F);
            m_UIManager.OpenPanelLevelScene("WidgetLoseUI");
        }

        void OnDestroy()
        {
            // Detaches from LevelManager's event when this manager is destroyed.
            m_LevelManager.OnCreateMapEndCallBack -= OnCreateWinCallBack;
        }
    }
}
