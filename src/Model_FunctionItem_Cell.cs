/*
 * Shop cell for one function item. Start looks up its Data_FunctionItem by the inspector-set type,
 * fills the description, count and price labels, and shows the tip icon that matches the buy type.
 * Awake wires the buy button to Buy, which either starts a real-money purchase, spends diamonds
 * when the gold balance covers the cost, or plays a rewarded video; each grant ends in GetReward.
 * OnEnable and Start both call CheckNeedDownload, which appends a colored download hint to the
 * description for download-type video rewards. The noAds cell hides itself once ads are already
 * removed.
 */
using UnityEngine;
using UnityEngine.UI;
using TalroDor.BallX;
public class Model_FunctionItem_Cell : MonoBehaviour {
    /// <summary>
    /// Inspector-set key used in Start to fetch this cell's data from ItemManager.
    /// </summary>
    public ItemType type;

    [SerializeField]
    private GameObject watchTip;
    [SerializeField]
    private GameObject diamondTip;


    [SerializeField]
    private Image buyBtn;
    [SerializeField]
    private Text cost;
    [SerializeField]
    private Text desc;
    [SerializeField]
    private Text num;
    /// <summary>
    /// Null until Start runs; Unity calls OnEnable before Start on first activation, so OnEnable
    /// and CheckNeedDownload check for null.
    /// </summary>
    private Data_FunctionItem property;

    /// <summary>
    /// Description built in Start; CheckNeedDownload appends the hint to this field rather than to
    /// the label's current text, so repeated calls don't stack the hint.
    /// </summary>
    private string descrption = string.Empty;
    /// <summary>
    /// Latches to true once the ad service reports a download is needed and is never cleared here,
    /// so later enables reuse the hint without asking again.
    /// </summary>
    private bool isNeedDownload = false;
    private string needDownloadDesc = string.Empty;

    private void Awake()
    {
        // ActiveButton reuses or adds the MyButton on the buy image before the handler is
        // assigned.
        ActiveButton(buyBtn).click = Buy;
    }


    void OnEnable()
    {
        CheckNeedDownload();
        // On the first enable property is still null, so this is skipped and Start handles the
        // noAds case itself.
        if (property != null && property.type == ItemType.noAds)
        {
            if (Utils.CheckISNoAds())
            {
                gameObject.SetActive(false);
            }
        }
    }



    private void CheckNeedDownload()
    {
        if (property == null)
        {
            return;
        }
        // Only download-type video rewards get the hint.
        if (property.getRewardType == WatchGetRewardType.down)
        {
            if (isNeedDownload)
            {
                desc.text = descrption + this.needDownloadDesc;
            }
            else
            {
                // Asynchronous query; the label is updated inside the callback, so the hint may
                // appear after Start has already written the plain description.
                AndroidManager.VideoAdsIsNeedToDownload((needDownload) =>
                {
                    if (needDownload)
                    {
                        isNeedDownload = true;
                    }
                    if (isNeedDownload)
                    {
                        desc.text = descrption + this.needDownloadDesc;
                    }

                });
            }
        }
    }


    // Use this for initialization
    void Start () {
        // Every later step dereferences property, so if ItemManager returns null for this type the
        // switch below throws.
        property = ItemManager.instance.GetFunctionItemData(type);
        // The leading newline puts the colored hint on its own line under the description.
        this.needDownloadDesc = "\n" + "<color=#E75E3F>" + LanguageMananger.GetInstance().GetString("watch and download tip") + "</color>";
        num.text = string.Empty;
        descrption = string.Empty;

        string nameKey = string.Empty;
        switch (property.type)
        {
            case ItemType.bomb:
                nameKey = "Bomb";
                this.descrption = this.descrption + "<color=#2742F2><size=24>" + LanguageMananger.GetInstance().GetString(nameKey) + "</size></color>";
                // The description key is the name key plus " Desc", e.g. "Bomb Desc".
                this.descrption = this.descrption + "\n" + LanguageMananger.GetInstance().GetString(nameKey+" Desc");
                // The count comes from the first getList entry only, e.g. num 3 shows "x3".
                num.text = "x" + this.property.getList[0].num;
                break;
            case ItemType.package_1:
            case ItemType.package_2:
            case ItemType.package_3:
                // Only bomb entries produce text, and each one overwrites descrption, so with
                // several bomb entries the last one is shown.
                for (int i = 0; i < this.property.getList.Length; i++)   
                {
                    GetItemCellList list = this.property.getList[i];
                    if(list.type == ItemType.bomb)
                    {
                        this.descrption = "<color=#2742F2>" + LanguageMananger.GetInstance().GetString("Bomb") + "</color>" + " x" + list.num;
                    }
                }
            break;
            case ItemType.noAds:
                if (Utils.CheckISNoAds())
                {
                    gameObject.SetActive(false);
                }
                nameKey = string.Empty;
                // Clearing the hint means CheckNeedDownload adds nothing to the No Ads text.
                needDownloadDesc = string.Empty;
                descrption = LanguageMananger.GetInstance().GetString("No Ads");
                break;
        }
        LanguageMananger.Get(this.desc, "Bomb");
        this.desc.text = this.descrption;
        // Cost label by buy type: diamond shows "x" plus cost, watch shows the localized FREE
        // text, rmb shows "$" plus cost, e.g. cost "0.99" gives "$0.99".
        switch (this.property.buyType)
        {
            case FunctionItemBuyType.diamond:
                this.watchTip.SetActive(false);
                this.diamondTip.SetActive(true);
                this.cost.text = "x" + this.property.cost;
                break;
            case FunctionItemBuyType.watch:
                this.watchTip.SetActive(true);
                this.diamondTip.SetActive(false);
                LanguageMananger.Get(this.cost, "FREE");
                break;
            case FunctionItemBuyType.rmb:
                this.watchTip.SetActive(false);
                this.diamondTip.SetActive(false);
                this.cost.text ="$" + this.property.cost;
                break;
        }


        // Called again here because the call from OnEnable ran before property was set.
        this.CheckNeedDownload();
    }


