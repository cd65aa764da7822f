/*
 * Nickname editor: it starts with the current name and rejects an empty or unchanged entry with a
 * toast. Otherwise it asks for confirmation before passing the new name to PlayerManager.
 */
using UnityEngine.UI;

public class PanelPersonal2 : PanelBase
{
    public InputField NameInput;

    protected override void OnOpen()
    {
        NameInput.text = PlayerManager.Inst.NickName;
    }

    public void OnTapAlter()
    {
        if(NameInput.text == null || NameInput.text == string.Empty)
        {
            Toast.Show("昵称不能为空");
        }
        else if(NameInput.text == PlayerManager.Inst.NickName)
        {
            Toast.Show("请输入新的昵称");
        }
        else
        {
            ConfirmPopup.Show("您只能修改一次昵称，是否继续？",
                () => {
                    PlayerManager.Inst.SetNickame(NameInput.text);
                }, null, true);
        }
        
    }
}
