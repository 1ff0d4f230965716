using RalteRix.Managers;
using System;
using UnityEngine;
using YiJie;

namespace RalteRix.SDKs
{
    /// <summary>
    /// Joins the YiJie channel SDK to the game: its sign-in hands the account to WWWManager, and a pack's
    /// payment asks the server for an order, then lets the SDK take it. Kept across scenes.
    /// </summary>
    public class YiJieSdkManager : MonoBehaviour
    {
        /// <summary>
        /// True when the sign-in worked and the login request goes on; false lets the Play button be used again.
        /// </summary>
        public event Action<bool> OnYijieLoginWinCallBack;

        private WWWManager m_WWWManager;
        private TalkingDataManager m_TalkingData;
        private string m_PayId;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            m_WWWManager = WWWManager.GetInstance();
            m_TalkingData = TalkingDataManager.GetInstance();
            m_WWWManager.OnGetOrderIdCallBack += OnGetOrderIdCallBack;
            YiJieSdk.Init(AudioManager.GetInstance().OpenBgMusic);
        }

        public bool IsItLoginedState()
        {
            return YiJieSdk.IsLogined;
        }

        public void RequestLoginData()
        {
            m_WWWManager.RequestLoginedCallBack();
        }

        public void LoginButtonCallBack()
        {
            YiJieSdk.Login(OnLogin);
        }

        private void OnLogin(bool isWin, string sid, string uid, string userName)
        {
            if (isWin)
            {
                m_WWWManager.SetSidUid(sid, uid, userName);
            }
            if (OnYijieLoginWinCallBack != null)
            {
                OnYijieLoginWinCallBack(isWin);
            }
            if (isWin)
            {
                RequestLoginData();
            }
        }

        public void PayOneButtonCallBack()
        {
            Pay("1");
        }

        public void PayTwoButtonCallBack()
        {
            Pay("2");
        }

        private void Pay(string payId)
        {
            m_PayId = payId;
            m_WWWManager.RequestGetOrderIdCallBack(payId);
        }

        /// <summary>
        /// A null order id means the server refused the order.
        /// </summary>
        private void OnGetOrderIdCallBack(string orderId)
        {
            if (orderId == null)
            {
                m_WWWManager.Payfailure();
                return;
            }
            m_TalkingData.OnStartTopup(orderId, m_PayId, 0, "CNY", 0, "yiJie");
            YiJieSdk.Pay(orderId, isPaid =>
            {
                if (isPaid)
                {
                    m_TalkingData.OnTopupWin(orderId);
                    m_WWWManager.RequestRefreshGoldCallBack();
                }
                else
                {
                    m_WWWManager.Payfailure();
                }
            });
        }

        public void ExitGameCall()
        {
            YiJieSdk.Exit();
        }
    }
}
