/*
 * Avatar shop panel. On the first open it requests prices, then gives each AvatarManager item a
 * price and an ownership flag. It builds one PanelAvatarItem per item from an asset bundle and
 * splits them into two tab lists. Only the selected list is shown. LayoutItems places both lists
 * on a Cols-wide grid and sizes the container to the selected one. A purchase moves an item from
 * list 0 to list 1, and switching the used avatar refreshes the old and new cells. While open, the
 * money text follows the UpdateCrystal message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PanelAvatar : PanelBase
{
    [SerializeField]
    private Text money_;
    
    /// <summary>
    /// Avatar ID to price; null means no request has been sent yet or the last one failed.
    /// </summary>
    private Dictionary<int, int> avatarPrices_;

    public Button[] Buttons;
    /// <summary>
    /// Index into Buttons and tabItems_ of the visible tab; starts at 0, the not-owned list.
    /// </summary>
    private int selectedIndex_ = 0;
    public TabUnderline TabUnderLine;

    private PanelAvatarItem avatarItemUsing_;

    public RectTransform ItemsContainer;
    public GameObject Item;
    /// <summary>
    /// Two lists filled by InitItems: [0] items not owned, [1] owned items.
    /// </summary>
    private List<PanelAvatarItem>[] tabItems_;
    /// <summary>
    /// Grid metrics in canvas units: cells are ItemW by ItemH, with GapX and GapY as margins and
    /// gaps, and Cols cells per row.
    /// </summary>
    private float GapY = 27;
    private float GapX = 27;
    private float ItemH = 276;
    private float ItemW = 210;
    private int Cols = 5;

    private AssetBundle bundle_;

    protected override void OnOpen()
    {
        // Shows the cached money at once; later UpdateCrystal messages replace it while the panel
        // is open.
        money_.text = PlayerManager.Inst.Money.ToString();
        Messenger<int>.AddListener("UpdateCrystal", OnMoneyUpdate);
        // Prices are requested once per panel lifetime, or again after a failed reply; the empty
        // dictionary marks the request as sent.
        if(avatarPrices_ == null)
        {
            avatarPrices_ = new Dictionary<int, int>();
            NetworkService.Inst.SendMsg(NetworkMsgs.ShopList, null, OnLoadPrices);
        }

        PlayerManager.Inst.UpdateUserInfo();
    }

    protected override void OnClose()
    {
        Messenger<int>.RemoveListener("UpdateCrystal", OnMoneyUpdate);
    }

    private void OnMoneyUpdate(int v)
    {
        money_.text = v.ToString();
    }

    private void OnLoadPrices(JsonData data, int error)
    {
        // A failed or empty reply leaves the shop empty and lets the next open ask again.
        if (error != 0 || data == null)
        {
            avatarPrices_ = null;
            return;
        }

        // Each reply key is an avatar ID string and each value a price; both are parsed as ints.
        foreach(string key in data.Keys)
        {
            avatarPrices_[int.Parse(key)] = int.Parse(data[key].ToString());
        }

        foreach(var v in AvatarManager.Inst.Items)
        {
            // Items with a server price get ownership from PlayerManager; unlisted items get price
            // -1, and among them only ID 0 counts as owned.
            if(avatarPrices_.ContainsKey(v.ID))
            {
                v.Price = avatarPrices_[v.ID];
                v.Own = PlayerManager.Inst.IsOwnAvatar(v.ID);
            }
            else
            {
                v.Price = -1;
                v.Own = v.ID == 0;
            }
        }
        InitItems();
    }

    public void OnSelectTab(int i)
    {
        // Tabs do nothing until the price reply has built the items.
        if (tabItems_ == null)
        {
            return;
        }

        Buttons[i].interactable = false;
        Buttons[selectedIndex_].interactable = true;

        TabUnderLine.Position = (Buttons[i].transform as RectTransform).anchoredPosition;
        foreach(var v in tabItems_[selectedIndex_])
        {
            v.gameObject.SetActive(false);
        }

        foreach (var v in tabItems_[i])
        {
            v.gameObject.SetActive(true);
        }

        // Ceiling division: 11 items with Cols 5 give 10/5+1 = 3 rows and a height of
        // 3*(27+276)+27 = 936; an empty list still gives (−1)/5+1 = 1 row.
        int rows = (tabItems_[i].Count - 1) / Cols + 1;
        ItemsContainer.sizeDelta = new Vector2(0, rows * (GapY + ItemH) + GapY);

        selectedIndex_ = i;
    }

    private void InitItems()
    {
        // Loaded from StreamingAssets on each InitItems run; Unload(false) comes after every
        // SetData, so the sprites already taken from the bundle stay in use.
        bundle_ = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/avatars");

        tabItems_ = new List<PanelAvatarItem>[2];
        var notOwn = tabItems_[0] = new List<PanelAvatarItem>();
        var own = tabItems_[1] = new List<PanelAvatarItem>();
        var ias = PlayerManager.Inst.AvatarsOwn;
        // Adds 0 to the collection AvatarsOwn returns, so ID 0 is sorted into the owned tab.
        ias.Add(0);

        foreach (var v in AvatarManager.Inst.Items)
        {
            PanelAvatarItem item = Instantiate(Item, ItemsContainer).GetComponent<PanelAvatarItem>();
            item.SetData(v, bundle_);

            if (ias.Contains(v.ID))
            {
                own.Add(item);
                // Owned cells start hidden because tab 0 is the one shown first.
                item.gameObject.SetActive(false);
            }
            else
            {
                notOwn.Add(item);
            }
        }

        bundle_.Unload(false);

        LayoutItems();
    }

    public void OnBuyAvatar(PanelAvatarItem item)
    {
        // The bought cell moves to the owned list and stays hidden until that tab is selected;
        // LayoutItems then closes the gap it left.
        tabItems_[0].Remove(item);
        tabItems_[1].Add(item);
        item.gameObject.SetActive(false);
        LayoutItems();
    }

    public void SwitchUsingAvatar(int to)
    {
        // Only the cells for the previous and new IDs refresh, which is enough because UpdateData
        // reads CurrentAvatar to pick the in-use label.
        int from = PlayerManager.Inst.CurrentAvatar;
        PlayerManager.Inst.CurrentAvatar = to;
        foreach(var i in tabItems_[1])
        {
            if (i.Data.ID == from)
                i.UpdateData();
            else if (i.Data.ID == to)
                i.UpdateData();
        }
    }

    private void LayoutItems()
    {
        for(int i = 0; i < 2; i++)
        {
            int n = 0;
            foreach(var v in tabItems_[i])
            {
                var rt = v.gameObject.transform as RectTransform;
                rt.localScale = Vector3.one;
                // n counts within one list, so each tab fills its own grid from the top left; item
                // 7 is column 2, row 1, at x = 27+237*2 = 501 and y = −27−303 = −330.
                int x = n % Cols;
                int y = n / Cols;
                rt.anchoredPosition = new Vector2(GapX + (GapX + ItemW) * x, -GapY - (GapY + ItemH) * y);

                ++n;
            }
        }

        int rows = (tabItems_[selectedIndex_].Count - 1) / Cols + 1;
        ItemsContainer.sizeDelta = new Vector2(0, rows * (GapY + ItemH) + GapY);
    }
}
