/*
 * Shop row that sells diamonds. UpdateData copies one diamondDetail into the cell, and the button
 * calls Buy. The id "watch" marks a rewarded-video entry limited by a remaining watch count; any
 * other id goes through AndroidManager.Payment. Both paths end in AddGold, which looks up the
 * amount in DataShop's list by id and refreshes the gold labels and effects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
public class Model_DiamondCell : MonoBehaviour {
    private string _productID;
    private string _costRmb;
    private int _getDiamond;

    [SerializeField]
    private Image _buyBtn;
    [SerializeField]
    private Text _costTXT;
    [SerializeField]
    private Text _getTXT;
    [SerializeField]
    private Text _timesTXT;

    private string _shopState;
    private ItemProperty _property;
    private string _sayTip = string.Empty;

    private void Awake()
    {
        // Buy reads the fields set by UpdateData, so UpdateData must run before the first click.
        ActiveButton(_buyBtn).click = (MyButton btn) =>
        {
            Buy();
        };
    }

    public void UpdateData(diamondDetail data)
    {
        _productID = data.id;
        _costRmb = data.costRMB;
        _getDiamond = data.getDiamond;
        if (_productID == "watch")
        {
            LanguageMananger.Get(_costTXT, "FREE");
            // _sayTip keeps the localized FREE text so the count suffix can be rebuilt after each
            // watch without repeating it.
            _sayTip = _costTXT.text;
            _costTXT.text = _sayTip + " x" + Utils.GetWatchGoldTimes();
        }
        else
        {
            _costTXT.text = "$" + _costRmb;
        }
        _getTXT.text = "+" + _getDiamond;
    }

    void Buy()
    {
        if (_productID == "watch")
        {
            // No video plays when the remaining count is zero or less.
            if (Utils.GetWatchGoldTimes() <= 0)
            {
                return;
            }
            AdsManager.ShowVideo("4", (bool success) =>
            {
                if (success)
                {
                    Utils.CosetWatchGoldTimes();
                    _costTXT.text = _sayTip + " x" + Utils.GetWatchGoldTimes();
                    Model_Background.GetInstance().UpdateShow();
                    // AddGold receives "watch", so a list entry with that id must exist for
                    // anything to be granted.
                    this.AddGold(_productID);
                    AdsManager.CheckPoint("video_entrance_click", "4", "1", string.Empty);
                }
                else
                {
                    AdsManager.CheckPoint("video_entrance_click", "4", "0", string.Empty);
                }
            });
        }
        else
        {
            AndroidManager.Payment(_productID, (string payID) =>
            {
                // An empty payID grants nothing.
                if (payID != string.Empty)
                {
                    this.AddGold(payID);
                }
            });
        }
    }

    /// <summary>
    /// The granted amount comes from the list entry whose id matches payID, not from _getDiamond,
    /// and no match grants nothing. The tracking call still reports _getDiamond and tags watch as
    /// "1" and paid as "2".
    /// </summary>
    private void AddGold(string payID)
    {
        diamondDetail[] list = DataShop.instance.diamondDetailList;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].id == payID)
            {
                int num = list[i].getDiamond;
                Utils.AddCoins(num);
                Model_Background.GetInstance().goldNum.text = Utils.currentGold + string.Empty;
                Panel_Shop.GetInstance().UpdateGold();
                Model_SayBubble.ShowTip(SayType.gold, num);
                Model_ShopEffect.GetInstance().Show(ItemType.diamond, num);
                AdsManager.CheckPoint("diamond_change", "1", (_productID == "watch") ? "1" : "2", _getDiamond.ToString());
                break;
            }
        }
    }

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
}
