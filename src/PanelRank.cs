/*
 * Leaderboard panel with two game modes and two categories. Each open fetches a mode's ranking at
 * most once and caches the reply. It builds one row list per mode and category, shows only the
 * selected list and sizes the scroll container to fit it.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
 * 排行榜
 */
public class PanelRank : PanelBase
{
    public RectTransform Container;
    public GameObject Item;

    public int ItemHeight = 100;
    public int ItemsGap = 10;

    /// <summary>
    /// Indexed by mode, then category, so GameMode values are used here as 0 or 1; each list keeps
    /// its row objects between opens.
    /// </summary>
    List<GameObject>[,] itemsList_ = new List<GameObject>[2, 2];
    /// <summary>
    /// Set when a reply arrives for a mode, so each of that mode's two lists rebuilds from the new
    /// data the next time it is displayed.
    /// </summary>
    bool[,] itemsDirty_ = new bool[2, 2];

    bool[] dataRequested_ = new bool[2];
    JsonData[] data_ = new JsonData[2];
    List<GameObject> itemsPrevious_;

    GameMode mode_;
    Category category_;

    public enum Category
    {
        Percent,
        Kill,
    }

    protected override void OnOpen()
    {
        for (int i = 0; i < 2; ++i)
        {
            dataRequested_[i] = false;
            data_[i] = null;
        }
        TryRequestData(mode_);
    }

    bool TryRequestData(GameMode mode)
    {
        var iMode = (int)mode;
        // Returns false without sending a request when this mode was already requested since the
        // last open, even if the reply is still pending.
        if (dataRequested_[iMode])
        {
            return false;
        }
        dataRequested_[iMode] = true;
        PlayerManager.Inst.GetRankList(mode,
        (JsonData data, int error) =>
        {
            data_[iMode] = data;
            itemsDirty_[iMode, 0] = true;
            itemsDirty_[iMode, 1] = true;
            // A reply for a mode that is no longer selected only marks it dirty; its lists are
            // built when the user switches back.
            if (mode_ == mode)
            {
                UpdateItems();
            }
        });
        return true;
    }

    public void SwitchMode(int v)
    {
        GameMode mode = (GameMode)v;
        if (mode_ == mode)
        {
            return;
        }
        mode_ = mode;
        // A new request refreshes the view from its callback; otherwise the cached data or the
        // existing rows are shown now.
        if (TryRequestData(mode))
        {
            return;
        }
        UpdateItems();
    }

    public void SwitchCategory(int c)
    {
        Category category = (Category)c;
        if (category_ == category)
        {
            return;
        }
        category_ = category;
        UpdateItems();
    }

    void UpdateItems()
    {
        int iMode = (int)mode_;
        int icategory = (int)category_;
        var data = data_[iMode];
        // A reopen clears the data but not the dirty flags, so a dirty list waits for the reply to be
        // rebuilt.
        var dirty = data != null && itemsDirty_[iMode, icategory];
        if (dirty)
        {
            itemsDirty_[iMode, icategory] = false;
        }
        var items = itemsList_[iMode, icategory];
        if (items == null)
        {
            items = itemsList_[iMode, icategory] = new List<GameObject>();
        }
        // The data holds one array per category, under "percent" and "kill"; while no data exists,
        // the list's earlier rows are shown unchanged.
        SetItemsForData(items, data == null ? null : data[(category_ == Category.Percent ? "percent" : "kill")], dirty);
    }

    void SetItemsForData(List<GameObject> items, JsonData data,bool dirty)
    {
        // Switching to another list hides the rows of the list shown before.
        if (itemsPrevious_ != null && itemsPrevious_ != items)
        {
            itemsPrevious_.ForEach(obj =>
            {
                obj.SetActive(false);
            });
        }
        itemsPrevious_ = items;
        if (!dirty)
        {
            items.ForEach(obj =>
            {
                obj.SetActive(true);
            });
        }
        else
        {
            for (int i = 0; i < data.Count; ++i)
            {
                bool exist = items.Count > i;
                Image image;
                if (exist)
                {
                    image = items[i].GetComponent<Image>();
                    image.gameObject.SetActive(true);
                }
                else
                {
                    image = Instantiate(Item, Container.transform).GetComponent<Image>();
                    image.transform.localScale = Vector3.one;
                    // Rows stack downward: row i sits at -i*(height+gap)-gap, so with 100 and 10,
                    // row 2 is at -230.
                    image.rectTransform.anchoredPosition = new Vector2(0, -i * (ItemHeight + ItemsGap) - ItemsGap);
                    items.Add(image.gameObject);
                }

                image.GetComponent<PanelRankItem>()
                    .SetRankAndData(i, category_, data[i]);
            }

            // Rows beyond a shorter ranking are removed, so they neither show nor count in the height.
            for (int i = data.Count; i < items.Count; ++i)
            {
                Destroy(items[i]);
            }
            items.RemoveRange(data.Count, items.Count - data.Count);
        }


        // The height covers all rows plus a trailing gap: five rows with the defaults give
        // 110*5+10 = 560.
        Container.sizeDelta = new Vector2(Container.sizeDelta.x, (ItemHeight + ItemsGap) * items.Count + ItemsGap);
    }
}