    /// <summary>
    /// Grants the item once payment has succeeded. For diamond items the cost string is parsed and
    /// passed negated to AddCoins, so cost must be an integer string or int.Parse throws.
    /// </summary>
    void GetReward()
    {
        if (property.buyType == FunctionItemBuyType.diamond)
        {
            Utils.AddCoins(-1 * int.Parse(property.cost));
            Panel_Shop.GetInstance().UpdateGold();
            Model_Background.GetInstance().goldNum.text = Utils.currentGold + string.Empty;
            AdsManager.CheckPoint("diamond_change", "2", "2", property.cost + "");
        }
        // Stays 1 for package types, so the shop effect shows a count of 1 for packages; bombs use
        // the first getList count.
        int rewardNum = 1;
        switch (property.type)
        {
            case ItemType.bomb:
                rewardNum = property.getList[0].num;
                Utils.SaveItemNum(property.type, rewardNum);
                break;
            case ItemType.package_1:
            case ItemType.package_2:
            case ItemType.package_3:
                for (int i = 0; i < property.getList.Length; i++)
                {
                    Utils.SaveItemNum(property.getList[i].type, property.getList[i].num);
                }
                break;
        }

        Model_ShopEffect.GetInstance().Show(property.type, rewardNum);
        Model_Item_Bomb.GetInstance().UpdateView();
    }

    /// <summary>
    /// Click handler set in Awake; it dispatches on the buy type, and GetReward is reached only
    /// after the matching payment succeeds.
    /// </summary>
    void Buy(MyButton btn)
    {
        switch (property.buyType)
        {
            case FunctionItemBuyType.rmb:
                if (property.type != ItemType.noAds)
                {
                }
                else
                {
                    // The purchase callback stores the no-ads flag, hides this cell and refreshes
                    // the fail panel only if that panel is open.
                    AdsManager.UseRMBBuy(Utils.NOADS_PRODUCT_ID, (productID) =>
                    {
                        Utils.SetNoAds();
                        gameObject.SetActive(false);
                        if (Panel_Fail.GetInstance().gameObject.activeSelf)
                        {
                            Panel_Fail.GetInstance().UpdateNoAds();
                        }
                        Model_ShopEffect.GetInstance().Show(property.type, 1);
                    });
                }
            break;
            case FunctionItemBuyType.diamond:
                // Compares the balance with the parsed cost; e.g. cost "30" with 50 gold passes
                // and GetReward calls AddCoins(-30).
                if (Utils.currentGold >= int.Parse(property.cost))
                {//钱够
                    GetReward();
                }
                else
                {//钱不够
                    // Not enough gold: the shop switches to the diamond tab and nothing is
                    // granted.
                    Panel_Shop.GetInstance().ChangeToDiamondTable();
                }
            break;
            case FunctionItemBuyType.watch:
                // Download-type rewards use ShowVideo_Down; both paths grant only when finish is
                // true.
                if (property.getRewardType != WatchGetRewardType.down)
                {
                    AdsManager.ShowVideo("3", (finish) =>
                    {

                        if (finish)
                        {
                            GetReward();
                            if (property.type == ItemType.bomb)
                            {
                                // Only bomb purchases are tracked, "1" for a finished video and
                                // "0" otherwise.
                                AdsManager.CheckPoint("video_entrance_click", "3", "1", "");
                            }
                        }
                        else if (property.type == ItemType.bomb)
                        {
                            AdsManager.CheckPoint("video_entrance_click", "3", "0", "");
                        }
                    });
                }
                else
                {
                    AdsManager.ShowVideo_Down("3", (finish) =>
                    {
                        if (finish)
                        {
                            GetReward();
                            if (property.type == ItemType.bomb)
                            {
                                AdsManager.CheckPoint("video_entrance_click", "3", "1", "");
                            }
                        }
                        else if (property.type == ItemType.bomb)
                        {
                            AdsManager.CheckPoint("video_entrance_click", "3", "0", "");
                        }
                    });
                }
                break;
        }
    }

    /// <summary>
    /// Returns the existing MyButton on the image or adds one, so repeated calls never stack
    /// components.
    /// </summary>
    protected MyButton ActiveButton(Image image)
    {
        MyButton myButton = image.GetComponent<MyButton>();
        if (myButton == null)
        {
            myButton = image.gameObject.AddComponent<MyButton>();
        }

        return myButton;
    }
}
