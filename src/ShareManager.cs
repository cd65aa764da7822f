/*
 * Builds ShareSDK web-page shares for the game and runs a third-party login, from a scene
 * component that registers itself as Inst on Awake. Both share entry points fill the same
 * ShareContent in executeShare, which points every link at a URL carrying the player's ShareID.
 * CreateCallback turns result handling into a handler that logs the outcome and runs an optional
 * success action.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using cn.sharesdk.unity3d;

public class ShareManager : MonoBehaviour
{

	static ShareManager inst_;

	[SerializeField]
	private ShareSDK ssdk;

	public static ShareManager Inst
	{
		get
		{
			return inst_;
		}
	}

	void Awake()
	{
		enabled = false;
		inst_ = this;
	}

	public string GetShareURL() {
		// Depends on PlayerManager having received the profile reply, which is what sets ShareID.
		return NetworkService.MsgUrl + "share?s=" + PlayerManager.Inst.ShareID;
	}

	public void ShareBattle(int rank, float area, int killed)
	{
		// rank is zero-based, so 0 shows as first; area is a fraction that P2 shows as a
		// percentage, 0.1234 as 12.34.
		string shareContent = string.Format("我在游戏中排名第{0:D}，占领土地{1:P2}，击杀人数{2:D}。不服来战！", rank + 1,area,killed);
		string shareMsg = "《抢地盘大作战》很好玩，一起来玩吧！";

		executeShare(shareContent, shareMsg);
	}

	public void Share(PlatformType type = PlatformType.Unknown)
	{
		string shareTitle = "我曾经是王者，后来被抢没了，老铁来吧并肩作战，称王没问题的！";
		string shareMsg = "《抢地盘大作战》多人在线，实时PK。跑马圈地，占地为王。";

		executeShare(shareTitle,shareMsg,type);
	}

	void executeShare(string shareTitle, string shareDesc, PlatformType type = PlatformType.Unknown) {
		string siteTitle = "抢地盘大作战";
		string shareUrl = GetShareURL();
		string icon = "http://cdn.gameserver.example/occupy/images/icon_256.png";

		ShareContent content = new ShareContent();

        content.SetText(shareDesc);
        content.SetImageUrl(icon);
        content.SetTitle(shareTitle);
        content.SetTitleUrl(shareUrl);
        content.SetSite(siteTitle);
        content.SetSiteUrl(shareUrl);
        content.SetUrl(shareUrl);
        content.SetComment(shareDesc);
		content.SetShareType(ContentType.Webpage);

		// Unknown opens the platform picker; any other type shares straight to that platform.
		if (type == PlatformType.Unknown)
		{
			ssdk.ShowPlatformList(null, content, 100, 100);
		}
		else
        {
			ssdk.ShareContent(type, content);
        }

		ssdk.shareHandler = CreateCallback(null, "share");
	}

	private ShareSDK.EventHandler CreateCallback(System.Action<System.Collections.Hashtable> OnSuccess, string tag)
	{
        Trace.Log(tag + " waiting");

		ShareSDK.EventHandler resultHandler = (reqID, state, type, result) =>
		{
			if (state == ResponseState.Success)
			{
				Trace.Log(tag + " result :" + MiniJSON.jsonEncode(result));

				if(OnSuccess != null) {
					OnSuccess (result);
				}
			}
			else if (state == ResponseState.Fail)
			{
				Trace.Log(tag + " fail! " + MiniJSON.jsonEncode(result));
			}
			else if (state == ResponseState.Cancel)
			{
				Trace.Log(tag + "cancel !");
			}
		};

		return resultHandler;
	}

	public void WeChatLogin(Action<Hashtable> OnGetUserInfo)
	{
        // A successful authorization triggers a user-info request for the same platform, and its
        // result reaches OnGetUserInfo through the showUserHandler set below.
        ssdk.authHandler = CreateCallback((result) =>
        {
			ssdk.GetUserInfo(PlatformType.QQ);

			Trace.Log(MiniJSON.jsonEncode(ssdk.GetAuthInfo(PlatformType.QQ)));
		}, "auth");

        ssdk.Authorize(PlatformType.QQ);

        ssdk.showUserHandler = CreateCallback((userInfo) =>
        {
            OnGetUserInfo(userInfo);
        }, "userinfo");
	}
}
