/*
 * Boots the game scene. Awake wires singletons, the pool and the frame rate; Start loads
 * achievements, equipment and panels and lets Update begin. StartGame clears the board and
 * launches a round, and the player controller is replayed at the end of that frame. Update also
 * runs an idle timer that shows an interstitial ad after sixty real seconds with no input, a
 * settled board and no video on screen.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using Tools;
namespace TalroDor.BallX
{
    public class GameManager : MonoBehaviour
    {
        static GameManager _instance;
        public bool isUseLeaderboard;
        public bool isUseBanner;
        public bool isIpadPackage;
        public float sideDistance;
        public bool isChannelPackage;
        public bool isShowLog;
        public bool isDebug;
        public bool isUseTriangle;
        public bool isUsePlayerMove;
        public bool isShowDiamondShop;
        public bool isShowAchievement;
        [SerializeField]
        CanvasScaler _uiScaler;
        [HideInInspector]
        public Vector2 designSize = new Vector2(720, 1280);
        public bool isUseAllClear = true;
        public int isInitShootBalls;
        public bool isUseBoss = true;

        public RectTransform UILayer;

        
        public static GameManager GetInstance()
        {
            return _instance;
        }
        Model_Grid _modelGrid;
        
        public Model_Grid ModelGrid { get { return _modelGrid; } }

        [HideInInspector]
        public LogicGame mLogic;
        [HideInInspector]
        public SpawnPool mPool = null;
        [HideInInspector]
        public float mDeadLine;

        public bool isShowVideo;

        public void InGame(bool isIn){
            Model_Background.GetInstance().gameObject.SetActive(isIn);
            Panel_Open.GetInstance().gameObject.SetActive(!isIn);
        }
        /// <summary>
        /// Idle threshold in unscaled seconds.
        /// </summary>
        readonly float ShowAdsInterstitial = 60f;
        public float runTime;
        void CheckShowAdsInterstitial()
        {
            // Unscaled time keeps the ad delay in real seconds even when ItemManager changes
            // Time.timeScale; at a time scale of 1.2 it still takes 60 real seconds.
            runTime += Time.unscaledDeltaTime;
            if (runTime < ShowAdsInterstitial)
            {
                return;
            }
            // runTime is reset after showing, so the next ad needs another full idle minute.
            AdsManager.ShowInterstitial();
            runTime = 0; ;
        }

        void Update()
        {
            // Start sets this flag, so Update does nothing until Start has loaded the game's data.
            if (!loadFinishGame)
            {
                return;
            }
            // Each of these conditions restarts the idle count every frame, so the ad can only
            // fire while the board is stable, no video plays and the pointer is up.
            if (!LogicGame.GetInstance().isStable)
            {
                runTime = 0;
            }
            if (isShowVideo)
            {
                runTime = 0;
            }

            if (InputManager.IsLeftMouseButtonDown || InputManager.IsLeftMouseButtonKeep)
            {
                runTime = 0;
            }
            CheckShowAdsInterstitial();
        }
        bool loadFinishGame;
        void Awake()
        {
            loadFinishGame = false;
            isShowVideo = false;
            runTime = 0;

            AndroidManager.Create();
            SoundManager.GetInstance();
            Application.targetFrameRate = 60;

            Util.GetScreenSize ( _uiScaler );

            Manager_Pool.GetInstance().name = "POOL";
            mPool = PoolManager.Pools["pool"];

            _inited = false;
            _instance = this;
            _modelGrid = GetComponent<Model_Grid>();
            mLogic = GetComponent<LogicGame>();

            // Turns off Unity's default logger, so Debug.Log calls elsewhere print nothing.
            Debug.logger.logEnabled = false;
        }

        void Start()
        {
            loadFinishGame = true;
            LoadPanel.InitPanel(UILayer);
            LeaderboardManager.GetInstance();
            Utils.Init();
            // This runs in Start because Unity runs every scene object's Awake before any Start,
            // so AchievementManager's instance is already set.
            AchievementManager.GetInstance().Init();
            ItemManager.instance.UpdateEquipItem();
            AdsManager.NoAds();
        }

        public void RemoveAllBall()
        {
            Model_Background.GetInstance().RemoveAllBall();
            Model_Grid.instance.RemoveAllBlock();
        }

        bool _inited = false;

        /// <summary>
        /// Only sets _inited once; later calls change nothing.
        /// </summary>
        public void InitGame()
        {

            if (!_inited)
            {
                _inited = true;
            }
        }

        public void StartGame(string SaveID)
        {
            // The old balls and blocks are cleared and the grid is reset before LogicGame starts
            // the new round from SaveID.
            RemoveAllBall();
            _modelGrid.InitData();

            mLogic.StartGame(_modelGrid, SaveID);

            StartCoroutine(Restart());

        }

        /// <summary>
        /// ReplayGame runs at the end of the frame in which StartGame was called, after LogicGame
        /// has started the round.
        /// </summary>
        IEnumerator Restart()
        {
            yield return new WaitForEndOfFrame();
            Model_PlayerController.GetInstance().ReplayGame();
        }

    }
}
