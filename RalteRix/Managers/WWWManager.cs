/*
 * Sends the game's HTTP requests to one gateway and applies the JSON replies to user data. Init
 * must run first to fetch SaveManager and UserManager, and SetSidUid must run before any request
 * so that sid and uid go into each query string. Each public Request method builds a URL and
 * starts a private coroutine by name; the coroutine waits for the download, parses the reply with
 * LitJson, treats an empty err field as success, updates UserManager or SaveManager, and in most
 * cases reports through one event. Listeners must subscribe before the request to hear its result.
 */
using LitJson;
using RalteRix.Singletons;
using RalteRix.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace RalteRix.Managers
{
    /// <summary>
    /// WWW请求管理器
    /// </summary>
    public class WWWManager : SingletonTemplate<WWWManager>
    {
        private SaveManager m_SaveManager;
        private UserManager m_UserManager;
        /// <summary>
        /// The gateway base comes from an environment variable when it is set, otherwise from a
        /// built-in default; s_Url ends with a question mark so each request only appends query
        /// parameters.
        /// </summary>
        private static string s_Gateway = Environment.GetEnvironmentVariable("RALTERIX_GATEWAY");
        private static string s_Url = (s_Gateway ?? "http://game-gateway.example") + "/gateway.php?";
        /// <summary>
        /// These prefixes end with an open parameter, so the caller appends the value directly,
        /// such as the sid, and then the remaining pairs.
        /// </summary>
        private string CHANGEUSERNAMEURL = s_Url + "m=main&a=changeName&newName=";
        private string UPLOADDATAURL = s_Url + "m=main&a=save&sid=";
        private string EXPENDITUREURL = s_Url + "m=main&a=useGold&sid=";
        private string RANKINGDATAURL = s_Url + "m=main&a=getRanking&sid=";

        /// <summary>
        /// Set only by SetSidUid and copied into request URLs without escaping.
        /// </summary>
        public string m_Sid { get; private set; }
        public string m_Uid { get; private set; }

        /// <summary>
        /// The request coroutines report through these; most pass true or false,
        /// OnGetOrderIdCallBack passes an order id or null, and OnChangeUserNameSucceed passes null
        /// on success or an error text.
        /// </summary>
        public event Action<bool> OnRankingWinCallBack;
        public event Action<bool> OnSettlementEndCallBack;
        public event Action<string> OnChangeUserNameSucceed;
        public event Action<bool> OnSpendGoldEndLoseCallBack;
        public event Action<string> OnGetOrderIdCallBack;
        public event Action<bool> OnLoginedCallBack;
        public event Action<bool> OnAddGoldWinCallBack;

        /// <summary>
        /// 设置sid和uid
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="uid"></param>
        public void SetSidUid(string sid, string uid, string userName)
        {
            // Stores the name through SaveManager, so Init must have run; login and ranking later
            // read the name back with GetUserName.
            Debug.Log("保存UserName" + userName);
            m_Sid = sid;
            m_Uid = uid;
            m_SaveManager.SaveUserName(userName);
        }

        public override void Init()
        {
            // Base setup runs before the manager references are fetched.
            base.Init();
            OnInit();
        }

        public override void Release()
        {
            base.Release();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void OnInit()
        {
            m_SaveManager = SaveManager.GetInstance();
            m_UserManager = UserManager.GetInstance();
        }

        private void Start()
        {
            Debug.Log("初始化WWWManager");
        }

        public IEnumerator TestIEnumerator(string url)
        {
            // Standalone GET that only logs the body of a 200 reply or the error; it changes no
            // state and raises no event.
            UnityWebRequest request = UnityWebRequest.Get(url);
            // The isDone check runs once, so at most one frame passes before Send.
            if (!request.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return request.Send();
            if (request.isError)
            {
                Debug.Log(request.error);
            }
            else
            {
                if (request.responseCode == 200)
                {
                    string content = request.downloadHandler.text;
                    Debug.Log(content);
                }
            }

        }

        /// <summary>
        /// 玩家登录请求
        /// </summary>
        public void RequestLoginedCallBack()
        {
            // The login URL carries only the module, sid and uid. The coroutine is started by its
            // method name as a string, so renaming RequestLogined breaks this call without a
            // compile error.
            string url = s_Url + "m=main&sid=" + m_Sid + "&uid=" + m_Uid;
            StartCoroutine("RequestLogined", url);

        }

        /// <summary>
        /// 玩家登录请求协程
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private IEnumerator RequestLogined(string url)
        {
            WWW www = new WWW(url);
            // Polls once per frame until the download ends; the later yield on www then hands back
            // the finished request.
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return www;
            if (www.error == null)
            {
                Debug.Log(www.text);
                JsonData jd = JsonMapper.ToObject(www.text);
                // A non-empty err field means the server refused; the data block is read only when
                // err is empty.
                if (!String.IsNullOrEmpty(jd["err"].ToString()))
                {
                    Debug.Log("获取玩家登录数据失败" + jd["err"]);
                    if (OnLoginedCallBack != null)
                    {
                        OnLoginedCallBack(false);
                    }

                }
                else
                {
                    // Clearing first means the stage list is rebuilt only from this reply.
                    m_UserManager.ClearData();//清除玩家数据单例数据

                    // These fields must be JSON integers for the int casts to work.
                    int userStage = (int)jd["data"]["userStage"]["maxStageId"];
                    int totalStar = (int)jd["data"]["userStage"]["totalStar"];
                    int gold = (int)jd["data"]["bankInfo"]["gold"];

                    m_UserManager.SetUserInfo(gold, m_SaveManager.GetUserName(), totalStar);
                    // Worked example: maxStageId 0 adds only stage "1" with 0 stars. With
                    // maxStageId 3 and stageStar [3, 2, 1] the loop stores "1":3, "2":2, "3":1,
                    // and the step below adds "4":0.
                    if (userStage == 0)
                    {
                        //重新设置新关卡信息
                        m_UserManager.SetLevelInfoData("1", 0);
                    }
                    else
                    {


                        // stageStar must hold at least userStage entries, one star count per
                        // cleared stage, stored under a 1-based stage id string.
                        for (int i = 0; i < userStage; i++)
                        {
                            int stageStar = (int)jd["data"]["stageStar"][i];
                            m_UserManager.SetLevelInfoData((i + 1).ToString(), stageStar);

                        }

                        // The stage after the highest cleared one is added with 0 stars, except
                        // when userStage is 96, where none is added.
                        if (userStage != 96)
                        {
                            m_UserManager.SetLevelInfoData((userStage + 1).ToString(), 0);
                        }
                    }

                    if (OnLoginedCallBack != null)
                    {
                        // True is raised only after all stage data has been stored.
                        OnLoginedCallBack(true);
                    }
                }
            }
            else
            {
                // A network failure reports false without touching stored user data.
                Debug.Log("www请求错误");
                if (OnLoginedCallBack != null)
                {
                    OnLoginedCallBack(false);
                }
            }

        }

        /// <summary>
        /// 金币购买接口
        /// </summary>
        /// <param name="goldType"></param>
        public void RequestGetOrderIdCallBack(string goldType)
        {
            // Unlike the other requests this URL is built here from the gateway variable with its
            // own fallback, and payId carries goldType unescaped.
            string url = (s_Gateway ?? "http://203.0.113.10:9100") + "/gateway.php?m=pay&a=makeClientOrder&channel=yiJie&payId=" + goldType + "&uid=" + m_Uid + "&sid=" + m_Sid;

            Debug.Log("请求OrderId payId=" + goldType);
            StartCoroutine("RequestGetOrderId", url);
        }

        private IEnumerator RequestGetOrderId(string url)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return www;

            if (www.error == null)
            {
                Debug.Log(www.text);
                JsonData jd = JsonMapper.ToObject(www.text);

                // Null tells listeners no order was created, whether from a server err or a
                // network error.
                if (!String.IsNullOrEmpty(jd["err"].ToString()))
                {
                    Debug.Log("获取OrderId失败" + jd["err"]);

                    if (OnGetOrderIdCallBack != null)
                    {
                        OnGetOrderIdCallBack(null);
                    }

                }
                else
                {

                    if (OnGetOrderIdCallBack != null)
                    {
                        Debug.Log("执行事件" + jd["data"]["orderId"]);
                        // The order id is passed as text and is read only when a listener exists;
                        // the success log below runs either way.
                        OnGetOrderIdCallBack(jd["data"]["orderId"].ToString());
                    }
                    Debug.Log("获取成功");
                }
            }
            else
            {
                Debug.Log("www请求错误");
                if (OnGetOrderIdCallBack != null)
                {
                    OnGetOrderIdCallBack(null);
                }
            }
        }

        /// <summary>
        /// 支付之后刷新金币接口
        /// </summary>
        public void RequestRefreshGoldCallBack()
        {
            // Reads the bank balance again after a payment.
            string url = s_Url + "m=User&a=getBank&sid=" + m_Sid + "&uid=" + m_Uid;
            Debug.Log("支付之后加金币验证");
            StartCoroutine("RequestRefreshGold", url);
        }

        private IEnumerator RequestRefreshGold(string url)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return www;
            Debug.Log(www.text);

            // A network error goes through Payfailure, which raises the same false result as a
            // server err.
            if (www.error != null)
            {
                Payfailure();
                yield break;
            }

            JsonData jd = JsonMapper.ToObject(www.text);

            if (!String.IsNullOrEmpty(jd["err"].ToString()))
            {

                if (OnAddGoldWinCallBack != null)
                {
                    OnAddGoldWinCallBack(false);
                }
            }
            else
            {
                Debug.Log(www.text);
                Debug.Log(jd["data"]["gold"].ToString());
                // The balance from data.gold goes to UserManager before listeners hear true.
                m_UserManager.SetUserGold((int)jd["data"]["gold"]);
                Debug.Log("购买金币成功设置玩家金币数，执行玩家金币改变事件");
                if (OnAddGoldWinCallBack != null)
                {
                    OnAddGoldWinCallBack(true);
                }
            }
        }


        /// <summary>
        /// 支付失败
        /// </summary>
        public void Payfailure()
        {
            if (OnAddGoldWinCallBack != null)
            {
                OnAddGoldWinCallBack(false);
            }
        }

        /// <summary>
        /// 请求改变玩家名接口
        /// </summary>
        public void RequestChangeUserNameData(string newname)
        {
            // The raw name is passed on; the coroutine escapes it while building the URL.
            StartCoroutine("ChangeUserNameData", newname);
        }

        private IEnumerator ChangeUserNameData(string newname)
        {
            // The name is URL-escaped only in the request; the unescaped name is what gets saved
            // afterwards.
            string url = CHANGEUSERNAMEURL + WWW.EscapeURL(newname) + "&sid=" + m_Sid + "&uid=" + m_Uid;
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                Debug.Log("请求数据中。。。。。");
                yield return new WaitForEndOfFrame();
            }
            yield return www;
            if (www.error == null)
            {
                Debug.Log(www.text);
                JsonData jd = JsonMapper.ToObject(www.text);

                // Here success is the branch with an empty err.
                if (String.IsNullOrEmpty(jd["err"].ToString()))
                {
                    Debug.Log("改名字成功" + jd["data"]["res"].ToString());
                    m_SaveManager.SaveChangeName();
                    m_SaveManager.SaveUserName(newname);
                    m_UserManager.SetUserName(newname);

                    if (OnChangeUserNameSucceed != null)
                    {
                        // Null signals success; on failure listeners get the server err text or
                        // the network error string.
                        OnChangeUserNameSucceed(null);
                    }
                }
                else
                {
                    if (OnChangeUserNameSucceed != null)
                    {
                        OnChangeUserNameSucceed(jd["err"].ToString());
                    }

                }

            }
            else
            {
                Debug.Log("改名字www接口错误");
                if (OnChangeUserNameSucceed != null)
                {
                    OnChangeUserNameSucceed(www.error);
                }
            }
        }

        /// <summary>
        /// 请求获取排行榜数据
        /// </summary>
        public void RequestRankingListData()
        {
            StartCoroutine("RankingListData");
        }

        private IEnumerator RankingListData()
        {
            string url = RANKINGDATAURL + m_Sid + "&uid=" + m_Uid;
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return www;
            Debug.Log(www.text);
            if (www.error == null)
            {
                JsonData jd = JsonMapper.ToObject(www.text);

                if (String.IsNullOrEmpty(jd["err"].ToString()))
                {
                    // Old ranking rows are cleared, then the player's own row is set from rank,
                    // score and max, using the locally saved name rather than one from the reply.
                    m_UserManager.ClearRankingData();
                    string my_rank = jd["data"]["rank"].ToString();
                    string my_score = jd["data"]["score"].ToString();
                    string my_level = jd["data"]["max"].ToString();
                    m_UserManager.SetUserRankData(my_rank, m_SaveManager.GetUserName(), my_level, my_score);

                    // Rank ids come from list position, not from the reply: the first entry
                    // becomes "1", the second "2", and so on; every field is passed on as text.
                    for (int i = 0; i < jd["data"]["ranking"].Count; i++)
                    {
                        string rank_id = (i + 1).ToString();
                        string score = jd["data"]["ranking"][i]["score"].ToString();
                        string name = jd["data"]["ranking"][i]["name"].ToString();
                        string level = jd["data"]["ranking"][i]["max"].ToString();

                        m_UserManager.SetRanksData(rank_id, name, level, score);
                    }
                    if (OnRankingWinCallBack != null)
                    {
                        OnRankingWinCallBack(true);

                    }
                    Debug.Log("设置排行榜数据");
                }
                else
                {
                    if (OnRankingWinCallBack != null)
                    {
                        OnRankingWinCallBack(false);

                    }
                }
            }
            else
            {
                Debug.Log("排行榜www错误");
                if (OnRankingWinCallBack != null)
                {
                    OnRankingWinCallBack(false);
                }
            }
        }
        /// <summary>
        /// 上传数据
        /// </summary>
        public void RequestUpLoadData(int id, int star, string score, string keys)
        {
            // score and keys are appended as given, with keys in the sign parameter; no value is
            // escaped.
            string url = UPLOADDATAURL + m_Sid + "&uid=" + m_Uid + "&stageId=" + id + "&star=" + star + "&score=" + score + "&sign=" + keys;
            Debug.Log("上传数据 stageId=" + id + "&star=" + star + "&score=" + score);
            StartCoroutine("UpLoadData", url);
        }

        private IEnumerator UpLoadData(string url)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return www;
            // Network and server errors both report false; only an empty err reports true.
            if (www.error != null)
            {
                Debug.Log("结算www出错" + www.error);
                if (OnSettlementEndCallBack != null)
                {
                    OnSettlementEndCallBack(false);
                }
                yield break;
            }
            Debug.Log(www.text);
            JsonData jd = JsonMapper.ToObject(www.text);

            if (!String.IsNullOrEmpty(jd["err"].ToString()))
            {
                if (OnSettlementEndCallBack != null)
                {
                    OnSettlementEndCallBack(false);
                }

            }
            else
            {
                Debug.Log("上传数据成功");
                if (OnSettlementEndCallBack != null)
                {
                    OnSettlementEndCallBack(true);
                }

            }

        }

        public void RequestExpenditureGoldData(int price)
        {
            // The price is sent as the num parameter.
            string url = EXPENDITUREURL + m_Sid + "&uid=" + m_Uid + "&num=" + price;
            StartCoroutine("ExpenditureGoldData", url);
        }


        /// <summary>
        /// 玩家扣金币接口
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private IEnumerator ExpenditureGoldData(string url)
        {
            WWW www = new WWW(url);

            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return www;

            Debug.Log(www.text);
            if (www.error != null)
            {
                if (OnSpendGoldEndLoseCallBack != null)
                {
                    OnSpendGoldEndLoseCallBack(false);
                }
                yield break;
            }

            JsonData jd = JsonMapper.ToObject(www.text);

            if (!String.IsNullOrEmpty(jd["err"].ToString()))
            {
                if ( OnSpendGoldEndLoseCallBack!=null)
                {
                     OnSpendGoldEndLoseCallBack(false); 
                }


            }
            else
            {
                // The new balance is read from note.bankInfo.gold rather than from a data block.
                m_UserManager.SetUserGold((int)jd["note"]["bankInfo"]["gold"]);
                if (OnSpendGoldEndLoseCallBack != null)
                {
                     OnSpendGoldEndLoseCallBack(true); 
                }


            }
        }

        /// <summary>
        /// 分享回调发送UID SID
        /// </summary>
        public void RequestShareRewardsData()
        {
            // Share rewards raise no event: a network error ends the coroutine silently and a
            // server err is only logged.
            string url = s_Url + "m=share&a=award&sid=" + m_Sid + "&uid=" + m_Uid;
            StartCoroutine("ShareRewardsCallBack", url);
        }
        private IEnumerator ShareRewardsCallBack(string url)
        {


            WWW www = new WWW(url);

            while (!www.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return www;

            if (www.error != null)
            {
                yield break;
            }


            JsonData jd = JsonMapper.ToObject(www.text);

            if (String.IsNullOrEmpty(jd["err"].ToString()))
            {
                // On success the gold from the reply goes to UserManager.
                m_UserManager.SetUserGold((int)jd["data"]["gold"]);
            }
            else
            {
                //设置错误提示
                Debug.Log("错误提示：" + jd["err"].ToString());
            }

        }
    }
}
