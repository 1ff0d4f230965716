using System.Collections.Generic;
using RalteRix.Singletons;
using UnityEngine;

namespace RalteRix.SDKs
{
    /// <summary>
    /// 在线数据统计 Talking Data  https://www.talkingdata.com/
    /// </summary>
    public class TalkingDataManager : SingletonTemplate<TalkingDataManager>
    {
        /// <summary>
        /// 应用Key
        /// </summary>
        const string m_AppKey = "YOUR_TALKINGDATA_APP_KEY";

        /// <summary>
        /// 用户信息
        /// </summary>
        private TDGAAccount account;

        /// <summary>
        /// Channel name passed with the app key when the session starts; reports are grouped under
        /// this channel.
        /// </summary>
        private string m_ChannelName = "TapTap";

        public TalkingDataManager() { }

        public override void Init()
        {
    		base.Init();
    	}
    	
    	public override void Release()
        {
    		base.Release();
    	}

        /// <summary>
        /// Unity calls Start once, before the first frame update, so the session starts before
        /// later calls in this class report events.
        /// </summary>
        void Start()
        {
            TalkingDataGA.OnStart(m_AppKey, m_ChannelName);
        }

        /// <summary>
        /// 设置账号ID
        /// </summary>
        /// <param name="sid">账号唯一ID -> UID/User/AccountID</param>
        /// <param name="userName">用户名</param>
        public void SetUserId(string sid, string userName)
        {
            // The account object is kept so SetUserName can rename it later; SetUserId must run
            // before SetUserName or account is still null.
            account = TDGAAccount.SetAccount(sid);
            account.SetAccountName(userName);
        }

        /// <summary>
        /// 修改玩家名称
        /// </summary>
        public void SetUserName(string name)
        {
            // Throws if SetUserId has not been called yet, since account is only assigned there.
            account.SetAccountName(name);
        }

        /// <summary>
        /// 记录玩家进入关卡
        /// </summary>
        /// <param name="id">关卡 ID || 关卡名称</param>
        public void OnClickLecel(string id)
        {
            TDGAMission.OnBegin(id);
        }

        /// <summary>
        /// 玩家完成某关卡
        /// </summary>
        /// <param name="levelId">关卡ID | 关卡名称</param>
        public void OnlevelWinEnd(string levelId)
        {
            // The ID should match the one given to OnClickLecel so the win closes that same level
            // run.
            TDGAMission.OnCompleted(levelId);        //完成一个关卡
        }

        /// <summary>
        /// 玩家某关卡失败
        /// </summary>
        /// <param name="mission">关卡 ID | 关卡名称 </param>
        /// <param name="cause">失败原因的描述</param>
        public void OnLevelLose(string mission, string cause)
        {
            // The ID should match the one given to OnClickLecel; cause is free text describing the
            // loss.
            TDGAMission.OnFailed(mission, cause);
        }

        /// <summary>
        /// 记录购买道具
        /// </summary>
        /// <param name="propName">道具的名称</param>
        /// <param name="propNum">购买的数量</param>
        /// <param name="propPrice">单个道具的价格</param>
        public void OnBuyProp(string propName, int propNum, double propPrice)
        {
            // propPrice is the price of one item, not the total; buying 3 at 2.5 passes 3 and 2.5.
            TDGAItem.OnPurchase(propName, propNum, propPrice);
        }

        /// <summary>
        /// 记录使用道具
        /// </summary>
        /// <param name="propName"> 道具的名称</param>
        /// <param name="propNum">使用的数量</param>
        public void OnUseProp(string propName, int propNum)
        {
            TDGAItem.OnUse(propName, propNum);
        }

        /// <summary>
        /// 开始充值
        /// </summary>
        /// <param name="id">此次充值的ID唯一标识</param>
        /// <param name="iapid">充值的道具ID</param>
        /// <param name="dollar">充值金额</param>
        /// <param name="currencyType">充值的货币类型</param>
        /// <param name="gold">充值获得的现金数量</param>
        /// <param name="paymentType">充值的渠道</param>
        public void OnStartTopup(string id, string iapid, double dollar, string currencyType, double gold, string paymentType)
        {
            // The id is what OnTopupWin must pass later to mark this same request as successful.
            TDGAVirtualCurrency.OnChargeRequest(id, iapid, dollar, currencyType, gold, paymentType);
        }

        /// <summary>
        /// 充值成功
        /// </summary>
        /// <param name="id">此次充值的ID唯一标识 开始充值事件的充值ID</param>
        public void OnTopupWin(string id)
        {
            TDGAVirtualCurrency.OnChargeSuccess(id);
        }

        /// <summary>
        /// 程序奔溃
        /// </summary>
        /// <param name="time">时间</param>
        public void OnProgramCrash(string time)
        {
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            // Dictionary.Add throws on a duplicate key, but each call builds a new dictionary with
            // one entry, so that cannot happen here.
            keyValuePairs.Add("程序崩溃", time);

            TalkingDataGA.OnEvent("错误", keyValuePairs);
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="id">事件名</param>
        /// <param name="eventName">事件key</param>
        /// <param name="Eventinfo">具体信息</param>
        public void OnRegisterEvent(string id, string eventName, string Eventinfo)
        {
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            // A single key/value pair per event; a null eventName makes Add throw.
            keyValuePairs.Add(eventName, Eventinfo);

            TalkingDataGA.OnEvent(id, keyValuePairs);
        }
    }
}
