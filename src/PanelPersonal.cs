/*
 * Personal panel showing the player's nickname. One button opens the nickname editor page; the
 * other starts a login whose returned user info replaces the nickname and supplies a portrait URL
 * to load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelPersonal : PanelBase
{
    [SerializeField]
    private Text nickname_;
    [SerializeField]
    private Image portrait_;

    protected override void OnOpen()
    {
        nickname_.text = PlayerManager.Inst.NickName;
    }

    public void OnTapWechat()
    {
        UIMgr.Inst.Show(UIMgr.PagePersonal2);
    }

    public void OnTapQQ()
    {
        ShareManager.Inst.WeChatLogin(OnGetUserInfo);
    }

    void OnGetUserInfo(Hashtable data)
    {
        nickname_.text = (string)data["nickname"];
        StartCoroutine(LoadPortrait((string)data["figureurl_qq_2"]));
    }

    IEnumerator LoadPortrait(string url)
    {
        Trace.Log("load portrait:" + url);
        WWW www = new WWW(url);
        yield return www;
        // A failed download keeps the portrait shown.
        if (www.error != null)
        {
            yield break;
        }
        Trace.Log(www.text);
        Trace.Log(www.texture.ToString());

        // The sprite uses the 100 by 100 region at the texture's lower-left corner, pivoted at its
        // center, whatever the size of the downloaded image.
        var sp = Sprite.Create(www.texture, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        portrait_.sprite = sp;
    }
}
