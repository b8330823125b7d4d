/*
 * Runs the shop panel as one cached instance with five tabs: item, diamond, activity, function
 * items and gift. Each tab button sets the current ShopType and calls UpdateTable, which shows one
 * page, uncovers that tab's button and sends an analytics checkpoint. Start wires the tab buttons
 * through InitData. Each opening goes through PrePareOpen, which pauses the remove-row button,
 * resets to the item tab, refreshes every cell list and the gold label, and may show a banner;
 * OnClose undoes the banner and the pause. The public Update and ChangeTo methods let other code
 * refresh parts of the panel or jump to a tab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class Panel_Shop : PanelCore
    {
        /// <summary>
        /// Set by the first GetInstance call and kept for later calls, so only that first call
        /// searches the scene or loads the prefab.
        /// </summary>
        static Panel_Shop instance = null;

        [SerializeField]
        GameObject[] _tableList = null;
        [SerializeField]
        GameObject[] _tableCoverList = null;
        [SerializeField]
        Image[] _tableBtnList = null;

        [SerializeField]
        Model_DiamondCell[] _cellList = null;
        [SerializeField]
        Model_ShopItemCell[] _itemList = null;
        [SerializeField]
        Model_ShopActivityItemCell[] _chirstmasItemList = null;

        [SerializeField]
        Text _goldNum = null;

        [SerializeField]
        Text _tip = null;
        [SerializeField]
        Text _tipAccessories = null;

        /// <summary>
        /// The selected tab. Its int value doubles as the index into _tableCoverList, so the
        /// ShopType order must match the order of the covers.
        /// </summary>
        ShopType _type;

        /// <summary>
        /// Returns the cached panel if there is one. Otherwise it looks for a child named
        /// Panel_Shop under the scene object named UI, and only if none exists instantiates the
        /// prefab from Resources/panel/Panel_Shop.
        /// </summary>
        public static Panel_Shop GetInstance()
        {
            if (instance == null)
            {
                Transform mPanel = GameObject.Find("UI").transform.Find("Panel_Shop");
                if (mPanel == null)
                {
                    instance = Instantiate(Resources.Load<Panel_Shop>("panel/Panel_Shop"));
                }
                else
                {
                    instance = mPanel.GetComponent<Panel_Shop>();
                }
            }
            return instance;
        }

        void Start()
        {
            InitData();
        }

        /// <summary>
        /// Runs every time the panel becomes active, so both tips start hidden until UpdateTip or
        /// UpdateAccessoriesTip turns them on.
        /// </summary>
        void OnEnable()
        {
            _tip.gameObject.SetActive(false);
            _tipAccessories.gameObject.SetActive(false);
        }
        public void UpdateTip(bool show)
        {
            _tip.gameObject.SetActive(show);
        }
        public void UpdateAccessoriesTip(bool show)
        {
            _tipAccessories.gameObject.SetActive(show);
        }
        public override void InitData()
        {
            base.InitData();

            // Tab buttons are bound by position: button 0 selects item, 1 diamond, 2 activity, 3
            // functionItems and 4 gift. _tableBtnList therefore needs at least five entries in
            // that order.
            ActiveButton(_tableBtnList[0]).click = (btn) =>
            {
                _type = ShopType.item;
                UpdateTable();
            };
            ActiveButton(_tableBtnList[1]).click = (btn) =>
            {
                _type = ShopType.diamond;
                UpdateTable();
            };
            ActiveButton(_tableBtnList[2]).click = (btn) =>
            {
                _type = ShopType.activity;
                UpdateTable();
            };
            ActiveButton(_tableBtnList[3]).click = (btn) =>
            {
                _type = ShopType.functionItems;
                UpdateTable();
            };
            ActiveButton(_tableBtnList[4]).click = (btn) =>
            {
                _type = ShopType.gift;
                UpdateTable();
            };


            // Diamond cells are not filled here; UpdateDiamondList runs only from PrePareOpen.
            UpdateItemList();
            UpdateActivityItem();
            UpdateGold();
        }

        protected override void PrePareOpen()
        {
            // Pause(true) here is paired with Pause(false) in OnClose. The null check covers
            // scenes where that button does not exist.
            if (Model_RemoveRowBtn.instance != null)
            {
                Model_RemoveRowBtn.instance.Pause(true);
            }
            // Every opening resets to the item tab, whichever tab was shown last.
            _type = ShopType.item;
            UpdateTable();

            UpdateDiamondList();
            UpdateItemList();
            UpdateActivityItem();
            UpdateGold();

            if (GameManager.GetInstance().isUseBanner)
            {
                AndroidManager.ShowBanner(true);
            }
        }

        void UpdateTable()
        {
            // Cover i is hidden only when i equals (int)_type, so exactly one tab looks selected.
            // Pages below are matched by enum name and covers by int value, so the two stay in
            // step only while the enum order matches the cover order.
            for (int i = 0; i < _tableCoverList.Length; i++)
            {
                if ((int)_type == i)
                {
                    _tableCoverList[i].SetActive(false);
                }
                else
                {
                    _tableCoverList[i].SetActive(true);
                }
            }

            _tableList[0].SetActive(_type == ShopType.item);
            _tableList[1].SetActive(_type == ShopType.diamond);
            _tableList[2].SetActive(_type == ShopType.activity);
            _tableList[3].SetActive(_type == ShopType.functionItems);
            _tableList[4].SetActive(_type == ShopType.gift);

            // Sends shop_page_show with a source code per tab. The codes do not follow tab order
            // (item 3, diamond 2, activity 4, function items 1, gift 5), so keep this mapping when
            // adding tabs.
            switch (_type)
            {
                case ShopType.item:
                    AdsManager.CheckPoint("shop_page_show", "3");
                    break;
                case ShopType.diamond:
                    AdsManager.CheckPoint("shop_page_show", "2");
                    break;
                case ShopType.activity:
                    AdsManager.CheckPoint("shop_page_show", "4");
                    break;
                case ShopType.functionItems:
                    AdsManager.CheckPoint("shop_page_show", "1");
                    break;
                case ShopType.gift:
                    AdsManager.CheckPoint("shop_page_show", "5");
                    break;
                default:
                    break;
            }
        }

        void UpdateDiamondList()
        {
            for (int i = 0; i < _cellList.Length; i++)
            {
                // Cell i takes entry i of DataShop.instance.diamondDetailList, so that list must
                // hold at least as many entries as _cellList.
                _cellList[i].UpdateData(DataShop.instance.diamondDetailList[i]);
            }
        }

        public void UpdateItemList()
        {
            for (int i = 0; i < _itemList.Length; i++)
            {
                _itemList[i].UpdateState();
            }
        }

        public void UpdateActivityItem()
        {
            for (int i = 0; i < _chirstmasItemList.Length; i++)
            {
                _chirstmasItemList[i].UpdateBtnState();
            }
        }
        public void UpdateGold()
        {
            // Shows the gold count with an X prefix; for example, 120 gold gives X120.
            _goldNum.text = "X" + Utils.currentGold;
        }
        public void ChangeToDiamondTable()
        {
            _type = ShopType.diamond;
            UpdateTable();
        }
        public void ChangeToFunctionItemTable()
        {
            _type = ShopType.functionItems;
            UpdateTable();
        }
        protected override void OnClose()
        {
            // Reverses PrePareOpen: hides the banner under the same isUseBanner condition, then
            // resumes the remove-row button.
            if (GameManager.GetInstance().isUseBanner)
            {
                AndroidManager.ShowBanner(false);
            }
            if (Model_RemoveRowBtn.instance != null)
            {
                Model_RemoveRowBtn.instance.Pause(false);
            }
        }
    }
}
