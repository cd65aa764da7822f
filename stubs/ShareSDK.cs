// Plain stand-in for the share and sign-in SDK (cn.sharesdk.unity3d; not its code): nothing is
// sent anywhere. Each call answers its handler with Success on a later frame, as the real SDK
// answers after the platform returns: a share with the content it was given, sign-in with the
// stand-in's test user, whose portrait is a blank 100x100 PNG beside the build.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// Keeps share content in a hashtable and answers share, sign-in and user-info calls through
    /// the matching handler field one frame later, numbering each request. The handler is read only
    /// when answering, so one assigned after the call still runs. ShowPlatformList ignores its
    /// platforms and position and shares to WeChat.
    /// </summary>
    public enum PlatformType { Unknown = 0, WeChat = 22, QQ = 24 }

    public enum ContentType { Auto = 0, Text = 1, Image = 2, Webpage = 4 }

    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public class ShareContent
    {
        Hashtable fields_ = new Hashtable();

        public void SetText(string v) { fields_["text"] = v; }
        public void SetImageUrl(string v) { fields_["imageUrl"] = v; }
        public void SetTitle(string v) { fields_["title"] = v; }
        public void SetTitleUrl(string v) { fields_["titleUrl"] = v; }
        public void SetSite(string v) { fields_["site"] = v; }
        public void SetSiteUrl(string v) { fields_["siteUrl"] = v; }
        public void SetUrl(string v) { fields_["url"] = v; }
        public void SetComment(string v) { fields_["comment"] = v; }
        public void SetShareType(ContentType v) { fields_["type"] = (int)v; }

        internal Hashtable Fields { get { return (Hashtable)fields_.Clone(); } }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public const string TestUserNickname = "QQ测试用户";

        public EventHandler shareHandler;
        public EventHandler authHandler;
        public EventHandler showUserHandler;

        int reqID_;

        IEnumerator Answer(Func<EventHandler> handler, PlatformType type, Hashtable data)
        {
            int id = ++reqID_;
            yield return null;
            if (handler() != null) handler()(id, ResponseState.Success, type, data);
        }

        public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            ShareContent(PlatformType.WeChat, content);
        }

        public void ShareContent(PlatformType platform, ShareContent content)
        {
            Debug.Log("[share] " + platform + ": " + content.Fields["title"]);
            StartCoroutine(Answer(() => shareHandler, platform, content.Fields));
        }

        public void Authorize(PlatformType platform)
        {
            StartCoroutine(Answer(() => authHandler, platform, GetAuthInfo(platform)));
        }

        public Hashtable GetAuthInfo(PlatformType platform)
        {
            return new Hashtable { { "userID", "test-user" }, { "userName", TestUserNickname } };
        }

        public void GetUserInfo(PlatformType platform)
        {
            string portrait = new Uri(Path.Combine(AppContext.BaseDirectory, "portrait.png")).AbsoluteUri;
            StartCoroutine(Answer(() => showUserHandler, platform,
                new Hashtable { { "nickname", TestUserNickname }, { "figureurl_qq_2", portrait } }));
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) { return LitJson.JsonMapper.ToJson(json); }
    }
}
