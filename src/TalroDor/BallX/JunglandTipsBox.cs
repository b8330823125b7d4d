/*
 * Two Unity UI components run the top of the game screen, plus a small wall-hit record. The bomb
 * component toggles a bomb mode from its button and spins a ring while the mode is on. When a bomb
 * goes off, it waits briefly, turns the mode off and records the used bomb. Model_Background lays
 * out the top bar and wires the shop, diamond shop, pause, gold-video and ball-video buttons. It
 * also tracks how many ball-for-video rewards remain and slides the video button panel into place.
 * Start must run before MoveToTarget, because it records the panel's home position, and InitData
 * sets the reward count the buttons read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TalroDor.BallX;

    public class Model_Item_Bomb : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so GetInstance returns null until a bomb component has woken, and the most
        /// recent one wins.
        /// </summary>
        private static Model_Item_Bomb instance;
        /// <summary>
        /// While true, every grid block accepts touch and Update spins the ring.
        /// </summary>
        public bool ActiveBomb = false;

        [SerializeField] RectTransform effectRing = null;
        [SerializeField] Image button;
        [SerializeField] Text num;
        /// <summary>
        /// Ring angle in degrees, advanced by Update and wrapped back to 0 at 360.
        /// </summary>
        float rotation = 0;
        Data_FunctionItem property;

        public static Model_Item_Bomb GetInstance()
        {
            return instance;
        }

        void Awake()
        {
            instance = this;
            if (button != null)
            {

                // Reuses or adds a MyButton on the image and routes its click here.
                ActiveButton(button).click = ClickBomb;
            }
        }

        void ClickBomb(MyButton btn)
        {
            // Clicks are ignored while the game is not stable.
            if (!LogicGame.GetInstance().isStable)
                return;
            // With no bombs left, the click opens the shop on the function item table instead of
            // arming, and logs "bomb_click" with "2" rather than "1".
            if (Utils.GetItemNum(ItemType.bomb) <= 0)
            {
                var panel = Panel_Shop.GetInstance();
                panel.Open(true, true);
                panel.ChangeToFunctionItemTable();
                panel.gameObject.SetActive(true);

                AdsManager.CheckPoint("bomb_click", "2", string.Empty, string.Empty);
                return;
            }
            // A second press while armed disarms the mode.
            ActiveBomb = !ActiveBomb;
            Model_Grid.instance.ActiveAllBlockTouch(ActiveBomb);
            if (ActiveBomb == true)
            {
                AdsManager.CheckPoint("bomb_click", "1", string.Empty, string.Empty);
            }
            else
            {
                // Only the visible angle is reset; the rotation field keeps its value, so the next
                // arming resumes spinning from the old angle.
                effectRing.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }

        /// <summary>
        /// Called after a detonation: block touch is shut off at once, and the rest of the
        /// bookkeeping waits in UnlockTouch.
        /// </summary>
        public void Bomb()
        {
            Model_Grid.instance.ActiveAllBlockTouch(false);
            StartCoroutine(UnlockTouch());
        }

        /// <summary>
        /// WaitForSecondsRealtime ignores timeScale, so the 0.2 s pause holds even while the game
        /// is paused. ActiveBomb stays true during the wait, so the ring keeps spinning until then.
        /// </summary>
        System.Collections.IEnumerator UnlockTouch()
        {
            //等一下，避免Cross爆炸后馬上點右上角爆炸造成Crash
            yield return new WaitForSecondsRealtime(0.2f);

            ActiveBomb = false;
            effectRing.localRotation = Quaternion.Euler(0, 0, 0);
            Model_Grid.instance.UpdateWaringing();
            // Passes -1 for the used bomb before the turn is saved, so the saved turn includes it.
            Utils.SaveItemNum(ItemType.bomb, -1);
            SaveTurnData.Save("SaveTurnData_ID");
            UpdateView();
        }

        void Start()
        {
            // Only the first Start reads the item data; everything below resets the mode to off.
            property = ItemManager.instance.GetFunctionItemData(ItemType.bomb);
            rotation = 0;
            ActiveBomb = false;
            effectRing.localRotation = Quaternion.Euler(0, 0, rotation);
            UpdateView();
        }

        public void UpdateView()
        {
            // With 3 bombs in stock the label reads "x3".
            num.text = "x" + Utils.GetItemNum(ItemType.bomb);
        }

        /// <summary>
        /// Adds MyButton only when the image lacks one; the sound replaces the click sound only
        /// when it is non-null.
        /// </summary>
        protected MyButton ActiveButton(Image image, AudioClip sound = null)
        {
            MyButton btn = image.GetComponent<MyButton>();
            if (btn == null)
            {
                btn = image.gameObject.AddComponent<MyButton>();
            }
            if (sound != null)
            {
                btn.mClickSound = sound;
            }
            return btn;
        }

        void Update()
        {
            // At 4 degrees per frame, one full turn takes 90 frames.
            if (ActiveBomb == true)
            {
                effectRing.localRotation = Quaternion.Euler(0, 0, rotation);
                rotation += 4;
                if (rotation >= 360)
                {
                    rotation = 0;
                }
            }
        }
    }
    
namespace TalroDor.BallX
{
    //左上角那個東西
    public class Model_Background : MonoBehaviour
    {
        /// <summary>
        /// Set lazily by GetInstance and overwritten with this component in Start.
        /// </summary>
        private static Model_Background instance;
        [SerializeField] RectTransform top = null;
        [SerializeField] RectTransform scoreContainer = null;
        [Space(5)]
        public RectTransform effectContainer = null;
        [SerializeField] Transform ballContainer = null;
        public RectTransform bossContainer = null;
        public RectTransform gridContainer = null;
        [Space(5)]
        //發球機
        public Model_PlayerController playerController = null;
        [Space(5)]
        //左上角的LB
        public Text currentScoreTxt = null;
        //右上角的LB
        public Text bestScoreTxt = null;
        //右上角的錢錢LB
        public Text goldNum = null;
        [Space(5)]
        public GameObject stick;
        public GameObject gloves1;
        public GameObject gloves2;
        public GameObject jiao;

        [Space(5)]
        [SerializeField] UnityEngine.UI.Image watchGoldBtn = null;
        [SerializeField] UnityEngine.UI.Text watchGoldTxtBtn = null;
        [SerializeField] UnityEngine.UI.Image watchBtn = null;
        [SerializeField] UnityEngine.UI.Text watchTxtBtn = null;
        [SerializeField] Text watchTipText = null;
        [SerializeField] Image shopBtn = null;
        [SerializeField] Image diamondShopBtn = null;
        [SerializeField] Image pauseBtn = null;
        
        [SerializeField] Image BtnPanel = null;

        /// <summary>
        /// Home position of the video button panel, captured in Start before anything moves it.
        /// </summary>
        private Vector3 BtnpanelPos = Vector3.zero; 
        //右上角watchBtn送球的LB
        private static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt watchTimes;
        //看影片送球按鈕呼吸燈控制
        private Animator watchGiveBallAni;

        /// <summary>
        /// PlayerPrefs key that stays 0 until MoveToTarget runs; ShowVideoBtn hides the panel while
        /// it is 0.
        /// </summary>
        readonly string id = "Fist_show_watch";
        //避免初始化第二次以後就要補球
        readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredString WATCH_FIRST_ID = "1024-WATCH_FIRST_ID";
        /// <summary>
        /// Looks for Panel_Game under the UI object and only loads and instantiates the prefab from
        /// Resources when the child is missing.
        /// </summary>
        public static Model_Background GetInstance()
        {
            if (instance == null)
            {
                var father = UnityEngine.GameObject.Find("UI").transform.Find("Panel_Game");
                if (father == null)
                {
                    instance = Instantiate(Resources.Load<Model_Background>("panel/Panel_Game"));
                }
                else
                {
                    instance = father.GetComponent<Model_Background>();
                }
            }
            return instance;
        }

        public Vector3 shopBtnPosition
        {
            get
            {
                return shopBtn.transform.position;
            }
        }

        public void UpdateShow()
        {
            watchGoldTxtBtn.text = "x" + Utils.GetWatchGoldTimes();
        }

        void Start()
        {
            BtnpanelPos = BtnPanel.transform.position;
            instance = this;
            Vector2 screenSize = Util.GetScreenSize(null);
            // Pins the top bar to the screen's top edge and the score container to the top center,
            // using Util's screen size.
            top.anchoredPosition = new Vector2(0, screenSize.y);
            scoreContainer.anchoredPosition = new Vector2(screenSize.x * 0.5f, screenSize.y);

            ActiveButton(shopBtn).click = (btn) =>
            {
                var panel = Panel_Shop.GetInstance();
                //應該是返回BallX畫面
                panel.StartClose = null;
                panel.gameObject.SetActive(true);
                panel.Open(true, true);

                AdsManager.CheckPoint("shop_entrance_click", "2", string.Empty, string.Empty);
                AdsManager.CheckPoint("shop_entrance_show", "2", string.Empty, string.Empty);
            };

            ActiveButton(diamondShopBtn).click = (btn) =>
            {
                var panel = Panel_Shop.GetInstance();
                panel.StartClose = null;
                panel.gameObject.SetActive(true);
                panel.ChangeToDiamondTable();
                panel.Open(true, true);
            };

            watchGoldTxtBtn.text = "x" + Utils.GetWatchGoldTimes();
            ActiveButton(watchGoldBtn).click = (btn) =>
            {
                // Does nothing once no gold-video views remain.
                if (Utils.GetWatchGoldTimes() <= 0) return;
                AdsManager.ShowVideo("2", (finish) => {
                    if (finish)
                    {
                        var watchDiamond = DataShop.instance.GetWatchDiamond();
                        Utils.AddCoins(watchDiamond);
                        // The value this returns is what the label shows as the new remaining
                        // count.
                        var times = Utils.CosetWatchGoldTimes();
                        watchGoldTxtBtn.text = "x" + times;
                        instance.goldNum.text = "" + Utils.currentGold;
                        Model_SayBubble.ShowTip(SayType.gold, watchDiamond);
                        //成功看完
                        AdsManager.CheckPoint("diamond_change", "1", "1", watchDiamond.ToString());
                        AdsManager.CheckPoint("video_entrance_click", "2", "1", string.Empty);
                    }
                    else
                    {
                        AdsManager.CheckPoint("video_entrance_click", "2", "0", string.Empty);
                    }
                });
            };

            ShowVideoBtn();


            if (watchTipText != null)
            {
                // The tip is shown only after the free first reward has been used.
                watchTipText.gameObject.SetActive(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(WATCH_FIRST_ID, 0) == 1);
            }

            AcitveWatchGiveBallAnimation(false);
            ActiveButton(watchBtn).click = (btn) =>
            {
                // Does nothing once no ball rewards remain.
                if (watchTimes <= 0) return;
                // The first press grants a ball with no video. The flag is saved at once so that a
                // restart does not grant the free ball again.
                if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(WATCH_FIRST_ID, 0) == 0)
                {
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(WATCH_FIRST_ID, 1);
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
                    WatchVedioGiveBalls();
                }
                else
                {
                    AdsManager.ShowVideo("1", (finish) => {
                        if (finish)
                        {
                            if (GameManager.GetInstance().isShowAchievement)
                            {
                                AchievementManager.GetInstance().Add(AchievementType._lookVideo_Single,0);
                            }
                            
                            WatchVedioGiveBalls();
                            AdsManager.CheckPoint("video_entrance_click", "1", "1", string.Empty);
                        }
                        else
                        {
                            AdsManager.CheckPoint("video_entrance_click", "1", "0", string.Empty);
                        }
                    });
                }
            };

            ActiveButton(pauseBtn).click = (btn) =>
            {
                Panel_Pause.GetInstance().gameObject.SetActive(true);
                Panel_Pause.GetInstance().Open(true, true);
                AdsManager.CheckPoint("pause_click", string.Empty, string.Empty, string.Empty);
            };
            // The player controller is set up before the panel hides itself; other code shows the
            // panel later.
            GetInstance().playerController.Init();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Also resets watchCore, the tween target that MoveToTarget reads, to the home position.
        /// </summary>
        public void ShowVideoBtn()
        {
            watchCore = BtnpanelPos;
            if (PlayerPrefs.GetInt(id, 0) == 0)
            {

                BtnPanel.gameObject.SetActive(false);
            }
            else
            {
                BtnPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Each call spends one reward, adds one extra shot ball and refreshes the label, bubble
        /// and tip. It then saves the turn so the ball survives a reload.
        /// </summary>
        void WatchVedioGiveBalls()
        {
            watchTimes--;
            if (watchTimes <= 0)
                watchTimes = 0;
            LogicGame.GetInstance().AddExtraShootBall(1);
            watchTxtBtn.text = "x" + watchTimes;
            Model_SayBubble.ShowTip(SayType.ball, 1);
            // When the game is stable, the remaining-ball display shows the extra balls plus one;
            // for example, 2 extra balls shows 3.
            if (LogicGame.GetInstance().isStable)
                Model_PlayerController.GetInstance().UpdateRemainBallNum(LogicGame.GetInstance().mShootExtraBallNum + 1);

            if (watchTipText != null)
            {
                watchTipText.gameObject.SetActive(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(WATCH_FIRST_ID, 0) == 1);
            }
            SaveTurnData.Save("SaveTurnData_ID");
        }

        Vector3 watchCore;
        DG.Tweening.Tweener watchGiveBallTweener;
        /// <summary>
        /// Raised while the panel slides in; the second tween checks it when it starts.
        /// </summary>
        bool watchGiveBallFlow = false;

        /// <summary>
        /// Marks the panel as shown, then jumps it to 300 left of and 500 above home; a home of
        /// (100, 200) starts it at (-200, 700). It slides back on X in 0.5 s with an overshoot,
        /// then waits 1 s and slides on Y for 0.5 s. SetUpdate(true) lets both tweens run while
        /// timeScale is 0.
        /// </summary>
        public void MoveToTarget()
        {
            var core = BtnpanelPos;
            watchGiveBallFlow = true;
            AcitveWatchGiveBallAnimation(false);
            PlayerPrefs.SetInt(id, 1);
            PlayerPrefs.Save();
            core.y += 500;
            core.x -= 300;
            BtnPanel.transform.position = core;

            watchGiveBallTweener = BtnPanel.transform.DOMoveX(watchCore.x, 0.5f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
            {
                watchGiveBallTweener = BtnPanel.transform.DOMoveY(watchCore.y, 0.5f).SetUpdate(true).SetDelay(1).OnStart(() =>
                {
                    // If the flag was cleared before the Y tween started, that tween is killed.
                    // Either way the flag is cleared, so a later MoveToTarget starts fresh.
                    if (!watchGiveBallFlow)
                    {
                        watchGiveBallTweener.Kill();
                        watchGiveBallTweener = null;
                    }
                    watchGiveBallFlow = false;
                });
            });
            BtnPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Balls and effects are deactivated, not destroyed; the loops walk children from last to
        /// first.
        /// </summary>
        public void RemoveAllBall()
        {
            for (int i = ballContainer.childCount - 1; i >= 0; i--)
            {
                ballContainer.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = effectContainer.childCount - 1; i >= 0; i--)
            {
                effectContainer.GetChild(i).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Caches the button's Animator on first use and does nothing if there is none. The pulse
        /// is forced off while no rewards remain, and the scale is reset to 1 so stopping the
        /// animator does not leave the button mid-pulse.
        /// </summary>
        public void AcitveWatchGiveBallAnimation(bool active)
        {
            if (watchGiveBallAni == null)
            {
                watchGiveBallAni = watchBtn.gameObject.GetComponent<Animator>();
            }

            if (watchGiveBallAni == null) return;

            if (watchTimes <= 0)
            {
                active = false;
            }

            watchGiveBallAni.enabled = active;
            watchBtn.transform.localScale = Vector3.one;
        }

        public void InitData()
        {
            // Starts a turn with the default number of ball rewards.
            InitData(Utils.VALUE_TURN_EXTRA_SHOOT);
        }

        /// <summary>
        /// Sets the reward count directly, for example to a saved value, and shows the diamond shop
        /// button only when GameManager allows it.
        /// </summary>
        public void InitData(int forceWatchTimes)
        {
            diamondShopBtn.gameObject.SetActive(GameManager.GetInstance().isShowDiamondShop);
            watchTimes = forceWatchTimes;
            watchTxtBtn.text = "x" + watchTimes;
            watchGoldTxtBtn.text = "x" + Utils.GetWatchGoldTimes();
        }

        public int watchTimesGiveBall
        {
            get
            {
                return watchTimes;
            }

        }

        /// <summary>
        /// Same lookup as the bomb component's: MyButton is added only if missing, and a null sound
        /// leaves the click sound unchanged.
        /// </summary>
        MyButton ActiveButton(Image image, AudioClip sound = null)
        {
            MyButton btn = image.GetComponent<MyButton>();
            if (btn == null)
            {
                btn = image.gameObject.AddComponent<MyButton>();
            }
            if (sound != null)
            {
                btn.mClickSound = sound;
            }
            return btn;
        }
    }

        /// <summary>
        /// Records when a wall was hit: the constructor stamps hitTime from realtimeSinceStartup,
        /// and the caller fills wallType.
        /// </summary>
        public class HitWall
    {
        public int wallType;
        public float hitTime;
        public HitWall()
        {
            hitTime = Time.realtimeSinceStartup;
        }
    }
    }
