/*
 * Panel navigator: Awake registers each child panel by its object name, except "Others", and
 * deactivates it, and Start opens the index page. A stack records the path so that Close returns
 * to the previous panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIMgr : MonoBehaviour
{
    public static string PageIndex = "Index";
    public static string PagePersonal = "Personal";
    public static string PagePersonal2 = "Personal2";
    public static string PageGuide = "Guide";
    public static string PageAttention = "Attention";
    public static string PageCrystal = "Crystal";
    public static string PageAvatar = "Avatar";
    public static string PageRank = "Rank";
    public static string PageSettings = "Settings";
    public static string PageInvite = "Invite";

    private static UIMgr inst_;

	/// <summary>
	/// The Page names above must match these child names for those panels to be shown.
	/// </summary>
	private Dictionary<string, PanelBase> dic_ = new Dictionary<string, PanelBase>();
    private Stack<PanelBase> history_ = new Stack<PanelBase>();

	void Awake()
	{
        inst_ = this;

        foreach (Transform t in transform)
        {
            if (t.name != "Others")
            {
                dic_[t.name] = t.GetComponent<PanelBase>();
                t.gameObject.SetActive(false);
            }
        }
	}
    
	void Start ()
    {
        Show(PageIndex);
	}

    public static UIMgr Inst
    {
        get
        {
            return inst_;
        }
    }

    #region methods


    /// <summary>
    /// Unknown names are logged and ignored; otherwise the current top panel is hidden, not closed,
    /// and the new panel is pushed and opened.
    /// </summary>
    public void Show(string name)
    {
        if(!dic_.ContainsKey(name))
        {
            Trace.Log("invalid panel name:" + name);
            return;
        }
        if(history_.Count > 0)
        {
            history_.Peek().Hide();
        }
        history_.Push(dic_[name]);
        history_.Peek().Open();
    }

    public void Close()
    {
        if (history_.Count > 0)
        {
            // The top panel is closed and removed, and the one beneath it is shown again.
            history_.Pop().Close();
            if (history_.Count > 0)
            {
                history_.Peek().Show();
            }
        }
    }

    #endregion

    private void OnDestroy()
    {
        // Closes every panel still on the stack when the manager is destroyed.
        while(history_.Count > 0)
        {
            history_.Pop().Close();
        }
    }
}
