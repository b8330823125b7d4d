/*
 * Shop cell for a ball skin, keyed by a 1-based _id into Utils.shopList and ItemManager's item
 * list. UpdateState keeps the stored state in line with Utils.currentBallType. The cell whose id
 * matches is forced to "equipt", and any other cell stored as "equipt" drops back to "bought", so
 * one skin shows as equipped per current ball type. Buying charges the item's cost from that list,
 * and equipping changes the ball type and refreshes the whole shop list, so the earlier equipped
 * cell is re-evaluated.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
public class Model_ShopItemCell : MonoBehaviour
{
    [SerializeField]
    private ItemType itemType;
	[SerializeField]
    private int _id;
	[SerializeField]
	private Text _buyCost;
	[SerializeField]
	private Image _buyBtn;
	[SerializeField]
	private Image _equipBtn;
	[SerializeField]
	private Image _unequipBtn;

	[SerializeField]
	private Text _desc;

    [SerializeField]
    private Text m_equipText;
    [SerializeField]
    private Text m_unequipText;
    void Awake()
	{
		this.ActiveButton (_buyBtn).click = (myBtn) => {Buy ();};
		this.ActiveButton (_equipBtn).click = (myBtn) => {Equipt ();};
		this.ActiveButton (_unequipBtn).click = (myBtn) => {UnEquipt ();};
	}
	void UnEquipt()
	{
		// Ball type 0 is set, which matches no cell because the ids start at 1, so after a refresh
		// no cell stays equipped.
		Utils.ChangeBallType (0);
		Utils.SetShopCellState (this._id, "bought");
		UpdateState ();
	}
	void Buy()
	{
		if (GameManager.GetInstance ().isDebug) {
			Utils.SetShopCellState (this._id, "bought");
			UpdateState ();
			return;
		}
        // Costs equal to the balance are accepted. On a short balance, the shop only switches to
        // the diamond tab and shows no tip.
        if (_property.cost <= (int)Utils.currentGold) {
		Utils.AddCoins (-_property.cost);
            Panel_Shop.GetInstance().UpdateGold();
            Model_Background.GetInstance().goldNum.text = Utils.currentGold + "";
            Utils.SetShopCellState (this._id, "bought");
			Model_ShopEffect.GetInstance().Show(itemType,1);
            UpdateState ();
            AdsManager.CheckPoint("diamond_change", "2", "2", _property.cost.ToString());

        } else {
            Panel_Shop.GetInstance().ChangeToDiamondTable();
            
		}
	}
	void Equipt()
	{
		Utils.ChangeBallType (this._id);
		Utils.SetShopCellState (this._id, "equipt");
		// The whole item list is refreshed, not just this cell, so the cell that was equipped
		// before can drop back to "bought".
		Panel_Shop.GetInstance ().UpdateItemList ();
	}
	void OnEnable(){
		UpdateState ();
	}

	private string _shopState;

	private ItemProperty _property;
	/// <summary>
	/// OnEnable runs before Start, so on first activation UpdateState runs twice, and only the
	/// second run follows the cost and description setup.
	/// </summary>
	void Start()
	{
		_property = ItemManager.instance.list [_id - 1];
		_buyCost.text = "X"+_property.cost;
		_property.GetDesc (_desc);

            LanguageMananger.Get(m_equipText, "EQUIP");
            LanguageMananger.Get(m_unequipText, "UNEQUIP");
        UpdateState ();
	}
	public void UpdateState()
	{
		_buyBtn.gameObject.SetActive (false);
		_equipBtn.gameObject.SetActive (false);
		_unequipBtn.gameObject.SetActive (false);
		if (Utils.shopList == null) {
			return;
		}
		if (_id > Utils.shopList.Length) {
			return;
		}

		_shopState = (string)Utils.shopList [_id-1];
		// These writes persist the corrected state, so reopening the shop reads a consistent list.
		if (Utils.currentBallType == _id) {
			if (_shopState != "equipt") {
				_shopState = "equipt";
				Utils.SetShopCellState (this._id, "equipt");
			}
		} 
		else if(_shopState == "equipt")
		{
			_shopState = "bought";
			Utils.SetShopCellState (this._id, "bought");
		}

		switch(_shopState){
		case "bought":
			_equipBtn.gameObject.SetActive (true);
			Panel_Shop.GetInstance ().UpdateTip (true);
			break;
		case "equipt":
			_unequipBtn.gameObject.SetActive (true);
			Panel_Shop.GetInstance ().UpdateTip (true);
			break;
		// An empty state and any unknown string both show the buy button.
		default:// empty
			_buyBtn.gameObject.SetActive (true);
			break;
		}
	}
	protected MyButton ActiveButton(Image image){
		MyButton btn = image.GetComponent<MyButton>();
		if(btn == null)
		{
			btn = image.gameObject.AddComponent<MyButton>();
		}
		return btn;
	}
}
}
