/*
 * Invite panel: on open it clears the input and fills the description template with the player's
 * nickname. Its buttons share to QQ or WeChat, and claiming a prize sends the typed friend
 * nickname to the server and reports the reply with a toast.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

/*
 * 邀请好友
 */
public class PanelInvite : PanelBase
{
    public InputField Input;

    public Text Desc;

    private string descFormat_;

    protected override void OnOpen()
    {
        Input.text = string.Empty;
        // Desc.text is the format template with {0} for the nickname; it is kept from the first open,
        // so each open fills in the current nickname.
        if (descFormat_ == null)
        {
            descFormat_ = Desc.text;
        }
        Desc.text = string.Format(descFormat_, PlayerManager.Inst.NickName);
    }

    public void InviteQQ()
    {
        ShareManager.Inst.Share(cn.sharesdk.unity3d.PlatformType.QQ);
    }

    public void InviteWechat()
    {
        ShareManager.Inst.Share(cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    public void AcquirePrize()
    {
        // An empty nickname is refused locally with a toast, and no request is sent.
        if(Input.text == string.Empty)
        {
            Toast.Show("请输入好友的游戏昵称");
        }
        else
        {
            NetworkService.Inst.SendMsg(NetworkMsgs.GainInvitePrize,
                new Dictionary<string, string>()
                {
                    { "inickname",Input.text }
                },
                (JsonData data, int error) =>
                {
                    // Server error codes 4, 7 and 6 each show their own message; 0 is success, and
                    // any other code shows nothing.
                    switch (error)
                    {
                        case 4:
                            {
                                Toast.Show("你已经领取过了，不能再领取了哦！");
                                break;
                            }
                        case 7:
                            {
                                Toast.Show("玩家不存在");
                                break;
                            }
                        case 6:
                            {
                                Toast.Show("参数错误");
                                break;
                            }
                        default:
                            {
                                if (error == 0)
                                {
                                    // On success the input is cleared, and the reply's "money"
                                    // field, parsed as an integer, is shown as the coins received.
                                    Input.text = string.Empty;
                                    int value = int.Parse(data["money"].ToString());
                                    Toast.Show("领取成功，恭喜您获得" + value + "金币");
                                }
                                break;
                            }
                    }
                });
        }      
    }
}
