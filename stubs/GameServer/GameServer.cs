// Stand-in for the game's web server (option.do, enter.do, clear.do, pay.do): keeps each player's record in memory, on loopback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using LitJson;

class Player
{
    public string Id;
    public string ContextID;
    public string Name;
    public JsonData Role = JsonMapper.ToObject("{}"); // roledata, keyed as the game sends and reads it
    public DateTime LastSeen;
    public DateTime SignDay;
    public string Token;
    public DateTime EnterTime;
}

static class GameServer
{
    // roledata keys that an UP stores; join_count/join_state come from CHIP, event is the server's own flag
    static readonly string[] UpKeys = { "money", "diamond", "adCoin", "playerLevel", "parkingPlace", "maxLockedCarId",
        "carInfoList", "spinFreeNum", "distanceRaceNum", "distanceMax", "mapLevel", "matchMapLevel", "taskInfoList",
        "carBuyNumList", "carAddBuffLevel", "carReducePriceLevel", "twoSpeedTime", "fiveEarningTime", "carModelUseId",
        "carModelDataList" };
    static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    static int nextId = 100001;
    // rank lists are rebuilt at most every RankPeriod seconds; between builds every request gets the same list
    const int RankPeriod = 600;
    static readonly Dictionary<int, List<Tuple<Player, double>>> rankLists = new Dictionary<int, List<Tuple<Player, double>>>();
    static readonly Dictionary<int, DateTime> rankBuilt = new Dictionary<int, DateTime>();

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8099;
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            string path = ctx.Request.Url.AbsolutePath;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            string op = last, id = null, reply;
            int status = 200;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonData req = JsonMapper.ToObject(body.Trim().Length > 0 ? body : "{}");
                if (last == "option.do") op = Str(req, "opType");
                id = Str(req, "playerID") ?? Str(req, "role_name");
                reply = Handle(op, id, req, ref status);
            }
            catch (Exception e)
            {
                status = 400;
                reply = Result("STATE", "error: " + e.Message).ToJson();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
            Console.WriteLine("{0:HH:mm:ss} {1} {2} op={3} player={4} -> {5} {6}", DateTime.Now, ctx.Request.HttpMethod,
                path, op, id, status, reply.Length > 200 ? reply.Substring(0, 200) + "..." : reply);
        }
    }

    static string Handle(string op, string id, JsonData req, ref int status)
    {
        JsonData res;
        switch (op)
        {
            case "LOGIN":
            {
                Player p = Get(id);
                res = Result("STATE", "success");
                res["result"]["offLineTime"] = Seen(p);
                res["result"]["playerName"] = p.Name;
                res["result"]["contextID"] = p.ContextID;
                res["result"]["username"] = p.Id;
                res["result"]["sign"] = p.SignDay == DateTime.Today ? 1 : 0;
                res["result"]["roledata"] = p.Role;
                return res.ToJson();
            }
            case "UP":
            {
                Player p = Get(id);
                Seen(p);
                foreach (string k in UpKeys)
                    if (Has(req, k)) p.Role[k] = req[k];
                res = Result("STATE", "success");
                res["result"]["roledata"] = p.Role;
                return res.ToJson();
            }
            case "SIGN":
            {
                Player p = Get(id);
                Seen(p);
                p.SignDay = Str(req, "sign") == "1" ? DateTime.Today : DateTime.MinValue;
                res = Result("STATE", "success");
                res["result"]["sign"] = p.SignDay == DateTime.Today ? 1 : 0;
                return res.ToJson();
            }
            case "RENAME":
            {
                Player p = Get(id);
                Seen(p);
                string name = Str(req, "playerName");
                if (string.IsNullOrEmpty(name)) return Result("STATE", 1).ToJson();
                p.Name = name;
                res = Result("STATE", 0);
                res["result"]["playerName"] = p.Name;
                return res.ToJson();
            }
            case "RANK":
            {
                int type = int.Parse(Str(req, "type") ?? "0");
                string key = type == 1 ? "distanceMax" : "mapLevel"; // RankType.EndLess = 1, MapLevel otherwise
                if (!rankBuilt.ContainsKey(type) || (DateTime.Now - rankBuilt[type]).TotalSeconds >= RankPeriod)
                {
                    rankLists[type] = players.Values.Select(x => Tuple.Create(x, Num(x.Role, key)))
                        .OrderByDescending(x => x.Item2).ThenBy(x => x.Item1.ContextID).ToList();
                    rankBuilt[type] = DateTime.Now;
                }
                var sorted = rankLists[type];
                JsonData ranks = JsonMapper.ToObject("[]");
                for (int i = 0; i < sorted.Count && i < 100; i++)
                {
                    JsonData r = new JsonData();
                    r["name"] = sorted[i].Item1.Name;
                    r["score"] = sorted[i].Item2;
                    r["sort"] = i;
                    ranks.Add(r);
                }
                res = Result("STATE", "success");
                res["result"]["type"] = type;
                res["result"]["refreshRemainTime"] = RankPeriod - (int)(DateTime.Now - rankBuilt[type]).TotalSeconds;
                res["result"]["ranks"] = ranks;
                res["result"]["mySort"] = sorted.FindIndex(x => x.Item1.Id == id);
                res["result"]["playerID"] = id;
                return res.ToJson();
            }
            case "CHIP":
            {
                Player p = Get(id);
                Seen(p);
                if (Has(req, "join_count")) p.Role["join_count"] = req["join_count"];
                if (Has(req, "join_state")) p.Role["join_state"] = req["join_state"];
                return Result("STATE", "success").ToJson();
            }
            case "CALLBACK":
            {
                res = Result("STATE", "success");
                res["result"]["offLineTime"] = Seen(Get(id));
                return res.ToJson();
            }
            case "TOKEN":
            {
                Player p = Get(id);
                Seen(p);
                p.Token = Str(req, "token");
                return Result("STATE", "success").ToJson();
            }
            case "enter.do":
            {
                Player p = Get(id);
                Seen(p);
                p.EnterTime = DateTime.Now;
                return Result("STATE", "success").ToJson();
            }
            case "clear.do":
                return Result("STATE", id != null && players.Remove(id) ? "success" : "fail").ToJson();
            case "pay.do":
            {
                // No billing here: every receipt is answered as not verified (unpaid).
                res = JsonMapper.ToObject("{}");
                res["status"] = 1;
                res["desc"] = "not verified";
                return res.ToJson();
            }
            default:
                status = 404;
                return Result("STATE", "unknown request").ToJson();
        }
    }

    static Player Get(string id)
    {
        if (string.IsNullOrEmpty(id)) throw new ArgumentException("playerID missing");
        Player p;
        if (players.TryGetValue(id, out p)) return p;
        p = new Player();
        p.Id = id;
        p.ContextID = (nextId++).ToString();
        p.Name = "Player" + p.ContextID;
        foreach (string k in UpKeys) p.Role[k] = 0;
        foreach (string k in new[] { "playerLevel", "mapLevel", "matchMapLevel", "maxLockedCarId" }) p.Role[k] = 1;
        foreach (string k in new[] { "carInfoList", "taskInfoList", "carBuyNumList", "carModelDataList" }) p.Role[k] = "[]";
        p.Role["money"] = "0";
        p.Role["distanceMax"] = 0.0;
        p.Role["join_count"] = 0;
        p.Role["join_state"] = 0;
        p.Role["event"] = 0;
        players[id] = p;
        return p;
    }

    // Seconds since this player's previous request (0 for a new one); marks the player as seen now.
    static int Seen(Player p)
    {
        int off = p.LastSeen == DateTime.MinValue ? 0 : (int)(DateTime.Now - p.LastSeen).TotalSeconds;
        p.LastSeen = DateTime.Now;
        return off;
    }

    static JsonData Result(string key, JsonData value)
    {
        JsonData res = JsonMapper.ToObject("{\"result\":{}}");
        res["result"][key] = value;
        return res;
    }

    static bool Has(JsonData o, string k)
    {
        return o.IsObject && ((IDictionary)o).Contains(k) && o[k] != null;
    }

    static string Str(JsonData o, string k)
    {
        return Has(o, k) ? o[k].ToString() : null;
    }

    static double Num(JsonData o, string k)
    {
        double d;
        return Has(o, k) && double.TryParse(o[k].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
    }
}
