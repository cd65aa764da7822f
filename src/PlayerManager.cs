/*
 * Keeps the player's profile in a lazily created singleton: name, money, share earnings, best
 * scores per game mode and owned avatars. GetUserInfo fills it from the server's getUserInfo
 * reply. The other methods send requests through NetworkService, change fields only inside their
 * callbacks and announce changes over Messenger. The chosen avatar is the one value stored
 * locally, in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 1591

public class PlayerManager {

    private static PlayerManager inst_;

    public string NickName;
    public int Money;

    public string ShareID;
    public int ShareGainTotal;
    public int ShareGainToday;

    int currentAvatar_;

    public GameMode CurrentGameMode;

    /// <summary>
    /// Index 0 is filled from the server's free-mode fields and index 1 from the limit-mode fields.
    /// </summary>
    public float[] BestPercent = new float[2];
    public int[] BestKill = new int[2];

    /// <summary>
    /// Filled from the server's my_skin list plus avatar 0. As a set it keeps a repeated skin once,
    /// and entries from earlier replies stay.
    /// </summary>
    public HashSet<int> AvatarsOwn = new HashSet<int>();

    private PlayerManager() {
        // PlayerPrefs.GetInt returns 0 for a key never saved, so a fresh install starts on avatar
        // 0.
        currentAvatar_ = PlayerPrefs.GetInt("avatar_using");
    }

    // Accessors
    public static PlayerManager Inst
    {
        get
        {
            if (inst_ == null)
            {
                inst_ = new PlayerManager();
            }
            return inst_;
        }
    }

    public int CurrentAvatar {
        get { return currentAvatar_; }
        set
        {
            currentAvatar_ = value;
            // Every assignment is written to PlayerPrefs at once, so the choice survives restarts.
            PlayerPrefs.SetInt("avatar_using", value);
        }
    }

    public void GetUserInfo() {
        NetworkService.Inst.SendMsg(NetworkMsgs.GetUserInfo, null,OnGetUserInfo);
    }

    private void OnGetUserInfo(LitJson.JsonData data, int error) {

        NickName = (string)data["nickname"];
		Money = int.Parse (data ["money"].ToString());

        ShareID = (string)data["share_id"];

        if (data.Keys.Contains("best_free_percent"))
        {
            // Percentages arrive as strings in ten-thousandths: "4567" becomes 0.4567.
            BestPercent[0] = int.Parse((string)data["best_free_percent"]) / 10000.0f;
        }
        if (data.Keys.Contains("best_limit_percent"))
        {
            BestPercent[1] = int.Parse((string)data["best_limit_percent"]) / 10000.0f;
        }

        if (data.Keys.Contains("best_free_kill"))
        {
            BestKill[0] = int.Parse((string)data["best_free_kill"]);
        }
        if (data.Keys.Contains("best_limit_kill"))
        {
            BestKill[1] = int.Parse((string)data["best_limit_kill"]);
        }

		if (data.Keys.Contains ("today_gain_money")) {
			// Share earnings are stored here without any broadcast; UpdateUserInfo is the path
			// that broadcasts their changes.
			ShareGainToday = int.Parse (data ["today_gain_money"].ToString());
		}
		if (data.Keys.Contains ("total_gain_money")) {
			ShareGainTotal = int.Parse (data ["total_gain_money"].ToString());
		}

        if (data.Keys.Contains("my_skin"))
        {
            LitJson.JsonData lst = data["my_skin"];
            for (int k = 0; k < lst.Count; ++k)
            {
                AvatarsOwn.Add(int.Parse(lst[k].ToString()));
            }
        }

        // Avatar 0 is added every time, so it is owned even when my_skin is missing or empty.
        AvatarsOwn.Add(0);

        // A saved avatar that is not in the owned set falls back to avatar 0.
        if (!AvatarsOwn.Contains(currentAvatar_))
        {
            currentAvatar_ = 0;
        }

		Trace.Log ("OnGetUserInfo");
        // Listeners that show the name are notified only after the whole profile is filled.
        Messenger<string>.Broadcast(Message.UpdateNickname, NickName);
    }

	/// <summary>
	/// Refreshes money and share earnings only, and broadcasts each value only when it differs from
	/// the stored one.
	/// </summary>
	public void UpdateUserInfo() {
		NetworkService.Inst.SendMsg (NetworkMsgs.GetUserInfo, null, (data, error) => {
			// UpdateMoney raises UpdateCrystal only on change, so an unchanged balance sends no
			// message.
			UpdateMoney(int.Parse (data ["money"].ToString()));
			if (data.Keys.Contains ("today_gain_money")) {
				int v = int.Parse (data ["today_gain_money"].ToString());
				if (ShareGainToday != v) {
					ShareGainToday = v;
					Messenger<int>.Broadcast("UpdateGainToday", v);
				}
			}
			if (data.Keys.Contains ("total_gain_money")) {
				int v = int.Parse (data ["total_gain_money"].ToString());
				if (ShareGainTotal != v) {
					ShareGainTotal = v;
					Messenger<int>.Broadcast("UpdateGainTotal", v);
				}
			}
		});
	}

    public void UpdateScore(float percent, int kill)
    {
        // DeadMath is "free", any other mode "limit"; the mode's value also indexes the two-entry
        // best arrays.
        string mode = (CurrentGameMode == GameMode.DeadMath) ? "free" : "limit";
        int iMode = (int)CurrentGameMode;

        float bestPercent = BestPercent[iMode];
        // Read before sending; the log lines in the callbacks show these captured old values.
        float bestKill = BestKill[iMode];

		Trace.Log ("UpdatePercent " + percent + " " + bestPercent + " " + NeverDestroy.Inst);
        if(percent > bestPercent)
        {
            var dict = new Dictionary<string, string>();
            dict.Add("type", "percent");
            // Sent as integer ten-thousandths and truncated, so 0.45678 becomes 4567; this is the
            // reverse of the parsing in OnGetUserInfo.
            dict.Add("value", ((int)(percent * 10000)).ToString());
            dict.Add("mode", mode);

            NetworkService.Inst.SendMsg(NetworkMsgs.UpdateScore,dict, (data, error) =>
            {
                if (error == 0)
                {
                    Trace.Log("update best percent " + CurrentGameMode + " " + bestPercent + ">>" + percent);
                    // The local best changes only after the server accepts, in the mode it was
                    // sent for.
                    BestPercent[iMode] = percent;
                }
                
            });
        }
		
		Trace.Log ("UpdateKill " + kill + " " + bestKill);
        // Only a strictly higher count is sent; a count equal to the best sends nothing.
        if(kill > bestKill)
        {
            var dict = new Dictionary<string, string>();
            dict.Add("type", "kill");
            dict.Add("value", kill.ToString());
            dict.Add("mode", mode);

            NetworkService.Inst.SendMsg(NetworkMsgs.UpdateScore, dict, (data, error) =>
            {
                if (error == 0)
                {
                    BestKill[iMode] = kill;
                    Trace.Log("update best kill " + CurrentGameMode + " " + bestKill + ">>" + kill);
                }
            });
        }
    }

    public void GetRankList(GameMode mode, System.Action<LitJson.JsonData,int> callback)
    {
        // Maps DeadMath to free and every other mode to limit, as UpdateScore does, and the reply
        // goes straight to the caller's callback.
        string type = (mode == GameMode.DeadMath) ? "free" : "limit";
        NetworkService.Inst.SendMsg(NetworkMsgs.GetRankList, new Dictionary<string, string>
        { {"mode", type} }, callback);
    }

    public void SetNickame(string nickname) {
        NetworkService.Inst.SendMsg(NetworkMsgs.SetNickame, new Dictionary<string, string>
            {{"nickname", nickname}},
            (data,error) =>
            {
                // Error 0 applies the name and broadcasts it, 4 and 5 show messages, and other
                // codes do nothing visible.
                switch(error)
                {
                    case 0:
                        Toast.Show("修改成功！");
                        NickName = nickname;
                        Messenger<string>.Broadcast(Message.UpdateNickname, NickName);
                        break;
                    case 4:
                        Toast.Show("昵称已存在");
                        break;
                    case 5:
                        Toast.Show("您已经修改过昵称了，不能再修改了哦！");
                        break;
                }
            });
    }

	public void ChangeMoney(int change) {
		// Goes through UpdateMoney, so a change of 0 broadcasts nothing.
		UpdateMoney(Money + change);
	}

    public void UpdateMoney(int value) {
        if(Money != value) {
            Money = value;
            Messenger<int>.Broadcast("UpdateCrystal", value);
        }
    }

    public bool IsOwnAvatar(int v)
    {
        return AvatarsOwn.Contains(v);
    }

    /// <summary>
    /// Changes only the local set; nothing is sent to the server here.
    /// </summary>
    public void AddAvatar(int v)
    {
        AvatarsOwn.Add(v);
    }

}
