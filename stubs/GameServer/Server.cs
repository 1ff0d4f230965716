// Stand-in for the game's gateway server (gateway.php): keeps players by uid in memory and answers WWWManager's requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using LitJson;

namespace GameServer
{
    public class Server
    {
        /// <summary>Gold a successful share adds. New players start with 0 gold.</summary>
        public const int ShareAward = 60;
        /// <summary>The key DataUpLoad.GetString appends before hashing.</summary>
        const string SignKey = "YOUR_SIGNING_KEY";
        const int LastStage = 96, RankingSize = 50;

        static readonly string[] Requests = { "main/save", "main/changeName", "main/useGold", "main/getRanking", "User/getBank", "share/award", "pay/makeClientOrder" };

        class Player
        {
            public string Uid, Sid, Name;
            public int Gold, Max;
            public int[] Star = new int[LastStage + 1], Score = new int[LastStage + 1];
            public int Total { get { return Score.Sum(); } }
        }

        readonly Dictionary<string, Player> m_Players = new Dictionary<string, Player>();
        public int Port { get; private set; }
        /// <summary>While set, every request is dropped unanswered, as when the server can't be reached.</summary>
        public bool Down { get; set; }

        /// <summary>Listens on 127.0.0.1 (port 0 picks a free one) and returns the base URL, e.g. "http://127.0.0.1:9100".</summary>
        public string Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(() => Accept(listener));
            return "http://127.0.0.1:" + Port;
        }

        async Task Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient c = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(c));
            }
        }

        async Task Serve(TcpClient c)
        {
            using (c)
            {
                if (Down)
                    return;
                NetworkStream s = c.GetStream();
                StreamReader r = new StreamReader(s, Encoding.ASCII);
                string[] line = ((await r.ReadLineAsync()) ?? "").Split(' ');
                while (!string.IsNullOrEmpty(await r.ReadLineAsync())) { }
                string body;
                lock (m_Players)
                    body = JsonMapper.ToJson(line[0] == "GET" && line.Length > 1 ? Answer(line[1]) : Err("unknown request"));
                byte[] b = Encoding.UTF8.GetBytes(body);
                await s.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n"));
                await s.WriteAsync(b);
            }
        }

        static object Err(string err) { return new { err = err }; }
        static object Ok(object data) { return new { err = "", data = data }; }

        object Answer(string target)
        {
            int q = target.IndexOf('?');
            if (q < 0 || !target.Substring(0, q).EndsWith("/gateway.php"))
                return Err("unknown request");
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (string pair in target.Substring(q + 1).Split('&'))
            {
                int e = pair.IndexOf('=');
                if (e > 0)
                    args[WebUtility.UrlDecode(pair.Substring(0, e))] = WebUtility.UrlDecode(pair.Substring(e + 1));
            }
            Func<string, string> arg = k => args.TryGetValue(k, out string v) ? v : "";
            string request = arg("m") + "/" + arg("a");
            Player p;
            m_Players.TryGetValue(arg("uid"), out p);

            if (request == "main/")
            {
                if (arg("uid") == "" || arg("sid") == "")
                    return Err("missing uid or sid");
                if (p == null)
                    m_Players[arg("uid")] = p = new Player { Uid = arg("uid"), Name = arg("uid") };
                p.Sid = arg("sid");
                return Ok(new
                {
                    userStage = new { maxStageId = p.Max, totalStar = p.Star.Sum() },
                    bankInfo = new { gold = p.Gold },
                    stageStar = p.Star.Skip(1).Take(p.Max).ToArray()
                });
            }
            if (!Requests.Contains(request))
                return Err("unknown request");
            if (p == null || p.Sid != arg("sid"))
                return Err("not logged in");

            int n;
            switch (request)
            {
                case "main/save":
                    if (arg("sign") != Sign(arg("score") + arg("stageId") + arg("star")))
                        return Err("bad sign");
                    int id, star, score;
                    if (!int.TryParse(arg("stageId"), out id) || !int.TryParse(arg("star"), out star) || !int.TryParse(arg("score"), out score)
                        || id < 1 || id > Math.Min(p.Max + 1, LastStage) || star < 1 || star > 3 || score < 0)
                        return Err("bad stage data");
                    p.Star[id] = Math.Max(p.Star[id], star);
                    p.Score[id] = Math.Max(p.Score[id], score);
                    p.Max = Math.Max(p.Max, id);
                    return Err("");
                case "main/changeName":
                    string name = arg("newName").Trim();
                    if (name == "")
                        return Err("name is empty");
                    if (m_Players.Values.Any(o => o != p && o.Name == name))
                        return Err("name is taken");
                    p.Name = name;
                    return Ok(new { res = true });
                case "main/useGold":
                    if (!int.TryParse(arg("num"), out n) || n < 0)
                        return Err("bad num");
                    if (p.Gold < n)
                        return Err("not enough gold");
                    p.Gold -= n;
                    return new { err = "", note = new { bankInfo = new { gold = p.Gold } } };
                case "main/getRanking":
                    List<Player> ranked = m_Players.Values.Where(o => o.Total > 0)
                        .OrderByDescending(o => o.Total).ThenByDescending(o => o.Max).ThenBy(o => o.Uid, StringComparer.Ordinal).ToList();
                    return Ok(new
                    {
                        rank = ranked.IndexOf(p) + 1,
                        score = p.Total,
                        max = p.Max,
                        ranking = ranked.Take(RankingSize).Select(o => new { score = o.Total, name = o.Name, max = o.Max }).ToArray()
                    });
                case "User/getBank":
                    return Ok(new { gold = p.Gold });
                case "share/award":
                    p.Gold += ShareAward;
                    return Ok(new { gold = p.Gold });
                default: // pay/makeClientOrder
                    if (arg("payId") == "")
                        return Err("missing payId");
                    return Ok(new { orderId = Guid.NewGuid().ToString("N") });
            }
        }

        /// <summary>As DataUpLoad.GetString: lower-case hex MD5 of score + stageId + star + key.</summary>
        static string Sign(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(s + SignKey))).ToLower();
        }
    }
}
