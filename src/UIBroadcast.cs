/*
 * Scrolls a randomly assembled message across a banner, then waits a random time before the next
 * one; it starts hidden, with a 3 s wait.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBroadcast : MonoBehaviour {
    public Text Label;

    int HWidth = 282;
    string[] slogans = { "完成首杀,第一滴血!", "完成三连斩,锋芒毕露!", "完成四连斩,杀人如麻!", "完成六连斩,主宰比赛!", "完成七连斩,横扫千军!", "完成八连斩,天下无双!" };
    bool playing_;
    float delay_;

    void Start()
    {
        GOUtil.SetActiveChildren(transform, false);
        delay_ = 3;
    }

    void AddOne()
    {
        string[] nicknames = NameController.GetNicknames();
        string nick = nicknames[UnityEngine.Random.Range(0, nicknames.Length)];

        // A random nickname in yellow rich text, followed by a random slogan.
        string content = string.Format("<color=yellow>{0}</color>{1}",
            nick,
            slogans[UnityEngine.Random.Range(0, slogans.Length)]
            );

        Label.text = content;
        Label.rectTransform.anchoredPosition = new Vector2(HWidth, 0);
        playing_ = true;

        GOUtil.SetActiveChildren(transform, true);
    }
	
	// Update is called once per frame
    void Update()
    {
        if (playing_)
        {
            Vector2 pos = Label.rectTransform.anchoredPosition;
            pos.x -= Time.deltaTime * 140;
            Label.rectTransform.anchoredPosition = pos;

            // The label starts at x = 282 and moves left 140 units per second until x drops below
            // -282 minus its preferred width. With a width of 400 it ends below -682, after about
            // 6.9 s.
            if (pos.x < -HWidth - Label.preferredWidth)
            {
                playing_ = false;
                // The integer Range gives a whole 0 to 3 seconds. A 0 leaves the banner shown, and
                // the next message starts on the following frame.
                delay_ = UnityEngine.Random.Range(0, 4);
                if (delay_ > 0.5)
                {
                    GOUtil.SetActiveChildren(transform, false);
                }
            }
        }
        else
        {
            delay_ -= Time.deltaTime;
            if (delay_ < 0)
            {
                AddOne();
            }
        }
    }
}
