/*
 * Main menu panel: while open it listens for nickname changes and code activation. It hides the
 * attention button once a code is active and repositions the button column so the remaining
 * buttons close the gap. Its buttons open named panels or start a game mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelIndex : PanelBase
{
    [SerializeField]
    private Text nickname_;
    public Button BtnAttention;
    public RectTransform[] BtnsColumn;

    private Vector2[] BtnsPostions;

    protected override void OnOpen()
    {
        Messenger<string>.AddListener(Message.UpdateNickname, OnUpdateNickname);
        Messenger.AddListener(Message.ActivedCode, HideBtnAttention);
        nickname_.text = PlayerManager.Inst.NickName;

        if (PlayerPrefs.HasKey("actived-code"))
        {
            HideBtnAttention();
        }
    }

    void LayoutColumnBtns()
    {
        // The first call records each button's original position as the slots to fill; later calls
        // reuse them.
        if (BtnsPostions == null)
        {
            BtnsPostions = new Vector2[3];
            for (int j = 0; j < BtnsColumn.Length; ++j)
            {
                BtnsPostions[j] = BtnsColumn[j].anchoredPosition;
            }
        }

        // k counts the hidden buttons met so far, and each button moves up k slots. Example: if
        // button 0 is hidden, buttons 1 and 2 take slots 0 and 1.
        int k = 0;
        for (int i = 0; i < BtnsColumn.Length; ++i)
        {
            int index = i - k;
            BtnsColumn[i].anchoredPosition = BtnsPostions[index];
            if (!BtnsColumn[i].gameObject.activeSelf)
            {
                ++k;
            }
        }
    }

    void HideBtnAttention()
    {
        BtnAttention.gameObject.SetActive(false);
        LayoutColumnBtns();
    }

    protected override void OnClose()
    {
        Messenger<string>.RemoveListener(Message.UpdateNickname, OnUpdateNickname);
        Messenger.RemoveListener(Message.ActivedCode, HideBtnAttention);
    }

    void OnUpdateNickname(string name)
    {
        nickname_.text = name;
    }

    public void OnShowPanel(string name)
    {
        UIMgr.Inst.Show(name);
    }

    public void OnStartPlay(int mode)
    {
        PlayerManager.Inst.CurrentGameMode = (GameMode)mode;
        Trace.Log("GameMode:" + (GameMode)mode);
		SceneManager.LoadScene((int)SceneIndex.Game, LoadSceneMode.Single);
    }
}
