/*
 * On-screen debug log: every message goes to Debug.Log. When valid_ is set, each message is also
 * appended to a Text, or cached while no Trace object exists and flushed in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trace : MonoBehaviour
{
    private static Trace inst_ = null;

    private Text text_;

    private static string cache_ = string.Empty;

    static bool valid_ = false;

    public static bool SlowNetwork;

    void Awake()
    {
        inst_ = this;
        text_ = GetComponent<Text>();
        if (cache_ != string.Empty)
        {
            text_.text += cache_;
            cache_ = string.Empty;
        }
        // When on-screen logging is off, the overlay deactivates itself.
        if (!valid_)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        inst_ = null;
    }

    public static void Log(string s)
    {
        if (valid_)
        {
            if (!inst_)
            {
                cache_ += "\n" + s;
            }
            else
            {
                var t = inst_.text_;
                t.text += "\n" + s;
                // Once the text no longer fits its rect, it is wiped rather than scrolled, so only
                // recent lines stay.
                if (t.preferredHeight > t.rectTransform.rect.height)
                {
                    t.text = string.Empty;
                }
            }
        }
        Debug.Log(s);
    }

    public static string Text
    {
        get
        {
            // Needs a live Trace object.
            return inst_.text_.text;
        }
    }

    public static void Clear()
    {
        inst_.text_.text = string.Empty;
    }

    public static void CopyToClipboard()
    {
        ClipboardManager.CopyToClipboard(Text);
    }
}
