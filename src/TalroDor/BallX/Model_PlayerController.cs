/*
 * Turns pointer input into aiming and shooting for the player's launcher. While LogicGame.isStable
 * is true, Update runs CheckStableTouch: it ignores UI hits and an active bomb, draws the aim line
 * through FixAim while the pointer is held, and starts a shot on release. Once a shot clears
 * isStable, Update fires the queued extra balls one per ItemManager.shootDelay, then asks
 * shootAction to move to its landing spot. Callbacks join the parts: the arm-wave end spawns the
 * main ball, the ring end sets _canAim, and the move end sets _moveDone. Aiming needs both of
 * those flags.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

/// <summary>
/// 玩家角色控制器
/// </summary>
namespace TalroDor.BallX
{
    public class Model_PlayerController : MonoBehaviour
    {
        [HideInInspector]
        public Action<Vector3> ShootBall;

        [SerializeField]
        private RectTransform _armRectTrans;
        [SerializeField]
        private RectTransform _ballRectTrans;
        [SerializeField]
        private RectTransform _aimRectTrans;
        [SerializeField]
        private RectTransform _ballContainer;

        [SerializeField]
        private Image _effectRing;

        [SerializeField]
        private Text _ballNumber;

        public GameObject iosXScores;
        public Text iosScoresTXT;

        private static Model_PlayerController _instance;

        public UnityAction WaitForTime;

        private SpawnPool _pool;
        private LogicGame _logic;
        private RectTransform _ballLayer;

        private Vector3 aimStartPosition;
        private Vector3 touchPosition;

        private bool _isReady;
        /// <summary>
        /// NaN marks "not yet computed". FixAim fills it once on its first call.
        /// </summary>
        float _scaleDistance = float.NaN;
        private float _lastShootTime;

        #region 动画效果
        private EM_PC_Effect _effect;
        #endregion

        private bool _canAim;

        private bool _moveDone;

        /// <summary>
        /// The number of extra balls still to fire this turn, held as an ObscuredInt from the
        /// anti-cheat library.
        /// </summary>
        private ObscuredInt _extraShootNum = 0;

        [HideInInspector]
        public EM_PC_ShootBallAction shootAction;

        [HideInInspector]
        public Transform firstBall;

        public static Model_PlayerController GetInstance()
        {
            return _instance;
        }

        void Awake()
        {
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            if (iosXScores != null)
            {
                iosXScores.SetActive(false);
            }

            // shootAction and _effect are created before ReplayGame and Init because both use
            // them. _pool and _logic must be set before AddBall runs.
            shootAction = new EM_PC_ShootBallAction(transform);
            shootAction.MoveDone = () =>
            {
                _moveDone = true;
            };

            _effect = new EM_PC_Effect(_armRectTrans, _ballRectTrans, _effectRing);
            _effect.WaveArmEnded = WaveArmEnded;
            _effect.RingEnded = () =>
            {
                _canAim = true;
            };

            _pool = GameManager.GetInstance().mPool;
            _logic = LogicGame.GetInstance();

            ReplayGame();
            Init();
        }

        public void UpdateScore(string scores)
        {
            if (iosScoresTXT != null)
            {
                iosScoresTXT.text = scores;
            }
        }

        /// <summary>
        /// 修改球的剩余数量显示。
        /// </summary>
        /// <param name="balls">Balls.</param>
        public void UpdateRemainBallNum(int balls)
        {
            _ballNumber.text = "X" + balls;
            if (GameManager.GetInstance().isShowAchievement)
            {
                AchievementManager.GetInstance().Add(AchievementType._ballNums, balls);
            }
        }

        /// <summary>
        /// 重新玩。
        /// </summary>
        public void ReplayGame()
        {
            // Both flags start true, so the player can aim at once after a restart.
            _canAim = true;
            _moveDone = true;
            _effect.Init();
            shootAction.InitData();
            shootAction.RestPlayerLocaiton();
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        public void Init()
        {
            if (_effect != null)
            {
                _effect.Init();
                _effect.ShowHandBall();
            }
            // The aim origin is taken from the aim line's world position each time Init runs,
            // which is at start and at every EndTurn.
            aimStartPosition = _aimRectTrans.position;
            _extraShootNum = 0;
            _aimRectTrans.gameObject.SetActive(false);
        }

        /// <summary>
        /// 当结束一个回合。
        /// 利用了ring。
        /// </summary>
        public void EndTurn()
        {
            Init();
            _effect.ShowRing();
            // Shows the extra-ball count plus the main ball. For example, 4 extra balls displays
            // "X5".
            UpdateRemainBallNum((int)LogicGame.GetInstance().mShootExtraBallNum + 1);
        }

        public void AddBall(Vector3 direction)
        {
            Transform ball = _pool.Spawn("Model_Ball");
            ball.SetParent(_ballContainer);
            // Balls start at the player's scaled horizontal offset inside the container, and only
            // balls added here are registered with LogicGame.
            ball.localPosition = new Vector3(shootAction.playerOffsetXScale, 0, 0);
            ball.localScale = Vector3.one;
            Model_Ball b = ball.GetComponent<Model_Ball>();
            b.InitFly(direction);
            _logic.AddBallToList(b);
        }

        void WaveArmEnded()
        {
            // The direction runs from the player's current shot point to the last touch. It is
            // normalised, so the distance of the touch does not change the ball speed.
            Vector3 shotPosition = new Vector3(aimStartPosition.x + shootAction.playerOffsetX, aimStartPosition.y, aimStartPosition.z);
            AddBall((touchPosition - shotPosition).normalized);
            // 发射小球
            if (ShootBall != null)
            {
                ShootBall(Vector3.zero);
            }

            _aimRectTrans.gameObject.SetActive(false);
            _aimRectTrans.sizeDelta = new Vector2(_aimRectTrans.sizeDelta.x, 0);  // 设置长度为0
            // 注意旋转方向
            _aimRectTrans.rotation = Quaternion.Euler(0, 0, 0);
            // After the main ball leaves, the counter shows the extra balls that are still queued.
            UpdateRemainBallNum((int)_extraShootNum);
        }

        /// <summary>
        /// 发射球。
        /// </summary>
        public void ShotBall(bool turnStart = false)
        {
            _aimRectTrans.gameObject.SetActive(false);
            _lastShootTime = Time.realtimeSinceStartup;

            var delayTime = _effect.ShootBall();

            // Moving the timestamp back by the effect's delay makes the next extra shot come
            // sooner. For example, now 10 and delay 0.3 give 9.7, so with shootDelay 0.5 the next
            // extra ball fires once real time passes 10.2.
            _lastShootTime -= delayTime;
            // 回合开始时额外发射的球
            if (turnStart && (int)ItemManager.instance.extraShootBallEachTurn > 0)
            {
                int horizontalDirection = 1;
                float distance = 150f;
                Vector3 shotPosition = new Vector3(aimStartPosition.x + shootAction.playerOffsetX, aimStartPosition.y, aimStartPosition.z);
                Vector3 target = new Vector3(touchPosition.x, touchPosition.y, 0);
                for (int i = 0; i < (int)ItemManager.instance.extraShootBallEachTurn; i++)
                {
                    // The x offset builds up while the sign alternates, which spreads targets on
                    // both sides. With start x the targets are x, x-150, x+150, x-300, and so on.
                    target.x = target.x + horizontalDirection * i * distance;
                    Transform ball = _pool.Spawn("Model_Ball");
                    ball.SetParent(_ballContainer);
                    ball.localPosition = new Vector3(shootAction.playerOffsetXScale, 0, 0);
                    ball.localScale = Vector3.one*0.7f;
                    Model_Ball b = ball.GetComponent<Model_Ball>();
                    // These turn-start balls are drawn at 0.7 scale and are not added to
                    // LogicGame's ball list.
                    b.InitFly((target - shotPosition).normalized, true);
                    horizontalDirection *= -1;
                }
            }
        }

        /// <summary>
        /// 微调。
        /// </summary>
        void FixAim()
        {
            if(float.IsNaN(_scaleDistance)){
                // Converts screen pixels to design units. For example, a design width of 720 on a
                // 1440-pixel screen gives 0.5.
                _scaleDistance = GameManager.GetInstance().designSize.x * 1f / Screen.width;
            }

            var pivot = new Vector2(aimStartPosition.x + shootAction.playerOffsetX,aimStartPosition.y);

            float distanceX = touchPosition.x - pivot.x;
            float distanceY = touchPosition.y - aimStartPosition.y;

            float angle = 0;
            if (distanceX != 0)
                angle = Mathf.Atan(Mathf.Abs(distanceX) / distanceY) * (distanceX > 0 ? -1 : 1) * Mathf.Rad2Deg;

            float dist = 200 + Vector2.Distance(touchPosition, pivot) * _scaleDistance;

            // 设置长度
            _aimRectTrans.sizeDelta = new Vector2(_aimRectTrans.sizeDelta.x, dist);
            // 注意旋转方向
            _aimRectTrans.rotation = Quaternion.Euler(0, 0, angle);
            _aimRectTrans.gameObject.SetActive(true);
        }

        /// <summary>
        /// 设置额外发射的球的数量。
        /// </summary>
        public void AddExtraShootNum()
        {
            _extraShootNum++;
        }

        /// <summary>
        /// 检查是否点击了球台，并且方向是合法的。
        /// </summary>
        private void CheckStableTouch()
        {
            // No aiming while a bomb is being placed.
            if (Model_Item_Bomb.GetInstance ().ActiveBomb) {
                return;
            }
            // 检查点击是否在地面上
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.pressPosition = Input.mousePosition;
            eventData.position = Input.mousePosition;

            List<RaycastResult> list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, list);
            // Any UI element under the pointer cancels the shot, so taps on buttons never fire.
            if (list.Count > 0)// 点击 UGUI 控件，不进行发射
                return;

            if (InputManager.IsLeftMouseButtonDown || InputManager.IsLeftMouseButtonKeep || InputManager.IsLeftMouseButtonUp)
            {
                touchPosition = Input.mousePosition;
                var pivot = new Vector2(aimStartPosition.x + shootAction.playerOffsetX, aimStartPosition.y);

                float distanceX = touchPosition.x - pivot.x;
                float distanceY = touchPosition.y - aimStartPosition.y;

                float angle = 0;
                if (distanceX != 0)
                    angle = Mathf.Atan(Mathf.Abs(distanceX) / distanceY) * (distanceX > 0 ? -1 : 1) * Mathf.Rad2Deg;

                // Touches below the pivot and near-horizontal angles are rejected. A touch level
                // with the pivot but off to the side divides by zero, gives 90°, and is rejected
                // too.
                if (touchPosition.y < aimStartPosition.y || Mathf.Abs(angle) >= 80)
                {
                    _aimRectTrans.gameObject.SetActive(false);
                    return;
                }

                if (InputManager.IsLeftMouseButtonUp)
                {
                    if(_canAim && _moveDone){
                        // Clearing isStable switches Update into firing mode on the next frame.
                        LogicGame.GetInstance().isStable = false;
                        shootAction.StartShoot();
                        _extraShootNum = LogicGame.GetInstance().mShootExtraBallNum;
                        _canAim = false;
                        // When player movement is enabled, aiming stays locked until shootAction
                        // reports its move is done.
                        _moveDone = GameManager.GetInstance().isUsePlayerMove ? false : true;
                        ShotBall(true);
                    }
                }
                else
                {
                    if(_canAim && _moveDone){
                        FixAim();
                    }
                }
            }
        }

        void Update()
        {
            // Hides the aim line whenever no touch is present.
            if (!InputManager.IsHasTouch())
            {
                _aimRectTrans.gameObject.SetActive(false);
            }
            if (!LogicGame.GetInstance().isStable)
            {
                if (_extraShootNum > 0 && Time.realtimeSinceStartup - _lastShootTime > (float)ItemManager.instance.shootDelay)
                {
                    _extraShootNum--;
                    ShotBall();
                }
                // Once no extra balls remain, the move to the landing spot is requested on every
                // frame until the turn becomes stable again.
                if (_extraShootNum <= 0 && shootAction != null)
                {
                    shootAction.MoveToLandLocation();
                }
            }
            else
            {
                CheckStableTouch();
            }
        }
    }
}
