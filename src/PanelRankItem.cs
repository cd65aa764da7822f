/*
 * One leaderboard row: it finds its six child widgets by position and shows a medal sprite for the
 * top ranks or a number for the rest. It fills in the name and either the kill count or the
 * percentage from a two-element entry.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PanelRankItem : MonoBehaviour
{
    private Image rankIcon_;
    private Text rankText_;
    private Image portrait_;
    private Text name_;
    private Text label_;
    private Text value_;

    public Sprite[] RankSprites;

    void Awake()
    {
        enabled = false;
        if (rankIcon_ == null)
        {
            rankIcon_ = transform.GetChild(0).GetComponent<Image>();
            rankText_ = transform.GetChild(1).GetComponent<Text>();
            portrait_ = transform.GetChild(2).GetComponent<Image>();
            name_ = transform.GetChild(3).GetComponent<Text>();
            label_ = transform.GetChild(4).GetComponent<Text>();
            value_ = transform.GetChild(5).GetComponent<Text>();
        }
    }

    public void SetRankAndData(int i, PanelRank.Category category, JsonData data)
    {
        // Lets a row be filled even if its Awake has not run yet.
        if (rankIcon_ == null)
        {
            Awake();
        }
        // The index i is zero-based: with three sprites, indexes 0 to 2 get sprites and index 3
        // shows "4".
        if (i < RankSprites.Length)
        {
            rankIcon_.gameObject.SetActive(true);
            rankText_.gameObject.SetActive(false);

            rankIcon_.sprite = RankSprites[i];
        }
        else
        {
            rankIcon_.gameObject.SetActive(false);
            rankText_.gameObject.SetActive(true);

            rankText_.text = (i + 1).ToString();
        }

        name_.text = (string)data[0];
        if (category == PanelRank.Category.Kill)
        {
            label_.text = "击杀：";
            value_.text = ((int)data[1]).ToString();
        }
        else
        {
            // The percent value is stored in hundredths of a percent: 2550 becomes 0.255, shown as
            // about 25.5 percent.
            value_.text = string.Format("{0:P}", (int)data[1] / 10000.0f);
        }
    }
}
