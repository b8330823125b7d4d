/*
 * Keeps the persistent achievement counters in tamper-resistant ObscuredInt fields and marks cells
 * in _achievementList as finished once a counter reaches a cell's target. Init must run first to
 * load every counter from ObscuredPrefs. After that, Add bumps a counter, writes it back, runs
 * isFinish against the new value and saves. Check reads a counter for display and also runs
 * isFinish, so just querying a value can complete an achievement. Finishing any cell calls Add for
 * the finish-all counter, which re-enters isFinish for that type, and three boolean prefs keep
 * some achievements hidden until their counter crosses a threshold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.Detectors;

namespace TalroDor.BallX
{
    /// <summary>
    /// Single-instance component: GetInstance returns whichever instance ran Awake last, and null
    /// before any Awake has run.
    /// </summary>
    public class AchievementManager : MonoBehaviour
    {
        private static AchievementManager _instance;
        

        /// <summary>
        /// Pref keys for the counters; each key stores the matching ObscuredInt below, so renaming
        /// a key leaves progress saved under the old key unread.
        /// </summary>
        private static readonly string TURN = "Turn";
        private static readonly string BLOCK_FIVE = "Block_Five";
        private static readonly string BLOCK_TEN = "Block_Ten";
        private static readonly string PLAYTIMES = "PlayTimes";
        private static readonly string BALLNUMS = "BallNums";
        private static readonly string BOSSNUMS = "BossNums";
        private static readonly string TRYNUMS = "TryNums";
        private static readonly string BOOMNUMS = "BoomNums";
        private static readonly string KILLROWSNUMS = "KillRowsNums";
        private static readonly string KILLROWSNUMS_SINGLE = "KillRowsNums_Single";
        private static readonly string SOUNDNUMS = "SoundNums";
        private static readonly string FINISHALL = "FinishAll";
        private static readonly string LOOKVIDEO = "LookVideo";

        /// <summary>
        /// Keys for the hide flags; each flag is true (hidden) by default and Add sets it to false
        /// once its counter reaches the threshold.
        /// </summary>
        private static readonly string LOOKVIDEO_HIDE= "_lookVideo_Hide";
        private static readonly string KILLROWSNUMS_SINGLE_HIDE = "_killRowsNums_Single_Hide";
        private static readonly string BOSSNUMS_HIDE = "_bossNums_Hide";


        [SerializeField]
        ObscuredInt _turn;
        [SerializeField]
        ObscuredInt _block_Five;
        [SerializeField]
        ObscuredInt _block_Ten;
        [SerializeField]
        ObscuredInt _playTimes;
        [SerializeField]
        ObscuredInt _ballNums;
        [SerializeField]
        ObscuredInt _bossNums;
        [SerializeField]
        ObscuredInt _tryNums;
        [SerializeField]
        ObscuredInt _boomNums;
        [SerializeField]
        ObscuredInt _killRowsNums;
        [SerializeField]
        ObscuredInt _killRowsNums_Single;
        [SerializeField]
        ObscuredInt _soundNums;
        [SerializeField]
        ObscuredInt _finishAll;
        [SerializeField]
        ObscuredInt _lookVideo;


        /// <summary>
        /// In-memory copies of the hide flags, loaded by Init; isFinish reads the prefs directly
        /// rather than these fields.
        /// </summary>
        ObscuredBool _lookVideo_Hide;
        ObscuredBool _killRowsNums_Single_Hide;
        ObscuredBool _bossNums_Hide;

        /// <summary>
        /// Achievement cells to evaluate; isFinish skips any cell already marked isFinish.
        /// </summary>
        public List<Model_AchievementCell> _achievementList = new List<Model_AchievementCell>();

        public static AchievementManager GetInstance()
        {
            return _instance;
        }

        void Awake()
        {
            _instance = this;
        }

        public void UpdateState()
        {
            int knum = _achievementList.Count;
            for (int i = 0; i < knum; i++)
            {
                _achievementList[i].UpdateState();
            }

        }

        /// <summary>
        /// Must run before Add or Check; until it does, every counter holds its default of zero.
        /// </summary>
        public void Init()
        {
            _turn = ObscuredPrefs.GetInt(TURN, 0);
            // A stored turn count of zero is raised to 1 in memory only, so the first Add for
            // _turn then stores 2.
            if (_turn == 0)
            {
                _turn++;
            }
            _block_Five = ObscuredPrefs.GetInt(BLOCK_FIVE, 0);
            _block_Ten = ObscuredPrefs.GetInt(BLOCK_TEN, 0);
            _playTimes = ObscuredPrefs.GetInt(PLAYTIMES, 0);
            _ballNums = ObscuredPrefs.GetInt(BALLNUMS, 0);
            _bossNums = ObscuredPrefs.GetInt(BOSSNUMS, 0);
            _tryNums = ObscuredPrefs.GetInt(TRYNUMS, 0);
            _boomNums = ObscuredPrefs.GetInt(BOOMNUMS, 0);
            _killRowsNums = ObscuredPrefs.GetInt(KILLROWSNUMS, 0);
            _killRowsNums_Single = ObscuredPrefs.GetInt(KILLROWSNUMS_SINGLE, 0);
            _soundNums = ObscuredPrefs.GetInt(SOUNDNUMS, 0);
            _finishAll = ObscuredPrefs.GetInt(FINISHALL, 0);
            _lookVideo = ObscuredPrefs.GetInt(LOOKVIDEO, 0);

            // Missing hide keys default to true, so these achievements start hidden on a fresh
            // install.
            _lookVideo_Hide = ObscuredPrefs.GetBool(LOOKVIDEO_HIDE, true);
            _killRowsNums_Single_Hide = ObscuredPrefs.GetBool(KILLROWSNUMS_SINGLE_HIDE, true);
            _bossNums_Hide = ObscuredPrefs.GetBool(BOSSNUMS_HIDE, true);
        }
        /// <summary>
        /// balls is reused as the counter's new value and handed to isFinish; for most types the
        /// incoming value is replaced by the incremented count, e.g. _boomNums at 4 becomes 5, 5 is
        /// saved, and 5 is compared with each boom target.
        /// </summary>
        public void Add(AchievementType _achievementType, int balls = 0)
        {
            switch (_achievementType)
            {
                case AchievementType._turn:
                    balls = _turn += 1;
                    ObscuredPrefs.SetInt(TURN, balls);
                    break;
                case AchievementType._block_Five:
                    balls = _block_Five += 1;
                    ObscuredPrefs.SetInt(BLOCK_FIVE, balls);
                    break;
                case AchievementType._block_Ten:
                    balls = _block_Ten += 1;
                    ObscuredPrefs.SetInt(BLOCK_TEN, balls);
                    break;
                // For _ballNums the caller passes the total in balls, and it is stored and checked
                // as given without touching _ballNums.
                case AchievementType._ballNums:

                    ObscuredPrefs.SetInt(BALLNUMS, balls);
                    break;
                case AchievementType._boomNums:
                    balls = _boomNums += 1;
                    ObscuredPrefs.SetInt(BOOMNUMS, balls);
                    break;
                case AchievementType._bossNums:
                    balls = _bossNums += 1;
                    // The hide flag is written before isFinish reads it back, so reaching a count
                    // of 3 reveals this achievement in the same call.
                    if(balls>=3)
                    {
                        ObscuredPrefs.SetBool(BOSSNUMS_HIDE, false);
                    }
                    ObscuredPrefs.SetInt(BOSSNUMS, balls);
                    break;
                case AchievementType._playTimes:
                    balls = _playTimes += 1;
                    ObscuredPrefs.SetInt(PLAYTIMES, balls);
                    break;
                case AchievementType._soundNums:
                    balls = _soundNums += 1;
                    ObscuredPrefs.SetInt(SOUNDNUMS, balls);
                    break;
                case AchievementType._tryNums:
                    balls = _tryNums += 1;
                    ObscuredPrefs.SetInt(TRYNUMS, balls);
                    break;
                case AchievementType._killRowsNums:

                    balls = _killRowsNums += 1;
                    ObscuredPrefs.SetInt(KILLROWSNUMS, balls);
                    break;
                case AchievementType._killRowsNums_Single:

                    balls = _killRowsNums_Single += 1;
                    // Once this counter reaches 2 its achievement is unhidden; isFinish copies the
                    // flag onto the cell.
                    if (balls >= 2)
                    {
                        ObscuredPrefs.SetBool(KILLROWSNUMS_SINGLE_HIDE, false);
                    }
                    ObscuredPrefs.SetInt(KILLROWSNUMS_SINGLE, balls);
                    break;
                case AchievementType._lookVideo_Single:
                    balls = _lookVideo += 1;
                    // The first recorded view (count 1) already unhides the video achievement.
                    if (balls >=1)
                    {
                        ObscuredPrefs.SetBool(LOOKVIDEO_HIDE, false);
                    }
                    ObscuredPrefs.SetInt(LOOKVIDEO, balls);
                    break;
                case AchievementType._finishAll:
                    balls = _finishAll += 1;
                    ObscuredPrefs.SetInt(FINISHALL, balls);
                    break;
            }
            Debug.Log(_achievementType.ToString()+"-----"+ balls);
            // isFinish runs before Save and may itself call Add for _finishAll, which saves too;
            // this Save then writes this call's counter.
            isFinish(_achievementType,balls);
            ObscuredPrefs.Save();
        }


        /// <summary>
        /// Walks every unfinished cell whose reward type matches, updates its hidden state for the
        /// types that have hide rules, and finishes it once Number has reached the reward's
        /// _achievementNums target; e.g. Number 10 finishes a target-10 cell but not a target-12
        /// one.
        /// </summary>
        public void isFinish(AchievementType _achievementType,int Number)
        {
            for (int i = 0; i < _achievementList.Count; i++)
            {
                if (!_achievementList[i].isFinish && _achievementList[i]._reward._achievementType == _achievementType)
                {
                    if (_achievementType== AchievementType._tryNums && _tryNums >= _achievementList[i].Open)
                    {
                        _achievementList[i].isHide = false;
                    }
                    if(_achievementType== AchievementType._killRowsNums_Single)
                    {
                        // Hidden state comes from the saved flag, which Add updates before calling
                        // here.
                        _achievementList[i].isHide = ObscuredPrefs.GetBool(KILLROWSNUMS_SINGLE_HIDE, true);
                    }
                    if (_achievementType == AchievementType._lookVideo_Single)
                    {
                        _achievementList[i].isHide = ObscuredPrefs.GetBool(LOOKVIDEO_HIDE, true);
                    }
                    if (_achievementType == AchievementType._bossNums)
                    {
                        _achievementList[i].isHide = ObscuredPrefs.GetBool(BOSSNUMS_HIDE, true);
                    }
                    // The threshold is inclusive, so reaching exactly the target completes the
                    // cell.
                    if (_achievementList[i]._reward._achievementNums <= Number)
                    {
                        // isFinish is set before Add is called, so when the recursive isFinish for
                        // _finishAll walks the list it skips this cell and cannot finish it twice.
                        _achievementList[i].isFinish = true;
                        // Each completion adds one to the finish-all counter, which can in turn
                        // complete finish-all achievements.
                        Add(AchievementType._finishAll);
                        _achievementList[i].Finish();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the current count as a float for display and also re-runs isFinish with it, so
        /// cells whose target is already met finish on the first query; types without a case return
        /// 0.
        /// </summary>
        public float Check(AchievementType _achievementType)
        {
            float _achievementNums = 0;
            switch (_achievementType)
            {
                case AchievementType._turn:
                    _achievementNums = _turn;
                    break;
                case AchievementType._block_Five:
                    _achievementNums = _block_Five;
                    break;
                case AchievementType._block_Ten:
                    _achievementNums = _block_Ten;
                    break;
                case AchievementType._lookVideo_Single:
                    _achievementNums = _lookVideo;
                    break;
                case AchievementType._ballNums:
                    _achievementNums = _ballNums;
                    break;
                case AchievementType._boomNums:
                    _achievementNums = _boomNums;
                    break;
                case AchievementType._bossNums:
                    _achievementNums = _bossNums;
                    break;
                case AchievementType._playTimes:
                    _achievementNums = _playTimes;
                    break;
                case AchievementType._soundNums:
                    _achievementNums = _soundNums;
                    break;
                case AchievementType._tryNums:
                    _achievementNums = _tryNums;
                    break;
                case AchievementType._killRowsNums:
                    _achievementNums = _killRowsNums;
                    break;
                case AchievementType._killRowsNums_Single:
                    _achievementNums = _killRowsNums_Single;
                    break;
                case AchievementType._finishAll:
                    _achievementNums = _finishAll;
                    break;
            }
            isFinish(_achievementType,(int)_achievementNums);
            return _achievementNums;
        }

        /// <summary>
        /// Zeroes seven of the stored counters and saves; the hide flags are not touched, and the
        /// in-memory fields keep their values until Init reloads them.
        /// </summary>
        public void DeleteOne()
        {
            ObscuredPrefs.SetInt(BOSSNUMS, 0);
            ObscuredPrefs.SetInt(BALLNUMS, 0);
            ObscuredPrefs.SetInt(TURN, 0);
            ObscuredPrefs.SetInt(LOOKVIDEO, 0);
            ObscuredPrefs.SetInt(KILLROWSNUMS_SINGLE, 0);
            ObscuredPrefs.SetInt(BLOCK_FIVE, 0);
            ObscuredPrefs.SetInt(BLOCK_TEN, 0);
            ObscuredPrefs.Save();
        }

    }
}
