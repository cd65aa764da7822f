// Plain stand-in for the game's server (not its code), answered in-process: the host registers
// Handle for the server's host name (Engine.Servers). Players are kept by skey in memory; a few
// other players are there from the start. Every message answers {"error":N,"data":...}.
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class GameServer
{
    public const int StartMoney = 150;
    public const int InvitePrize = 50;

    /// <summary>Activation codes and the coins each gives; a code works once, for one player.</summary>
    public static readonly Dictionary<string, int> Codes = new Dictionary<string, int>
    {
        { "WELCOME", 100 }, { "GIFT500", 500 }, { "SPRING", 200 },
    };

    /// <summary>Skin prices by skin id; skin 0 is everyone's and not sold.</summary>
    public static readonly Dictionary<int, int> Prices = new Dictionary<int, int>
    {
        { 1, 100 }, { 2, 200 }, { 3, 300 }, { 4, 300 }, { 5, 400 }, { 6, 500 }, { 7, 600 }, { 8, 800 }, { 9, 1000 },
    };

    class PlayerData
    {
        public string Nickname;
        public int Money = StartMoney;
        public bool NicknameChanged, CodeRedeemed, PrizeClaimed;
        public int GainToday, GainTotal;
        public HashSet<int> Skins = new HashSet<int>();
        public int[] BestPercent = new int[2], BestKill = new int[2];
    }

    Dictionary<string, PlayerData> players_ = new Dictionary<string, PlayerData>();
    HashSet<string> usedCodes_ = new HashSet<string>();

    public GameServer()
    {
        Add("others-1", "小龙虾", 5230, 7, 1800, 3);
        Add("others-2", "阿飞", 3120, 12, 2675, 9);
        Add("others-3", "Lily", 860, 2, 4410, 5);
        players_["others-1"].CodeRedeemed = true;
        usedCodes_.Add("SPRING");
    }

    void Add(string skey, string nickname, int freePercent, int freeKill, int limitPercent, int limitKill)
    {
        var p = new PlayerData { Nickname = nickname };
        p.BestPercent[0] = freePercent; p.BestKill[0] = freeKill;
        p.BestPercent[1] = limitPercent; p.BestKill[1] = limitKill;
        players_[skey] = p;
    }

    static string Answer(int error, object data = null)
    {
        var reply = new Dictionary<string, object> { { "error", error } };
        if (data != null) reply["data"] = data;
        return JsonMapper.ToJson(reply);
    }

    /// <summary>Answers one message: path ends in the message's name, form holds skey and its arguments.</summary>
    public string Handle(string path, Dictionary<string, string> form)
    {
        string skey, msg = path.Substring(path.LastIndexOf('/') + 1);
        if (!form.TryGetValue("skey", out skey)) return Answer(6);
        PlayerData me;
        if (!players_.TryGetValue(skey, out me))
            players_[skey] = me = new PlayerData { Nickname = "游客" + skey.Substring(0, 4) };
        string arg;
        form.TryGetValue(msg == "setNickame" ? "nickname" : msg == "activateCode" ? "code"
            : msg == "gainInvitePrize" ? "inickname" : msg == "buySkin" ? "sid" : "mode", out arg);
        int mode = form.ContainsKey("mode") && form["mode"] == "limit" ? 1 : 0;
        switch (msg)
        {
            case "getUserInfo":
                return Answer(0, new Dictionary<string, object>
                {
                    { "nickname", me.Nickname }, { "money", me.Money }, { "share_id", skey.Substring(0, 8).ToLower() },
                    { "best_free_percent", me.BestPercent[0].ToString() }, { "best_limit_percent", me.BestPercent[1].ToString() },
                    { "best_free_kill", me.BestKill[0].ToString() }, { "best_limit_kill", me.BestKill[1].ToString() },
                    { "today_gain_money", me.GainToday }, { "total_gain_money", me.GainTotal },
                    { "my_skin", me.Skins.OrderBy(s => s).ToArray() },
                });
            case "updateScore":
                int value;
                if (!form.ContainsKey("type") || !int.TryParse(form.GetValueOrDefault("value"), out value)) return Answer(6);
                int[] best = form["type"] == "kill" ? me.BestKill : me.BestPercent;
                if (value > best[mode]) best[mode] = value;
                return Answer(0);
            case "getRankList":
                return Answer(0, new Dictionary<string, object>
                {
                    { "percent", Ranks(p => p.BestPercent[mode]) }, { "kill", Ranks(p => p.BestKill[mode]) },
                });
            case "setNickame":
                if (string.IsNullOrEmpty(arg)) return Answer(6);
                if (me.NicknameChanged) return Answer(5);
                if (players_.Values.Any(p => p.Nickname == arg)) return Answer(4);
                me.Nickname = arg;
                me.NicknameChanged = true;
                return Answer(0);
            case "activateCode":
                if (arg == null || !Codes.ContainsKey(arg)) return Answer(7);
                if (me.CodeRedeemed) return Answer(5);
                if (usedCodes_.Contains(arg)) return Answer(4);
                usedCodes_.Add(arg);
                me.CodeRedeemed = true;
                me.Money += Codes[arg];
                return Answer(0, new Dictionary<string, object> { { "money", Codes[arg] } });
            case "gainInvitePrize":
                if (string.IsNullOrEmpty(arg) || arg == me.Nickname) return Answer(6);
                var friend = players_.Values.FirstOrDefault(p => p.Nickname == arg);
                if (friend == null) return Answer(7);
                if (me.PrizeClaimed) return Answer(4);
                me.PrizeClaimed = true;
                me.Money += InvitePrize;
                friend.Money += InvitePrize;
                friend.GainToday += InvitePrize;
                friend.GainTotal += InvitePrize;
                return Answer(0, new Dictionary<string, object> { { "money", InvitePrize } });
            case "shopList":
                return Answer(0, Prices.ToDictionary(p => p.Key.ToString(), p => (object)p.Value));
            case "buySkin":
                int sid;
                if (!int.TryParse(arg, out sid) || !Prices.ContainsKey(sid)) return Answer(7);
                if (me.Skins.Contains(sid)) return Answer(5);
                if (me.Money < Prices[sid]) return Answer(4);
                me.Money -= Prices[sid];
                me.Skins.Add(sid);
                return Answer(0, new Dictionary<string, object> { { "money", me.Money } });
        }
        return Answer(6);
    }

    object[] Ranks(System.Func<PlayerData, int> value)
    {
        return players_.Values.Where(p => value(p) > 0).OrderByDescending(value).Take(50)
            .Select(p => (object)new object[] { p.Nickname, value(p) }).ToArray();
    }
}
