/*
 * Share panel showing a shortened share URL and today's and total share gains. While open, the
 * gain texts follow the UpdateGainToday and UpdateGainTotal messages. Its buttons share through
 * ShareManager or copy a message with the full URL to the clipboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCrystal : PanelBase
{
    public Text UrlText;
    public Text GainTotal;
    public Text GainToday;

    protected override void OnOpen()
    {
        // Needs a URL of at least 30 characters; the label shows those plus an ellipsis.
        UrlText.text = ShareManager.Inst.GetShareURL().Substring(0, 30) + "...";
        GainToday.text = PlayerManager.Inst.ShareGainToday.ToString();
        GainTotal.text = PlayerManager.Inst.ShareGainTotal.ToString();
        Messenger<int>.AddListener("UpdateGainToday", UpdateGainToday);
        Messenger<int>.AddListener("UpdateGainTotal", UpdateGainTotal);
        // Both listeners are registered before fresh user info is requested.
        PlayerManager.Inst.UpdateUserInfo();
    }

    private void UpdateGainToday(int v)
    {
        GainToday.text = v.ToString();
    }

    private void UpdateGainTotal(int v)
    {
        GainTotal.text = v.ToString();
    }

    protected override void OnClose()
    {
        Messenger<int>.RemoveListener("UpdateGainToday", UpdateGainToday);
        Messenger<int>.RemoveListener("UpdateGainTotal", UpdateGainTotal);
    }

    public void OnTapShare()
    {
        ShareManager.Inst.Share(cn.sharesdk.unity3d.PlatformType.Unknown);
    }

    public void OnTapCopy()
    {
        // The copied text is the fixed message followed by the full share URL, not the shortened
        // label.
        ClipboardManager.CopyToClipboard("我曾经是王者，后来被抢没了，老铁来吧并肩作战，称王没问题的！一起来玩《抢地盘大作战》吧！" + ShareManager.Inst.GetShareURL());
        Toast.Show("复制成功");
    }
}
