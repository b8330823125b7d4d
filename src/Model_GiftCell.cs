/*
 * Gift package cell. Start finds the GiftProperty whose type matches this cell's inspector type,
 * lays out one Model_GiftDetailCell per granted entry and wires the buy button. For the rmb buy
 * type, the purchase callback grants each getList entry through GetItem, plays the shop effect,
 * and for gift_5 to gift_7 hides the cell and stores a bought flag in ObscuredPrefs under saveID
 * plus the type name. GetItem turns each entry into coins, bombs, an accessory state or a skin
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using TalroDor.BallX;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Per-gift config: costMoney is shown after "$" and rmbID is the product id passed to the purchase
/// call.
/// </summary>
[System.Serializable]
public class GiftProperty{
    public ItemType type;
    public GetItemCellList[] getList;
    public FunctionItemBuyType buyType;
    public string costMoney;
    public string rmbID;
}

public class Model_GiftCell : MonoBehaviour {

    [SerializeField]
    private Transform cellContainer;
    [SerializeField]
    private Model_GiftDetailCell detailCell;
    [SerializeField]
    private Text costTXT;
    [SerializeField]
    private Image butButton;

    public ItemType type;

    /// <summary>
    /// Set in Start only when a giftDataList entry matches type; Buy dereferences it without a
    /// check.
    /// </summary>
    GiftProperty property;

    /// <summary>
    /// Prefix for the bought flag key; e.g. gift_7 gives "Model_GiftCell_save_ID_gift_7".
    /// </summary>
    private readonly string saveID = "Model_GiftCell_save_ID_";

	// Use this for initialization
	void Start () {
        GiftProperty[] list = ItemManager.instance.giftDataList;
        for (int i = 0; i < list.Length; i++)
        {
            // The first matching entry wins and the break stops the search.
            if (list[i].type == type)
            {
                property = list[i];
                UpdateView();
                break;
            }
        }
        // The button is wired even when no entry matched.
        ActiveButton(butButton).click = Buy;
	}

    void Buy(MyButton btn)
    {
        switch (property.buyType)
        {
            case FunctionItemBuyType.rmb:
                AdsManager.UseRMBBuy(property.rmbID, (productID) =>
                {

                    // Grants every listed entry before the effect plays; the effect shows a count
                    // of 1 whatever the contents.
                    for (int i = 0; i < property.getList.Length; i++)
                    {
                        GetItemCellList list = property.getList[i];
                        GetItem(list.type, list.num);
                    }
                    Model_ShopEffect.GetInstance().Show(property.type, 1);
                    // gift_5, gift_6 and gift_7 are one-time: the cell hides and the flag is
                    // written and saved at once.
                    switch (type)
                    {
                        case ItemType.gift_5:
                        case ItemType.gift_6:
                        case ItemType.gift_7:
                            string saveID2 = saveID + string.Empty + type.ToString();
                            gameObject.SetActive(false);
                            ObscuredPrefs.SetBool(saveID2, true);
                            ObscuredPrefs.Save();
                    break;
                    }

                });
                break;
            case FunctionItemBuyType.diamond:
    break;
            case FunctionItemBuyType.watch:
    break;
        }
    }

    /// <summary>
    /// Grants one entry. Diamonds refresh both gold labels and bombs refresh the bomb view; types
    /// with no case here are ignored.
    /// </summary>
    private void GetItem(ItemType itemType, int num)
    {
        switch (itemType)
        {
            case ItemType.diamond:
                Utils.AddCoins(num);
                Panel_Shop.GetInstance().UpdateGold();
                Model_Background.GetInstance().goldNum.text = Utils.currentGold + string.Empty;
                break;
            case ItemType.bomb:
                Utils.SaveItemNum(itemType, num);
                Model_Item_Bomb.GetInstance().UpdateView();
                break;
            // Accessory and skin enum values map to ids 1 to 7 and 1 to 9 for the state setters.
            case ItemType.accessorie_1:
                BuyAccessorie(1);
                break;
            case ItemType.accessorie_2:
                BuyAccessorie(2);
                break;
            case ItemType.accessorie_3:
                BuyAccessorie(3);
                break;
            case ItemType.accessorie_4:
                BuyAccessorie(4);
                break;
            case ItemType.accessorie_5:
                BuyAccessorie(5);
                break;
            case ItemType.accessorie_6:
                BuyAccessorie(6);
                break;
            case ItemType.accessorie_7:
                BuyAccessorie(7);
                break;
            case ItemType.skin_1:
                BuySkin(1);
                break;
            case ItemType.skin_2:
                BuySkin(2);
                break;
            case ItemType.skin_3:
                BuySkin(3);
                break;
            case ItemType.skin_4:
                BuySkin(4);
                break;
            case ItemType.skin_5:
                BuySkin(5);
                break;
            case ItemType.skin_6:
                BuySkin(6);
                break;
            case ItemType.skin_7:
                BuySkin(7);
                break;
            case ItemType.skin_8:
                BuySkin(8);
                break;
            case ItemType.skin_9:
                BuySkin(9);
                break;
        }
    }

    void BuyAccessorie(int id)
    {
        // Sets the accessory's state string to "bought".
        Utils.SetActivityState(id,"bought");
    }

    void BuySkin(int id)
    {
        // Sets the skin's shop cell state string to "bought".
        Utils.SetShopCellState(id, "bought");
    }


    /// <summary>
    /// Called once from Start. It instantiates new detail cells on every call and clears none.
    /// </summary>
    void UpdateView()
    {
        if (property.buyType == FunctionItemBuyType.rmb)
        {
            costTXT.text = "$" + property.costMoney;
        }
        //一次性大礼包
        if (type == ItemType.gift_7)
        {
            // Only gift_7 reads its bought flag here; when the flag is set the cell hides and no
            // detail cells are built.
            string saveID2 = saveID + string.Empty + type.ToString();
            if (ObscuredPrefs.GetBool(saveID2, false))
            {
                gameObject.SetActive(false);
                return;
            }
        }
        // A null or empty getList leaves the container empty.
        if (property.getList != null && property.getList.Length > 0)
        {
            int length = property.getList.Length;
            // Up to five entries go in one row at scale 1, 80 units apart from x = -100, so i = 4
            // sits at x = 220.
            if (length <= 5)
            {
                for (int i = 0; i < length; i++)
                {
                    GetItemCellList list = property.getList[i];
                    Model_GiftDetailCell obj = GameObject.Instantiate<Model_GiftDetailCell>(this.detailCell);
                    // Parented first so the local position and scale set next are relative to the
                    // container.
                    obj.transform.SetParent(this.cellContainer);
                    obj.transform.localPosition = new Vector3(-100 + i * 80, 0, 0f);
                    obj.transform.localScale = Vector3.one;
                    obj.CheckType(list.type, list.num);
                }
            }
            else
            {
                // Six or more entries use a four-column grid at scale 0.8, 70 apart across and 60
                // down per row from (-110, 30); e.g. i = 5 is column 1, row 1, at (-40, -30).
                int column = 0;
                int row = 0;
                for (int i = 0; i < length; i++)
                {
                    GetItemCellList list = property.getList[i];
                    Model_GiftDetailCell obj = GameObject.Instantiate<Model_GiftDetailCell>(this.detailCell);
                    obj.transform.SetParent(this.cellContainer);
                    obj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                    obj.transform.localPosition = new Vector3(-110 + column * 70, 30 - row * 60, 0f);
                    obj.CheckType(list.type, list.num);
                    column++;
                    if (column >= 4)
                    {
                        column = 0;
                        row = row + 1;
                    }
                }
            }
        }
    }

    private MyButton ActiveButton(Image image)
    {
        MyButton myButton = image.GetComponent<MyButton>();
        if (myButton == null)
        {
            myButton = image.gameObject.AddComponent<MyButton>();
        }

        return myButton;
    }
}
