/*
 * Sends named requests to the game server as HTTP POST forms, inside coroutines hosted on
 * NeverDestroy, and hands the parsed JSON result to a callback. NetworkMsgs holds the request
 * names, and each name is appended to MsgUrl to form the endpoint. A non-zero "error" field
 * reaches the callback with null data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class NetworkMsgs
{
    public static string GetUserInfo = "getUserInfo";
    public static string UpdateScore = "updateScore";
    public static string GetRankList = "getRankList";
    public static string SetNickame = "setNickame";
    public static string ActivateCode = "activateCode";
    public static string GainInvitePrize = "gainInvitePrize";
    public static string ShopList = "shopList";
    public static string BuySkin = "buySkin";
}

public class NetworkService {
	
	public const string MsgUrl = "https://api.gameserver.example/GameEnclosure/";

    private string deviceID_;

    private static NetworkService inst_;

    private NetworkService() {
        // The device ID is MD5-hashed once here and sent as the skey field of every request.
        deviceID_ = StringUtil.GetMD5(DeviceID.Get());
		Trace.Log("deviceID initialized");
    }

    public static NetworkService Inst
    {
        get
        {
            if (inst_ == null)
            {
                inst_ = new NetworkService();
            }
            return inst_;
        }
    }

    bool IsResponseValid(WWW www) {
		if (www.error != null) {
		Trace.Log ("bad connection");
		return false;
		}

		if(string.IsNullOrEmpty(www.text)) {
		Trace.Log ("bad data");
		return false;
		}
		
		return true;
	}

    IEnumerator Send(string msgName, Dictionary<string,string> args, System.Action<LitJson.JsonData,int> callback) {

        // The waiting indicator stays up through the optional one-second slow-network delay and
        // the request, and is hidden before the response is checked.
        Waiting.Show();

		if (Trace.SlowNetwork) {
			yield return new WaitForSeconds(1.0f);
		}
		WWWForm form = new WWWForm();

        form.AddField("skey",deviceID_);
        if (args != null) {
            foreach (var e in args) {
                form.AddField(e.Key,e.Value);
            }
        }

        var www = new WWW(MsgUrl + msgName, form);

        yield return www;

        Waiting.Hide();

        if (!IsResponseValid(www))
        {
			// On a transport error or an empty body the callback is not called; confirming the popup
			// resends the same message in a new coroutine.
			ConfirmPopup.Show ("网络连接已断开，请稍后重试", () => {
                NeverDestroy.Inst.StartCoroutine(Send(msgName,args,callback));
			}, null, false);
            yield break;
        }

        Trace.Log("msg data: " + www.text);
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text);

        // The field is read through ToString, so it parses whether the server sends a number or a
        // numeric string.
        int error = int.Parse(jd["error"].ToString());
        if (error != 0)
        {
			callback(null, error);
			yield break;
        }

        // On success the callback gets the "data" member, or null when that member is absent,
        // together with error 0.
        callback(jd.Keys.Contains("data") ? jd["data"] : null, 0);
    }

    public void SendMsg(string msg, Dictionary<string,string> args, System.Action<LitJson.JsonData,int> callback) {
        // Without a NeverDestroy instance the request is dropped and the callback is never called.
        if (NeverDestroy.Inst)
        {
            NeverDestroy.Inst.StartCoroutine(Send(msg,args,callback));
        }
    }
}
