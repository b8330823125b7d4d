/*
 * Holds the per-game state of a ball-shooting session: turn number, score and best score, the
 * extra-ball count, and the balls in flight. Setting isStable to false starts a round and records
 * how many balls must come back. Each returning ball calls RemoveBallFromList, and when the last
 * is back the turn advances, the grid moves down and queued extra balls are added. Setting
 * isStable to true goes through LogicBoss.UpdateTurn, and the game becomes stable only in its
 * callback. StartGame resets state, prepares the boss logic, spends one of the daily try-on uses,
 * then loads a saved turn or builds a fresh one.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Linq;
using UnityEngine.Events;

namespace TalroDor.BallX
{
    /// <summary>
    /// 游戏逻辑 (游戏过程中的逻辑表现)--重开游戏也会重新赋值
    /// </summary>
    public class LogicGame : MonoBehaviour
    {
        /// <summary>
        /// 当前实体
        /// </summary>
        private static LogicGame _instance;
        /// <summary>
        /// 游戏信号
        /// </summary>
        private Model_Grid _grid;
        /// <summary>
        /// 处于球已添加的列表中可以增加的球数量
        /// </summary>
        private int ballToAddCount = 0;

        /// <summary>
        /// 发射模式下捡球后增加当前发射的球数量
        /// </summary>
        private int _addShootBall;
        /// <summary>
        /// 时间缩放数
        /// </summary>
        private ObscuredFloat m_TimeScaleAdd;
        /// <summary>
        /// 当前分数
        /// </summary>
        private ObscuredInt _currentScore=0;
        /// <summary>
        /// 最高的分数
        /// </summary>
        private ObscuredInt _bestScore;
        /// <summary>
        /// 当前轮数
        /// </summary>
        [HideInInspector]
        public int turn;
        /// <summary>
        /// 当前的发射的数量
        /// </summary>
        [HideInInspector] public ObscuredInt mShootExtraBallNum;
        /// <summary>
        /// 是否游戏
        /// </summary>
        [HideInInspector] public bool mGameOver;
        /// <summary>
        /// 临时的发射球数量
        /// </summary>
        private ObscuredInt _tempShootExtraBallNum;
        /// <summary>
        /// 掉血警告
        /// </summary>
        [HideInInspector] public int removeWarning = 1;
        /// <summary>
        /// 当前游戏的稳定状态
        /// </summary>
        private bool _isStable = true;
        /// <summary>
        /// 所有发射的小球的列表(包括当前的小球)--用来检测该轮发射完毕
        /// </summary>
        private List<Model_Ball> _ballList = new List<Model_Ball>();
        /// <summary>
        /// 增加球的概率
        /// </summary>
        private float addBallProbability = .75f;
        /// <summary>
        /// 续火杆道具每次启动它需要充能的回合数
        /// </summary>
        public int m_UseKill3RowTimes = 1;
        /// <summary>
        /// Set from Utils.VAULE_ALLCLEAR_TURN at every StartGame.
        /// </summary>
        public int m_allClearReardTurn = 0;
        /// <summary>
        /// Countdown shared with LogicBoss.UpdateTurn, which decrements it on each boss turn and
        /// allows several bosses in one turn only after it reaches zero.
        /// </summary>
        public int m_doubleBossTimes = 0;
        /// <summary>
        /// ObscuredPrefs key holding the date, written as year-month-day, when the try-on allowance
        /// was last reset.
        /// </summary>
        private readonly string TRYON_ID = "TRYON_ID";
        /// <summary>
        /// ObscuredPrefs key holding the remaining try-on count.
        /// </summary>
        private readonly string TRYON_TIMES_ID = "TRYON_TIMES_ID";
        /// <summary>
        /// Remaining try-on count; reset to 2 when no date is stored or a day has passed since the
        /// stored one.
        /// </summary>
        private ObscuredInt tryOn = 2;
        /// <summary>
        /// Captured in CheckCouldTryOn and written out by SaveDate.
        /// </summary>
        private System.DateTime currentTime;

        void Awake()
        {
            _instance = this;
        }
        /// <summary>
        /// 获取逻辑表现的实例
        /// </summary>
        /// <returns></returns>
        public static LogicGame GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// 是否处于稳定状态
        /// </summary>
        public bool isStable
        {
            get
            {
                return _isStable;
            }

            set
            {
                // Example: with 4 extra balls, 5 returns must be counted by RemoveBallFromList
                // before the round can end.
                if (!value)
                {
                    //设置当前的非稳定状态
                    _isStable = false;
                    //临时的发射球数量等于发射小球数
                    _tempShootExtraBallNum = mShootExtraBallNum + 1;
                    return;
                }
                // Becoming stable is deferred. The boss turn runs first, and its callback restores
                // the turn time scale and only then sets _isStable, so the getter stays false
                // while bosses are moving.
                LogicBoss.GetInstance().UpdateTurn(() =>
                {
                    ItemManager.instance.ChangeTimeScale((float)ItemManager.instance.m_turnTimeScale);
                    _isStable = true;
                });
            }
        }
        /// <summary>
        /// 获取处于当前游戏的分数
        /// </summary>
        public ObscuredInt currentScore
        {
            get
            {
                return _currentScore;
            }

            set
            {
                _currentScore = value;
            }
        }

        /// <summary>
        /// 在游戏时头顶级别+addBall
        /// </summary>
        /// <param name="addBallNum"></param>
        public void AddExtraShootBall(int addBallNum = 1)
        {
            // Outside a round the balls are added at once. During a round they are queued in
            // _addShootBall and applied when RemoveBallFromList ends the round, so the count for
            // the current shot does not change.
            if (isStable)
            {
                //如果是继续游戏，发射的球+addBallNum
                mShootExtraBallNum += addBallNum;
                return;
            }
            _addShootBall += addBallNum;
        }

        public void AddScore(int score = -1)
        {
            // A non-positive score means the default amount, which grows by one every 15 turns
            // using integer division: turn 14 gives 1, turn 31 gives 3.
            if (score <= 0)
            {
                _currentScore = (ObscuredInt)(_currentScore + (Mathf.FloorToInt(turn / 15) + 1));
            }
            else
            {
                _currentScore = (ObscuredInt)(_currentScore + score);
            }
            UpdateScore();
        }

        private void UpdateScore()
        {
            Model_Background.GetInstance().currentScoreTxt.text = _currentScore.ToString();

            Model_PlayerController.GetInstance().UpdateScore(_currentScore + "");

            // The stored best is read again each time and saved only when the current score passes
            // it.
            _bestScore = Utils.bestScores;
            if (_bestScore < _currentScore)
            {
                _bestScore = _currentScore;
                Utils.SetBestScore(_bestScore);
            }
            Model_Background.GetInstance().bestScoreTxt.text = _bestScore.ToString();
        }

        /// <summary>
        /// 移除当前的球
        /// </summary>
        /// <param name="ballModel"></param>
        public void RemoveBallFromList(Model_Ball ballModel)
        {
            // A ball that was never registered, or was already removed, is only logged and does
            // not count toward ending the round.
            if (_ballList.Contains(ballModel))
            {
                _ballList.Remove(ballModel);
            }
            else
            {
                SNKDebuger.LogWarning("不存在当前的球");
                return;
            }
            _tempShootExtraBallNum--;
            // Nothing ends while the game is stable or while the grid is still moving down, even
            // if the count reaches zero.
            if (_isStable || _grid.isMoving)
            {
                return;
            }
            if (_tempShootExtraBallNum <= 0)
            {
                // The round ends only when the count is used up and no registered ball is left, so
                // whichever of the two happens last triggers it.
                if (_ballList != null && _ballList.Count > 0)
                {
                    return;
                }
                _ballList = new List<Model_Ball>();
                //新的局数
                _tempShootExtraBallNum = 0;
                //当前的轮数
                turn++;
                if (GameManager.GetInstance().isShowAchievement)
                {
                    AchievementManager.GetInstance().Add(AchievementType._turn, 0);
                }
                Debug.Log("当前轮数" + turn);
                // Turn 3 shows the watch-for-ball animation and turn 8 hides it again.
                if (turn == 3)
                {
                    Model_Background.GetInstance().AcitveWatchGiveBallAnimation(true);
                }
                else if (turn == 8)
                {
                    Model_Background.GetInstance().AcitveWatchGiveBallAnimation(false);
                }
                _grid.MoveDown();
                // Extra balls collected during the round are applied only now, after the grid has
                // started moving.
                mShootExtraBallNum += _addShootBall;
                _addShootBall = 0;
            }
        }
        /// <summary>
        /// 游戏结束
        /// </summary>
        public void GameOver()
        {
            // Closes the all-clear reward panel if it is open, clears bosses and the saved turn,
            // and resets the turn and the row-kill charge before flagging the game over.
            if(Panel_AllClearReward.GetInstance().gameObject.activeSelf)
            {
                Panel_AllClearReward.GetInstance().ClosePanel();
            }
            LogicBoss.GetInstance().RemoveAll();
            SaveTurnData.Clear();
            if (GameManager.GetInstance().isShowAchievement)
            {
                AchievementManager.GetInstance().DeleteOne();
            }
            turn = 0;
            m_UseKill3RowTimes = 1;
            mGameOver = true;
        }

        /// <summary>
        /// 游戏失败面板
        /// </summary>
        public void ShowPanelFail()
        {
            Panel_Fail panelFail = Panel_Fail.GetInstance();
            panelFail.gameObject.SetActive(true);
            panelFail.OpenPanel((int)_currentScore, (int)_bestScore);
        }

        /// <summary>
        /// 添加小球锁定的计数
        /// </summary>
        /// <param name="ballModel"></param>
        public void AddBallToList(Model_Ball ballModel)
        {
            // Every launched ball must be registered here so that RemoveBallFromList can count its
            // return.
            _ballList.Add(ballModel);
        }

        /// <summary>
        /// 开始游戏(游戏开始的初始化工作)
        /// </summary>
        /// <param name="grid">合格的游戏信号</param>
        /// <param name="SaveID"></param>
        public void StartGame(Model_Grid grid, string SaveID)
        {
            // Handler assigned to WaitForTime; it drops all tracked balls and moves the grid down
            // without increasing turn.
            Model_PlayerController.GetInstance().WaitForTime=()=>
            {
                SNKDebuger.Log("超时，进入下一轮");
                _ballList = new List<Model_Ball>();
                _tempShootExtraBallNum = 0;
                _grid.MoveDown();
            };
            Model_RemoveRowBtn.instance.gameObject.SetActive(true);
            Debug.Log("初始化游戏");
            mGameOver = false;
            isStable = true;
            
            if (_ballList != null)
            {
                _ballList.Clear();
            }
            _ballList = new List<Model_Ball>();
            _grid = grid;
            _grid.isMoving = false;
            Model_Background.GetInstance().AcitveWatchGiveBallAnimation(false);
            m_TimeScaleAdd = 0;
            m_UseKill3RowTimes = 1;
            CheckCouldTryOn();
            

            // InitData runs first, so LogicBoss has its grid and game references before RemoveAll
            // clears leftover bosses, which can touch the grid.
            LogicBoss.GetInstance().InitData();
            LogicBoss.GetInstance().RemoveAll();

            if (Model_RemoveRowBtn.instance != null)
            {
                Model_RemoveRowBtn.instance.Hide(true);
            }

            if (GameManager.GetInstance().isChannelPackage)
            {
                Utils.ResetTryID();
                Model_TryOn.instance.Show();
            }

            m_allClearReardTurn = (int)Utils.VAULE_ALLCLEAR_TURN;
            SaveTurnData.Load((hasData) =>
            {
                // Fresh values are set only when no saved turn exists; a loaded save keeps what it
                // restored. The remaining count shown adds the base ball to the extra balls.
                if (!hasData)
                {
                    _currentScore = 0;
                    _addShootBall = 0;
                    removeWarning = (int)Utils.VALUE_REMOVE_ROW_TIMES;
                    mShootExtraBallNum = GameManager.GetInstance().isInitShootBalls + (int)ItemManager.instance.extraShootBallStartGame;
                    turn = 1;
                    _grid.CreateLine();
                    Effect_DeadLine.instance.ChangeType(WarningType.small);
                    Model_TipGameOVer.instance.Show();
                    Model_Background.GetInstance().InitData();
                }
                Model_PlayerController.GetInstance().UpdateRemainBallNum(mShootExtraBallNum+1);
                Model_Background.GetInstance().goldNum.text = Utils.currentGold + "";
                UpdateScore();
                // Invoked by method name after one second of scaled time, so renaming
                // ShowWatchGiveBallBtn breaks this call without a compile error.
                Invoke("ShowWatchGiveBallBtn", 1);
                ItemManager.instance.ChangeTimeScale((float)ItemManager.instance.m_turnTimeScale);

                Model_Item_Bomb.GetInstance().UpdateView();
            }, SaveID);
        }

        private void ChangeTimeSpeed()
        {
        }

        private void ShowTryOn()
        {
            // Each call spends one try-on and stores the new count. At exactly zero with a try-on
            // cloth set, the try-on view is shown. Otherwise the cloth id is cleared and the
            // equipment refreshed, which also covers counts below zero after further starts.
            tryOn--;
            ObscuredPrefs.SetInt(TRYON_TIMES_ID, tryOn);
            Utils.ResetTryID();

            Model_TryOn.instance.hasTryOn = false;
            if (tryOn == 0 && Utils.tryClothID > 0)
            {
                Model_TryOn.instance.Show();
            }
            else
            {
                Utils.tryClothID = -1;
                ItemManager.instance.UpdateEquipItem();
            }
        }

        private void ShowWatchGiveBallBtn()
        {
            Model_Background.GetInstance().MoveToTarget();
        }

        private void CheckCouldTryOn()
        {
            // Defaults to 2 when nothing is stored.
            tryOn = ObscuredPrefs.GetInt(TRYON_TIMES_ID, 2);

            currentTime = System.DateTime.Now;
            string savedDate = ObscuredPrefs.GetString(TRYON_ID, string.Empty);
            string[] dateParts = savedDate.Split('-');
            // Fewer than three parts means no usable stored date, as with the empty default, so
            // the allowance is reset and today's date saved.
            if (dateParts.Length < 3)
            {
                tryOn = 2;
                SaveDate();
            }
            else
            {
                // The saved date is read as midnight, so a reset happens on any run at least 24
                // hours after that midnight.
                DateTime savedTime = new DateTime(int.Parse(dateParts[0]), int.Parse(dateParts[1]), int.Parse(dateParts[2]));
                if ((currentTime - savedTime).TotalDays >= 1)
                {
                    tryOn = 2;
                    SaveDate();
                }
            }
            // Runs after any reset, so each game start uses up one try-on: starting from 2, the
            // first start leaves 1 and the second leaves 0.
            ShowTryOn();
        }

        private void SaveDate()
        {
            ObscuredPrefs.SetInt(TRYON_TIMES_ID, tryOn);
            // Written without zero padding, for example month 3 as 3, which int.Parse reads back
            // unchanged.
            string currentTimeStr = currentTime.Year + "-" + currentTime.Month + "-" + currentTime.Day;
            ObscuredPrefs.SetString(TRYON_ID, currentTimeStr);
        }
    }
}
