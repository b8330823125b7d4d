/*
 * Game-over panel that shows the current and best scores and offers replay, shop, share and a
 * no-ads purchase, and it may show an interstitial ad. OpenPanel is the entry point: it fills the
 * scores, reports the score to the leaderboard and opens the panel. The panel's OnOpen then ends
 * the running game and raises the panel to the top. Buttons are bound once in InitData on Awake,
 * and the no-ads button's visibility is rechecked each time the object is enabled.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TalroDor.BallX
{
    public class Panel_Fail : PanelCore
    {
        [SerializeField] private Image _shopBtnImg        = null;

        [SerializeField] private Image _replayButtonImg   = null;

        [SerializeField] private Image    _moreButtonImg        = null;

        [SerializeField] private Image _leaderboardButtonImg = null;
        [SerializeField] private Image _shareButtonImg       = null;

        [SerializeField] private GameObject _noAdsButtonGO  = null;
        [SerializeField] private Image      _noAdsButtonImg = null;
        [SerializeField] private Text       _noAdsCostTxt   = null;

        [SerializeField] private Text  _bestTxt    = null;
        [SerializeField] private Text  _currentTxt = null;

        private          bool           _showRateUS       = false;
        private static   Panel_Fail     instance          = null;

        /// <summary>
        /// Reuses a Panel_GameOver object already under the UI object if there is one, otherwise
        /// instantiates the prefab from Resources; the result is cached.
        /// </summary>
        public static Panel_Fail    GetInstance()
        {
            if (instance == null)
            {
                var tranForm = GameObject.Find("UI").transform.Find("Panel_GameOver");
                if (tranForm == null)
                {
                    instance = Instantiate(Resources.Load<Panel_Fail>("panel/Panel_GameOver"));
                }
                else
                {
                    instance = tranForm.GetComponent<Panel_Fail>();
                }
            }
            return instance;
        }

        private void Awake()
        {
            InitData();
        }

        public override void InitData()
        {
            base.InitData();
            ActiveButton(_replayButtonImg).click      = ReplayGame;
            ActiveButton(_moreButtonImg).click        = MoreGame;
            ActiveButton(_shopBtnImg).click           = OpenShop;
            ActiveButton(_shareButtonImg).click       = OpenShare;
            ActiveButton(_leaderboardButtonImg).click = OpenLeaderboard;

            ActiveButton(_noAdsButtonImg).click = NoAds;

            _leaderboardButtonImg.gameObject.SetActive(false);
            _noAdsCostTxt.gameObject.SetActive(true);
            // The leaderboard button was just hidden, so the else branch is the layout applied:
            // share, shop and replay placed 200 units apart.
            if (_leaderboardButtonImg.gameObject.activeSelf)
            {
                _leaderboardButtonImg.transform.localPosition = new Vector3(-270, 0, 0);
                _shareButtonImg.transform.localPosition       = new Vector3(-90,  0, 0);
                _shopBtnImg.transform.localPosition           = new Vector3(90,   0, 0);
                _replayButtonImg.transform.localPosition      = new Vector3(270,  0, 0);
            }
            else
            {
                _shareButtonImg.transform.localPosition  = new Vector3(-200, 0, 0);
                _shopBtnImg.transform.localPosition      = new Vector3(0,    0, 0);
                _replayButtonImg.transform.localPosition = new Vector3(200,  0, 0);
            }

            Data_FunctionItem detailData = ItemManager.instance.GetFunctionItemData(ItemType.noAds);
            // The no-ads price label is read from the no-ads item data once, at init.
            _noAdsCostTxt.text       = "$" + detailData.cost;
        }

        public void UpdateNoAds()
        {
            _noAdsButtonGO.SetActive(!Utils.CheckISNoAds());
        }

        private void OnEnable()
        {
            UpdateNoAds();
        }

        private void NoAds(MyButton myButton)
        {
            // Runs only in the purchase callback: it stores the no-ads flag, hides the button and
            // plays the effect.
            AdsManager.UseRMBBuy(Utils.NOADS_PRODUCT_ID, (productID) =>
            {
                Utils.SetNoAds();
                _noAdsButtonGO.SetActive(false);
                Model_ShopEffect.GetInstance().Show(ItemType.noAds, 1);
            });
        }


        private void OpenShop(MyButton myButton)
        {
            Panel_Shop _shop = Panel_Shop.GetInstance();
            // When the shop closes, the background returns and this panel and then the shop are
            // moved to the top of their siblings, which keeps the shop above the game-over panel.
            // The handler then unhooks itself so later shop opens are not affected.
            _shop.StartClose = delegate
            {
                Panel_BG.Show();
                rectTrans.SetAsLastSibling();
                _shop.rectTrans.SetAsLastSibling();
                _shop.StartClose = null;
            };
            _shop.gameObject.SetActive(true);
            _shop.Open(true, true);
        }

        private void ReplayGame(MyButton myButton)
        {
            LogicGame.GetInstance().GameOver();
            ClosePanel();
            // The restart is delayed 0.2 s through Invoke by method name, so renaming ContinueGame
            // breaks it without a compile error.
            Invoke("ContinueGame", 0.2f);
        }

        private void ContinueGame()
        {
            GameManager.GetInstance().StartGame("SaveTurnData_ID");
        }

        private void MoreGame(MyButton myButton)
        {
            AndroidManager.ShowMoreGamesAds();
            AdsManager.CheckPoint("moregame_click", "2");
        }

        public void OpenPanel(int currentScore, int bestSocre)
        {
            _bestTxt.text    = "" + bestSocre;
            _currentTxt.text = "" + currentScore;
            LeaderboardManager.GetInstance().UpdateScore(currentScore);
            // The interstitial is shown only when the rate prompt is not.
            _showRateUS = Rate.instance.CheckOut();
            Open(true, true);
            Model_RemoveRowBtn.instance.Hide();
            if (_showRateUS == false)
            {
                // PlayTimes counts game overs. Any value below Int32.MaxValue after the increment
                // shows an interstitial and is saved, with 1000 wrapping to 0: a stored 999
                // becomes 1000, shows the ad and is saved as 0.
                int playTimes = PlayerPrefs.GetInt("PlayTimes");
                playTimes++;
                if (playTimes < Int32.MaxValue)
                {
                    AdsManager.ShowInterstitial();
                    if (playTimes >= 1000)
                    {
                        playTimes = 0;
                    }

                    PlayerPrefs.SetInt("PlayTimes", playTimes);
                }
                else
                {
                    PlayerPrefs.SetInt("PlayTimes", 0);
                }
                PlayerPrefs.Save();
            }
        }

        private void AddGold(string payID)
        {
            // Grants the diamonds of the first shop entry whose id matches payID and refreshes the
            // gold labels and tips. An unmatched id grants nothing.
            foreach (var detail in DataShop.instance.diamondDetailList)
            {
                if (detail.id == payID) //判断是不是当前要购买的项
                {
                    var goldNum = detail.getDiamond;
                    Utils.AddCoins(goldNum);
                    Model_Background.GetInstance().goldNum.text = Utils.currentGold + "";
                    Panel_Shop.GetInstance().UpdateGold();
                    Model_SayBubble.ShowTip(SayType.gold, goldNum);
                    Panel_TipDiamond.Tip(goldNum);
                    break;
                }
            }
        }

        protected override void OnOpen()
        {
            // Opening ends the running game, then shows the background and puts this panel above
            // its siblings.
            LogicGame.GetInstance().GameOver();
            Rate.instance.ShowBtn();
            if (GameManager.GetInstance().isUseBanner)
            {
            }

            Panel_BG.Show();
            transform.SetAsLastSibling();
        }
        private void OpenShare(MyButton my)
        {
            // Sharing is replaced by a tip when there is no network reachability.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Panel_Tip.Tip("CheckInternet");
            }
            else
            {
                LeaderboardManager.GetInstance().Share();
            }
        }

        private void OpenLeaderboard(MyButton my)
        {
            LeaderboardManager.GetInstance().ShowLeaderboard();
        }

        protected override void OnClose()
        {
            if (GameManager.GetInstance().isUseBanner)
            {
            }
        }
    }
}
