/*
 * Lets the player share a webpage card through ShareSDK's platform picker, and asks the server for
 * a share reward once a share succeeds. Start must run before any share call. It caches the
 * WWWManager singleton, finds the ShareSDK component and sets ShareResultHandler as its callback,
 * so results of shares started by ShareMain, ShareRanking or ShareLose come back there. The three
 * share methods differ only in the image URL they attach.
 */
using RalteRix.Managers;
using RalteRix.Singletons;
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;
using LitJson;


namespace RalteRix.SDKs
{
    /// <summary>
    /// 分享SDK
    /// </summary>
    public class ShareManagers : MonoBehaviour
    {
        /// <summary>
        /// 分享插件
        /// </summary>
        private ShareSDK m_SSDK;

        /// <summary>
        /// WWW管理器
        /// </summary>
        private WWWManager m_WWWmanager;

        void Start()
        {
            m_WWWmanager = SingletonTemplate<WWWManager>.GetInstance();
            //取得ShareSDK物件
            m_SSDK = FindObjectOfType<ShareSDK>();
            m_SSDK.shareHandler = ShareResultHandler;
        }

        public void ShareMain()
        {

            ShareContent content = new ShareContent();

            content.SetTitle("超级虫虫");
            content.SetText("我的分享");
            content.SetUrl("http://l.taptap.com/h8SdJtkR");
            content.SetImageUrl("http://ralterix-data.game-studio.example/images/main.jpg");
            content.SetShareType(ContentType.Webpage);
            // The platform list argument is null and the two 100 values are the screen position
            // passed to the SDK. The result arrives later through shareHandler, not as a return
            // value.
            m_SSDK.ShowPlatformList(null, content, 100, 100);
        }

        public void ShareRanking()
        {


            ShareContent content = new ShareContent();

            content.SetTitle("超级虫虫");
            content.SetText("我的分享");
            content.SetUrl("http://l.taptap.com/h8SdJtkR");
            content.SetImageUrl("http://ralterix-data.game-studio.example/images/ranking.jpg");
            content.SetShareType(ContentType.Webpage);
            m_SSDK.ShowPlatformList(null, content, 100, 100);
        }

        public void ShareLose()
        {


            ShareContent content = new ShareContent();

            content.SetTitle("超级虫虫");
            content.SetText("我的分享");
            content.SetUrl("http://l.taptap.com/h8SdJtkR");
            content.SetImageUrl("http://ralterix-data.game-studio.example/images/fail.jpg");
            content.SetShareType(ContentType.Webpage);
            m_SSDK.ShowPlatformList(null, content, 100, 100);
        }

        public void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            // Only a successful share sends the reward request. Fail and cancel are only logged,
            // and any other state does nothing.
            if (state == ResponseState.Success)
            {

                Debug.Log("成功+share result :");
                Debug.Log(MiniJSON.jsonEncode(result));
                m_WWWmanager.RequestShareRewardsData();
            }
            else if (state == ResponseState.Fail)
            {
                // On failure the result table is read for its error_code and error_msg entries,
                // which are printed as they are.
                Debug.Log("失败+fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
            }
            else if (state == ResponseState.Cancel)
            {
                Debug.Log("取消+cancel !");
            }
        }
    }
}
