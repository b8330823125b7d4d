/*
 * Shop cell for an activity item, keyed by a 1-based _id into Utils.shopActivityList. The stored
 * string decides which single button is shown: "" shows buy, "bought" shows equip, and "equipt"
 * shows unequip. Buying deducts _cost from Utils.currentGold, refreshes both gold displays, stores
 * "bought" and plays the pop-up. Equip and unequip only switch between "equipt" and "bought", then
 * ask ItemManager to refresh the player skin. The buttons are refreshed on enable, on start and
 * after each action.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
public class Model_ShopActivityItemCell : MonoBehaviour
{
	[SerializeField]
    private ItemType itemType;
	[SerializeField]
	private int _id;
	[SerializeField]
	private Image _buyBtn;
	[SerializeField]
	private Image _equipBtn;
	[SerializeField]
	private Image _unequipBtn;
	[SerializeField]
	private Text _BuyText;
	[SerializeField]
	private int _cost;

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
	string _state;
	void Start () {
		_BuyText.text = "X"+_cost;
		UpdateBtnState ();
		LanguageMananger.Get (m_equipText,"EQUIP");
		LanguageMananger.Get (m_unequipText,"UNEQUIP");
	}

	void Buy()
	{
		// In debug mode the item is marked bought without charging or showing the pop-up.
		if (GameManager.GetInstance ().isDebug) {
			Utils.SetActivityState (_id, "bought");
			UpdateBtnState ();
			return;
		}
		// The purchase goes through when the cost equals the balance, leaving it at zero. When the
		// balance is short, a tip is shown and the shop switches to its diamond tab.
		if (_cost <= (int)Utils.currentGold) {
			Utils.AddCoins (-_cost);
			Panel_Shop.GetInstance ().UpdateGold ();
			Model_Background.GetInstance ().goldNum.text = Utils.currentGold+"";
			Utils.SetActivityState (_id, "bought");
			Model_ShopEffect.GetInstance().Show(itemType,1);
			UpdateBtnState ();
            AdsManager.CheckPoint("diamond_change", "2", "3", _cost.ToString());
		} else {
			Panel_Tip.Tip ("NOT ENOUGH DIAMONDS!");
            Panel_Shop.GetInstance().ChangeToDiamondTable();

		}

	}
	void OnEnable(){
		UpdateBtnState ();
	}
		
	void Equipt()
	{
        Utils.SetActivityState(_id, "equipt");
        UpdateBtnState();
        ItemManager.instance.UpdatePlayerSkin();

    }
    void UnEquipt()
    {
        Utils.SetActivityState(_id, "bought");
        UpdateBtnState();
        ItemManager.instance.UpdatePlayerSkin();
    }

	public void UpdateBtnState()
	{
		_buyBtn.gameObject.SetActive (false);
		_equipBtn.gameObject.SetActive (false);
		_unequipBtn.gameObject.SetActive (false);
		if (Utils.shopActivityList == null) {
			return;
		}
		if (_id > Utils.shopActivityList.Length) {
			return;
		}
		_state = (string)Utils.shopActivityList [_id-1];
		// Any state string other than these three leaves every button hidden. The accessories tip
		// is raised for the buy and equip states.
		switch(_state){
		case "bought":
			_equipBtn.gameObject.SetActive (true);
			Panel_Shop.GetInstance ().UpdateAccessoriesTip (true);
			break;
		case "equipt":
			_unequipBtn.gameObject.SetActive (true);
			break;
		case ""://empty
			_buyBtn.gameObject.SetActive (true);
			Panel_Shop.GetInstance ().UpdateAccessoriesTip (true);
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
