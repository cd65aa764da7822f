/*
 * Panel that writes its image sprite as a PNG under persistent data and passes the file to the
 * native album copy. It also sends a typed activation code to the server. A success reply adds the
 * returned money and records the activation; reply code 5 records it too; other handled codes only
 * show a toast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;

public class PanelAttention : PanelBase
{
    public Image Code2D;
    public Text InputExchangeCode;
    public InputField Input;

    protected override void OnOpen()
    {
        Input.text = string.Empty;
    }

    public void SaveToAlbum()
    {
        byte[] bytes = Code2D.sprite.texture.EncodeToPNG();
        string path = Application.persistentDataPath + "/code2d.png";
        Trace.Log("persistent " + path);
        File.WriteAllBytes(path, bytes);
        Native.CopyImageToAlbum(path);
    }

    public void AcquireCrystals()
    {
        // Checks the display Text rather than the InputField; empty text stops the request with a
        // toast.
        if(InputExchangeCode.text == string.Empty)
        {
            Toast.Show("请输入激活码");
            return;
        }

        NetworkService.Inst.SendMsg(NetworkMsgs.ActivateCode, new Dictionary<string, string>()
        {
            {"code", InputExchangeCode.text},
        }, (JsonData data, int error) =>
        {
            // The input is cleared for every reply, including codes not handled below.
            Input.text = string.Empty;
            if (error == 4)
            {
                Toast.Show("激活码已使用");
            } else if(error == 5)
            {
                Toast.Show("您已经使用过激活码了");
                saveState();
            } else if(error == 7)
            {
                Toast.Show("激活码不存在");
            } else if(error == 0)
            {
                // The amount is parsed from the reply's money field and added through ChangeMoney.
                int money = int.Parse(data["money"].ToString());
                Toast.Show("恭喜您获得" + money + "金币");
                PlayerManager.Inst.ChangeMoney(money);
                saveState();
            }
        });
    }

    /// <summary>
    /// Stores 1 under actived-code in PlayerPrefs and broadcasts ActivedCode for listeners.
    /// </summary>
    private void saveState()
    {
        PlayerPrefs.SetInt("actived-code", 1);
        Messenger.Broadcast(Message.ActivedCode);
    }
}
