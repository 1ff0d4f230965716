/*
 * Drives the login screen's Play button through an SDK login and a server login, then enters the
 * main scene. A click disables the button and asks the SDK for either its login data or its login
 * flow. The server-login callback then reports the user ids for analytics, re-enables the button
 * and, on success, loads MainScene. Start must run first, since it subscribes the callbacks and
 * looks up the button.
 */
namespace RalteRix.UI
{
    using RalteRix.Managers;
    using RalteRix.SDKs;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class WidgetLoginSceneBtnPanel : MonoBehaviour
    {
        private TalkingDataManager m_TalkingData;
        private WWWManager m_WWWManager;
        private AudioManager m_AudioManager;
        private YiJieSdkManager m_YiJieManager;
        private Button m_Play;
        private Text m_Version;

        void Start()
        {
            this.m_YiJieManager = UnityEngine.Object.FindObjectOfType<YiJieSdkManager>();
            this.m_YiJieManager.OnYijieLoginWinCallBack += new Action<bool>(this.YijieLoginWinCallBack);
            this.m_WWWManager = WWWManager.GetInstance();
            this.m_WWWManager.OnLoginedCallBack += new Action<bool>(this.LoginWinCallBack);
            this.m_AudioManager = AudioManager.GetInstance();
            this.m_TalkingData = TalkingDataManager.GetInstance();
            this.m_Play = base.transform.FindChild("Play/PlayerGame").GetComponent<Button>();
            this.m_Play.onClick.AddListener(new UnityAction(this.PlayGameButton));
            this.m_Version = base.transform.FindChild("Version").GetComponent<Text>();
            this.m_Version.text = ":" + Application.version;
        }

        private void YijieLoginWinCallBack(bool isWin)
        {
            // A true SDK result disables the button and a false one re-enables it.
            this.m_Play.interactable = !isWin;
        }

        private void PlayGameButton()
        {
            this.m_AudioManager.PlaySource("OnClick");
            // When offline, the click only plays the sound and the button stays enabled.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                this.m_Play.interactable = false;
                if (this.m_YiJieManager.IsItLoginedState())
                {
                    this.m_YiJieManager.RequestLoginData();
                }
                else
                {
                    this.m_YiJieManager.LoginButtonCallBack();
                }
            }
        }

        private void LoginWinCallBack(bool isWin)
        {
            // This runs before the branch, so the ids are reported on failure too.
            this.m_TalkingData.SetUserId(this.m_WWWManager.m_Sid, this.m_WWWManager.m_Uid);
            if (isWin)
            {
                this.m_Play.interactable = true;
                SceneManager.LoadScene("MainScene");
            }
            else
            {
                this.m_Play.interactable = true;
            }
        }

        void OnDestroy()
        {
            // A new delegate for the same method still removes the subscription, because delegate
            // removal compares target and method.
            this.m_WWWManager.OnLoginedCallBack -= new Action<bool>(this.LoginWinCallBack);
            this.m_Play.onClick.RemoveListener(new UnityAction(this.PlayGameButton));
        }
    }
}
