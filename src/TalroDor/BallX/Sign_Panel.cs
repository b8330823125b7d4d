/*
 * Runs the daily check-in panel. Each opening reloads check-in state from Manager_Sign and marks
 * every reward cell as signed, current or unsigned; the sign button grants the reward for the
 * current day. ItemDetail pairs an item type with an amount, and dataList holds one entry per day
 * in the same order as signList.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    [System.Serializable]
    public class ItemDetail
    {
        public ItemType type;
        public int num;
    }
    public class Sign_Panel : PanelCore
    {
        static Sign_Panel instance = null;

        [SerializeField]
        Image _signBtns = null;

        [SerializeField]
        Model_SignCell[] signList = null;

        [SerializeField]
        ItemDetail[] dataList = null;

        /// <summary>
        /// Loads the prefab from Resources/panel/Panel_Sign on first use and returns that same
        /// instance afterwards.
        /// </summary>
        public static Sign_Panel GetInstance()
        {
            if (instance == null)
            {
                instance = Instantiate(Resources.Load<Sign_Panel>("panel/Panel_Sign"));
            }
            return instance;
        }

        protected override void OnAwake()
        {
            ActiveButton(_signBtns).click = OnClickSign;
        }

        protected override void PrePareOpen() {
			Manager_Sign.InitData();
			UpdateSignBtnState();
		}

        void UpdateSignBtnState()
        {
            // A negative day count marks every cell signed and claimed. Otherwise the cells before
            // the count are signed, cell i equal to the count is current and carries the real
            // claimed flag, and the cells after it show as unSign; for example, a count of 2 signs
            // cells 0 and 1 and makes cell 2 current. dataList must be at least as long as signList.
            int currentSignDays = Manager_Sign.GetSignDays();
            for (int i = signList.Length - 1; i >= 0; i--)
            {
                SignType st;
                bool hasSigned;
                if (currentSignDays < 0 || i < currentSignDays)
                {
                    st = SignType.signed;
                    hasSigned = true;
                }else if (currentSignDays == i)
                {
                    st = SignType.current;
                    hasSigned = Manager_Sign.GetHasSigned();
                }
                else
                {
                    st = SignType.unSign;
                    hasSigned = false;
                }
                signList[i].UpdateState(st, dataList[i].type, dataList[i].num, hasSigned);
            }
        }

        void OnClickSign(MyButton my)
        {
            // State is reloaded before it is read, so a click after the panel opened still sees
            // the latest day and claimed flag. If the reward is already claimed, the click has no
            // effect.
            Manager_Sign.InitData();
            int currentSignDays = Manager_Sign.GetSignDays();
            bool hasSigned = Manager_Sign.GetHasSigned();
            if (hasSigned)
            {
                return;
            }
            bool taken = false;
            Manager_Sign.Sign((bool success) => taken = success);
            if (!taken)
            {
                return;
            }

            // Day counts past the last cell reuse the last reward; for example, with 7 cells a
            // count of 9 uses dataList[6].
            if (currentSignDays >= (signList.Length - 1))
            {
                currentSignDays = signList.Length - 1;
            }
            ItemDetail detailItem = dataList[currentSignDays];

            Debug.Log("签到时间 " + currentSignDays + " 物品类别 " + detailItem.type+" 数量 "+detailItem.num);
            
            // The reward effect is shown for every type; diamonds go to the balance through
            // Utils.AddCoins, bombs to the saved item counts as the shop's bombs do.
            Model_ShopEffect.GetInstance().Show(detailItem.type, detailItem.num);
            switch (detailItem.type)
            {
                case ItemType.diamond:
                    Utils.AddCoins(detailItem.num);
                    break;
                case ItemType.bomb:
                    Utils.SaveItemNum(detailItem.type, detailItem.num);
                    Model_Item_Bomb.GetInstance().UpdateView();
                    break;
                default:
                    break;
            }
        }
    }
}
