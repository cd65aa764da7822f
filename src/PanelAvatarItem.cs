/*
 * One shop cell. Awake caches its four child parts by index and finds the panel through the
 * PanelAvatar tag. SetData takes the item data and its sprite from the bundle, and UpdateData
 * draws either the price or the owned state. A click asks for confirmation, then either switches
 * the used avatar through the panel or sends a buy request. A successful purchase updates money
 * and ownership and hands the cell to the panel's owned list. The ID 0 cell cycles its icon colour
 * while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PanelAvatarItem : MonoBehaviour
{
    private PanelAvatar panelAvatar_;
    private AvatarManager.AvatarItemData data_;
    private Image priceIcon_;
    private Text priceTxt_;
    private Image avatarIcon_;
    private Text ownTag_;
    private Button btn_;

    public AvatarManager.AvatarItemData Data { get { return data_; } }

    private void Awake()
    {
        btn_ = GetComponent<Button>();
        btn_.onClick.AddListener(OnClick);
        // Child order matters: 0 price icon, 1 price text, 2 avatar icon, 3 owned tag.
        priceIcon_ = transform.GetChild(0).GetComponent<Image>();
        priceTxt_ = transform.GetChild(1).GetComponent<Text>();
        avatarIcon_ = transform.GetChild(2).GetComponent<Image>();
        ownTag_ = transform.GetChild(3).GetComponent<Text>();

        // Cells are created by PanelAvatar, so a tagged panel is present when Awake runs.
        panelAvatar_ = GameObject.FindWithTag("PanelAvatar").GetComponent<PanelAvatar>();
    }

    private void OnClick()
    {
        // Owned cells offer a switch; the others offer a purchase at data_.Price. The equipped
        // cell does not reach here, because UpdateData makes its button non-interactable.
        if(data_.Own)
        {
            ConfirmPopup.Show("是否切换为该皮肤？", () =>
            {
                panelAvatar_.SwitchUsingAvatar(data_.ID);
            }, null, true);
        }
        else
        {
            ConfirmPopup.Show(string.Format("是否花费{0:D}金币购买该皮肤？", data_.Price), SendMsg, null, true);
        }
    }

    private void SendMsg()
    {
        NetworkService.Inst.SendMsg(NetworkMsgs.BuySkin, new Dictionary<string, string>()
                {
                    {"sid", data_.ID.ToString() }
                }, (JsonData data, int error) =>
                {
                    // Codes 4, 5 and 7 only show a toast; any other nonzero code is ignored.
                    switch (error)
                    {
                        case 4:
                            Toast.Show("金币不足");
                            break;
                        case 5:
                            Toast.Show("已经购买过了，不能重复购买哦！");
                            break;
                        case 7:
                            Toast.Show("皮肤不存在");
                            break;
                        case 0:
                            Toast.Show("购买成功");
                            // On success the reply's money goes to UpdateMoney and the ID is added
                            // to the owned set. The cell is redrawn before the panel moves it to
                            // the owned list.
                            PlayerManager.Inst.UpdateMoney(int.Parse(data["money"].ToString()));
                            PlayerManager.Inst.AddAvatar(data_.ID);
                            data_.Own = true;
                            UpdateData();
                            panelAvatar_.OnBuyAvatar(this);
                            break;
                    }
                });
    }

    private void OnEnable()
    {
        // The first enable comes during Instantiate, before SetData, with data_ still null.
        // Deactivating the object stops the coroutine, so each later enable of the ID 0 cell
        // starts a new one.
        if (data_ != null && data_.ID == 0)
        {
            StartCoroutine(ChangeColors());
        }
    }

    public void SetData(AvatarManager.AvatarItemData data, AssetBundle bundle)
    {
        data_ = data;
        avatarIcon_.sprite = bundle.LoadAsset<Sprite>(data.AssetPath);

        UpdateData();
    }

    private IEnumerator ChangeColors()
    {
        Color[] colors = ActorColor.GetColors();

        // Every 0.6 s the icon steps through colors from index 1, wrapping back to 1, so index 0
        // is never used; with 4 colours the order is 1, 2, 3, 1, ...
        for (int i = 1; ; )
        {
            yield return new WaitForSeconds(0.6f);

            if (i >= colors.Length)
                i = 1;

            avatarIcon_.color = colors[i++];
        }
    }
    
    public void UpdateData()
    {
        if(data_.Own)
        {
            // Owned cells hide the price and show the tag; the one equal to CurrentAvatar is made
            // non-interactable and labelled as in use.
            priceTxt_.enabled = priceIcon_.enabled = false;
            ownTag_.enabled = true;
            bool equiped = data_.ID == PlayerManager.Inst.CurrentAvatar;
            btn_.interactable = !equiped;
            ownTag_.text = equiped ? "使用中" : "已拥有";
        }
        else
        {
            priceTxt_.text = data_.Price.ToString();
            priceTxt_.enabled = priceIcon_.enabled = true;
            ownTag_.enabled = false;
        }
    }
}
