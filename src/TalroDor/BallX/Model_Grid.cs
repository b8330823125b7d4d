/*
 * Keeps the board as one list of pooled cells per column in mMap and places them under the
 * background's gridContainer. CreateLine spawns a row one cell height above _line, with one
 * add-ball cell, sometimes a coin, and bricks whose count and doubled lives come from BlockRate.
 * MoveDown tests bricks against the dead line for game over or a warning level, slides every cell
 * down one cell height, and spawns a new row once _line drops low enough; its tween callback ends
 * the turn and saves. SaveMap and LoadMap write and rebuild the board as text. Awake must run
 * first, since it builds mMap and the cell size.
 */
using DG.Tweening;
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
    public class Model_Grid : MonoBehaviour
    {
        [HideInInspector]
        public int minColumn;
        /// <summary>
        /// This is an inclusive index, so loops written as i &lt;= maxColumn visit all seven lists
        /// of mMap when it keeps its default of 6.
        /// </summary>
        [HideInInspector]
        public int maxColumn = 6;
        /// <summary>
        /// Set in Awake, so it points to the most recently awoken grid.
        /// </summary>
        public static Model_Grid instance;
        private System.Action MoveDone;

        /// <summary>
        /// SpawnPool
        /// </summary>
        ///
        private string m_Square_ID = "Square";        //砖块ID
        /// <summary>
        /// Local y of the highest row spawned; new cells go one cell height above it, and MoveDown
        /// lowers it by one cell height.
        /// </summary>
        private float _line;
        private PathologicalGames.SpawnPool _pool;
        private string m_AddBall_ID = "addBall";        //加球块ID
        private string m_Coin_ID = "Coin";        //金币块ID;

        public const int MaxColumn = 7;
        /// <summary>
        /// Cells are appended as rows spawn, so each column list runs from oldest to newest;
        /// entries that compare equal to null are dropped by ResetColumnList.
        /// </summary>
        public List<Model_CellCore>[] mMap;
        private Vector2 _cellSize = Vector2.zero;
        /// <summary>
        /// Stays -1 until Awake computes screen width divided by design width.
        /// </summary>
        private float _screenScale = -1;
        private string m_ball_id = "Model_Ball";
        private int _speed;
        private int _level;
        private int _lastAddBallIndex;
        private int _lastAddGoldIndex;
        /// <summary>
        /// Scaled by screen width over design width: a 720 design width on a 1440-pixel screen
        /// gives a scale of 2, so a 100 cell reads as 200.
        /// </summary>
        public float cellSizeY { get { return _cellSize.y * _screenScale; } }
        public float cellSizeX { get { return _cellSize.x * _screenScale; } }
        /// <summary>
        /// cellsize
        /// </summary>
        public float cellSizeYCore { get { return _cellSize.y; } }

        /// <summary>
        /// Turn counter used as brick life; GameOver sets it to -1.
        /// </summary>
        int _lastTurn;
        /// <summary>
        /// 球位置
        /// </summary>
        int _ballLoc;
        List<int> _loc;
        int _diamondLoc;
        int _doubleNum;
        bool _isDouble;
        int _doubleRateTimes;
        private bool IsClearAll = false;

        /// <summary>
        /// NaN means the lowest row has not been measured yet; RemoveWaringing measures it on its
        /// first call and reuses that value afterwards.
        /// </summary>
        private float m_BottomY = float.NaN;

        void Awake()
        {
            instance = this;
            _pool = GameManager.GetInstance().mPool;
            mMap = new List<Model_CellCore>[Model_Grid.MaxColumn];
            for (int i = 0; i < Model_Grid.MaxColumn; ++i)
            {
                mMap[i] = new List<Model_CellCore>();
            }
            Vector2 size = Util.GetScreenSize();
            // Cells are square and a seventh of the screen width, e.g. 700 wide gives 100 by 100.
            _cellSize.x = size.x / MaxColumn;
            _cellSize.y = _cellSize.x;
            _screenScale = Screen.width * 1.0f / GameManager.GetInstance().designSize.x;

        }

        // Use this for initialization
        void Start()
        {

        }

        public void CreateLine()
        {
            int i;
            int numSquare;
            int life;

            int turn = LogicGame.GetInstance().turn;
            // A new turn is adopted as is; a repeated turn bumps the counter, so turn 5 with
            // _lastTurn 5 gives 6. While _lastTurn is negative and equal to turn, it stays
            // unchanged.
            if (_lastTurn != turn)
            {
                _lastTurn = turn;
            }
            else if (_lastTurn >= 0)
            {
                _lastTurn++;
            }

            //准备数据
            List<int> loc = new List<int>();
            for (i = minColumn; i <= maxColumn; ++i)
            {
                loc.Add(i);
            }

            // Seeding from a GUID hash gives each call its own sequence.
            System.Random rd = new System.Random(Guid.NewGuid().GetHashCode());
            // Next excludes its upper bound, so the +1 lets maxColumn be picked for the add-ball
            // cell.
            _ballLoc = rd.Next(minColumn, maxColumn + 1);
            loc.Remove(_ballLoc);
            List<int> shuffled = new List<int>();
            foreach (int item in loc)
            {
                // Inserting each column at a random index from 0 to Count builds a random
                // permutation of the remaining columns.
                shuffled.Insert(rd.Next(shuffled.Count + 1), item);
            }
            loc = shuffled;

            _diamondLoc = -1;
            // A coin is possible only on turns that are multiples of 20. Range(0, 100) yields 0 to
            // 99 and 10 >= r holds for 11 of them, so the chance is 11%; the coin takes the first
            // shuffled column.
            if (_lastTurn % 20 == 0)
            {
                int diamondRate = 10;
                if (diamondRate >= UnityEngine.Random.Range(0, 100))
                {
                    _diamondLoc = loc[0];
                    loc.RemoveAt(0);
                }
            }

            BlockRateDetail rateDetail = BlockRate.action(_lastTurn);
            numSquare = rateDetail.blcokNum;
            _doubleNum = rateDetail.doubleNum;
            _isDouble = rateDetail.doubleRate;
            _doubleRateTimes = rateDetail.doubleRateTimes;

            //移除超额部分
            int OriginalNum = loc.Count;
            // Keeps the first numSquare shuffled columns: with 6 left and numSquare 4, indexes 4
            // and 5 are removed.
            if (numSquare < OriginalNum)
            {
                loc.RemoveRange(numSquare, OriginalNum - numSquare);
            }

            //生成double判定列表
            // double rate
            List<int> doubleLocs = new List<int>();
            if (_isDouble)
            {
                OriginalNum = loc.Count;
                // The doubled count is clamped to the bricks left, and the first _doubleNum kept
                // columns are the ones doubled.
                _doubleNum = OriginalNum < _doubleNum ? OriginalNum : _doubleNum;
                for (int j = 0; j < _doubleNum; j++)
                {
                    doubleLocs.Add(loc[j]);
                }
            }


            List<float> yList = new List<float>();
            for (i = minColumn; i <= maxColumn; ++i)
            {
                // Base life equals the turn counter; a doubled brick multiplies it, so turn 12
                // with _doubleRateTimes 2 gives 24.
                life = _lastTurn;

                Transform trans = null;
                // Add-ball wins over coin, which wins over brick; any other column stays empty
                // this row.
                if (i == _ballLoc)
                {
                    trans = _pool.Spawn(m_AddBall_ID);
                }
                else if (i == _diamondLoc)
                {
                    trans = _pool.Spawn(m_Coin_ID);
                }
                else if (loc.Contains(i))
                {
                    if (doubleLocs.Contains(i))
                    {
                        life *= _doubleRateTimes;
                        _doubleNum--;
                    }
                    trans = _pool.Spawn(m_Square_ID);
                }

                if (trans != null)
                {
                    // Grows from zero to full size with a bounce over 0.8 s; SetUpdate(true) keeps
                    // the tween running when timeScale is zero.
                    trans.localScale = Vector3.zero;
                    trans.SetParent(Model_Background.GetInstance().gridContainer);
                    // Column centre is (i + 0.5) cell widths, e.g. column 2 with width 100 sits at
                    // x 250.
                    trans.localPosition = new Vector3((i + 0.5f) * _cellSize.x, _line + _cellSize.y, 0);

                    trans.DOScale(Vector3.one, 0.8f).SetUpdate(true).SetEase(Ease.OutBounce);

                    Model_Cell cell = trans.GetComponent<Model_Cell>();
                    cell.column = i;

                    if (cell.type == HitType.brick)
                    {
                        cell.SetLife(life);
                    }
                    else if (cell.type == HitType.addBall)
                    {
                        cell.InitBallType();
                    }

                    mMap[i].Add(cell);
                    yList.Add(trans.localPosition.y);
                }

            }
            int yLen = yList.Count;
            // All cells in a row share one y, so this raises _line by exactly one cell height
            // whenever anything spawned.
            for (i = 0; i < yLen; ++i)
            {
                if (_line < yList[i])
                {
                    _line = yList[i];
                }
            }
            // Runs again only when no spawn produced a transform; the repeated turn then bumps
            // _lastTurn.
            if(yLen == 0)
            {
                CreateLine();
            }
        }

        public void InitData()
        {
            // Starting at 0 puts the first row one cell height up. _level is fixed at 8, so the
            // switch sets _speed to 10.
            _line = 0;
            _speed = 1;
            _level = 8;
            // The float picked between the x and y of the rate vector is truncated by the int
            // cast.
            _lastAddBallIndex = (int)UnityEngine.Random.Range(Utils.RATE_ADDBALL.x, Utils.RATE_ADDBALL.y);
            _lastAddGoldIndex = (int)UnityEngine.Random.Range(Utils.RATE_ADDGOLD.x, Utils.RATE_ADDGOLD.y);
            switch (_level)
            {
                case 1:
                    _speed = 1;
                    break;
                case 2:
                    _speed = 1;
                    break;
                case 3:
                    _speed = 3;
                    break;
                case 4:
                    _speed = 3;
                    break;
                case 5:
                    _speed = 6;
                    break;
                case 6:
                    _speed = 6;
                    break;
                case 7:
                    _speed = 10;
                    break;
                case 8:
                    _speed = 10;
                    break;
            }
        }

        /// <summary>
        /// Spawns one square-pool cell in the given column at the height the next row would take,
        /// with life equal to the turn counter; returns null if the pool gave nothing.
        /// </summary>
        public Transform Swapn(int column)
        {

            Transform trans = null;
            trans = _pool.Spawn(m_Square_ID);

            if (trans != null)
            {
                trans.localScale = Vector3.zero;
                trans.SetParent(Model_Background.GetInstance().gridContainer);
                trans.localPosition = new Vector3((column + 0.5f) * _cellSize.x, _line + _cellSize.y, 0);
                trans.DOScale(Vector3.one, 0.8f).SetUpdate(true).SetEase(Ease.OutBounce);
                Model_Cell cell = trans.GetComponent<Model_Cell>();
                cell.column = column;

                if (cell.type == HitType.brick)
                {
                    cell.SetLife(_lastTurn);
                }
                else if (cell.type == HitType.addBall)
                {
                    cell.InitBallType();
                }

                mMap[column].Add(cell);
                return trans;
            }

            return null;
        }

        /// <summary>
        /// 移除砖块
        /// </summary>
        /// <param name="cell">指定的砖块</param>
        /// <param name="removeAll">铁栅栏上面的方块时，是否全部移除，默认是</param>
        public void RemoveCell(Model_CellCore cell, bool removeAll = true)
        {
            // Null cells are ignored.
            if (cell == null)
            {
                return;
            }

            // With removeAll false, an iron cell stays in the grid and LogicBoss handles the
            // removal.
            if (removeAll == false && cell.type == HitType.iron)
            {//移除铁栅栏，只移除砖块
                Debug.Log("只移除砖块");
                LogicBoss.GetInstance().RemoveCell(cell, false);
                return;
            }

            int column = cell.column;
            // The object is deactivated only while it is still listed, but the column is rebuilt
            // either way to shed null entries.
            if (mMap[column].Contains(cell))
            {
                cell.gameObject.SetActive(false);
                mMap[column].Remove(cell);
            }
            ResetColumnList(column);
        }

        /// <summary>
        /// Unlike RemoveCell, leaves the object active and first checks that mMap exists and the
        /// column is in range.
        /// </summary>
        public void RemoveFromMap(Model_CellCore cell)
        {
            int column = cell.column;

            if (mMap != null && mMap.Length > column && mMap[column] != null)
            {
                if (mMap[column].Contains(cell))
                {
                    mMap[column].Remove(cell);
                }
                ResetColumnList(column);
            }

        }

        /// <summary>
        /// Swaps in a new list holding only the non-null entries, so callers that read mMap[column]
        /// afterwards see the new list.
        /// </summary>
        private void ResetColumnList(int column)
        {
            List<Model_CellCore> list = mMap[column];
            var cur = new List<Model_CellCore>();
            foreach (var cell in list)
            {
                if (cell != null)
                {
                    cur.Add(cell);
                }
            }
            mMap[column] = cur;
            cur = null;
        }

        /// <summary>
        /// Only brick cells are toggled, and each one is cast to Model_Cell.
        /// </summary>
        public void ActiveAllBlockTouch(bool active)
        {
            for (int i = 0; i <= maxColumn; ++i)
            {
                foreach (var cell in mMap[i])
                {
                    if (cell != null && cell.type == HitType.brick)
                    {
                        (cell as Model_Cell).ActiveTouch(active);
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates every active cell, gives each column a fresh list, then has LogicBoss clear
        /// its own cells.
        /// </summary>
        public void RemoveAllBlock()
        {

            for (int i = 0; i <= maxColumn; ++i)
            {
                foreach (var cell in mMap[i])
                {
                    if (cell != null && cell.gameObject.activeSelf)
                    {
                        cell.gameObject.SetActive(false);
                    }
                }
                mMap[i].Clear();
                mMap[i] = new List<Model_CellCore>();
            }
            LogicBoss.GetInstance().RemoveAll();
        }

        /// <summary>
        /// 游戏失败
        /// </summary>
        public void GameOver(bool pause = false)
        {
            // Each open panel's close callbacks are cleared before closing, so closing it here
            // runs none of them.
            Panel_Pause m_Panel_Pause = Panel_Pause.GetInstance();
            if (m_Panel_Pause.gameObject.activeSelf)
            {
                m_Panel_Pause.StartClose = null;
                m_Panel_Pause.CloseComplete = null;
                m_Panel_Pause.ClosePanel();
            }

            Panel_Shop m_Panel_Shop = Panel_Shop.GetInstance();
            if (m_Panel_Shop.gameObject.activeSelf)
            {
                m_Panel_Shop.StartClose = null;
                m_Panel_Shop.CloseComplete = null;
                m_Panel_Shop.ClosePanel();
            }
            // With -1, the next CreateLine adopts the current turn rather than bumping the
            // counter.
            _lastTurn = -1;
            LogicGame.GetInstance().GameOver();
            Model_RemoveRowBtn.instance.Hide(true);
            // Passing pause as true skips the fail panel.
            if (!pause)
            {
                LogicGame.GetInstance().ShowPanelFail();
            }

            Model_PlayerController.GetInstance().ReplayGame();
            //清除砖块
            RemoveAllBlock();
        }

        bool _isMoving = false;

        public bool isMoving
        {
            get
            {
                return _isMoving;
            }
            set
            {
                _isMoving = value;
            }
        }

        public void MoveDown()
        {
            // Blocks a second move while one is animating, and any move after game over.
            if (_isMoving)
            {
                return;
            }

            if (LogicGame.GetInstance().mGameOver)
            {
                return;
            }

            LogicBoss.GetInstance().PutCatchBack();

            float y;
            _isMoving = true;
            // The thresholds sit 1.5, 2.5 and 3.5 cell heights above the dead line, scaled by
            // height over design height; with cell 100 and scale 1 they are 150, 250 and 350.
            float scale = Screen.height * 1.0f / GameManager.GetInstance().designSize.y;
            //游戏失败
            float warnY = 1.5f * _cellSize.y * scale;
            float warnY2 = 2.5f * _cellSize.y * scale;
            float warnY3 = 3.5f * _cellSize.y * scale;
            int i;
            #region 红色警告
            bool isWarning = false;
            bool isMiddle = false;
            #endregion

            float time = 0.3f;
            int allSquare = 0;
            for (i = 0; i <= maxColumn; ++i)
            {
                // Walks each column backwards and re-reads mMap[i] on every step, because
                // RemoveCell can replace the column list mid-loop.
                for (int j = mMap[i].Count - 1; j >= 0; --j)
                {
                    Model_CellCore block = mMap[i][j];

                    if (block != null)
                    {
                        if (block.type == HitType.brick)
                        {
                            allSquare = allSquare + 1;
                        }

                        // Positions are checked before anything moves. A brick inside the lowest
                        // band ends the game at once, so no cell moves that turn; a coin or
                        // add-ball there is removed instead.
                        if (block.transform.position.y - warnY <= GameManager.GetInstance().mDeadLine)
                        {
                            if (block.type == HitType.brick)
                            {
                                GameOver();
                                return;
                            }
                            else if (block.type == HitType.coin || block.type == HitType.addBall)
                            {
                                RemoveCell(block);
                            }
                        }
                        else
                        {

                            // The first brick inside 2.5 cells shows the remove-row button and the
                            // big warning; otherwise the first inside 3.5 cells sets middle.
                            if (block.transform.position.y - warnY2 <= GameManager.GetInstance().mDeadLine)
                            {
                                if (isWarning == false && block.type == HitType.brick)
                                {
                                    isWarning = true;
                                    Model_RemoveRowBtn.instance.Show();
                                    Effect_DeadLine.instance.ChangeType(WarningType.big);
                                }

                            }
                            else if (block.transform.position.y - warnY3 <= GameManager.GetInstance().mDeadLine)
                            {
                                if (isMiddle == false && block.type == HitType.brick)
                                {
                                    isMiddle = true;
                                    Effect_DeadLine.instance.ChangeType(WarningType.middle);
                                }
                            }
                        }
                    }
                }
            }
            for (i = 0; i <= maxColumn; ++i)
            {
                foreach (var block in mMap[i])
                {
                    if (block != null)
                    {
                        // Each cell slides one cell height down in local space over 0.3 s.
                        y = block.transform.localPosition.y - _cellSize.y;
                        block.transform.DOLocalMoveY(y, time).SetUpdate(true);
                    }
                }
            }
            // With no bricks left, the fireworks play and the all-clear countdown drops by one; at
            // zero it resets to VAULE_ALLCLEAR_TURN and the reward panel opens.
            if (allSquare <= 0)
            {
                Effect_Firework.GetInstance().Show();
                IsClearAll = true;
                LogicGame.GetInstance().m_allClearReardTurn--;
                if (LogicGame.GetInstance().m_allClearReardTurn <= 0)
                {
                    LogicGame.GetInstance().m_allClearReardTurn = (int)Utils.VAULE_ALLCLEAR_TURN;
                    Panel_AllClearReward.GetInstance().Show();
                }
            }
            if (!isWarning && !isMiddle)
            {
                Effect_DeadLine.instance.ChangeType(WarningType.small);
            }

            // A 0.66 s rotation tween to zero serves as the end-of-move callback: it clears the
            // move flag, marks the game stable, ends the turn, and saves clear data before the
            // turn data.
            this.transform.DORotate(Vector3.zero, time * 2.2f).SetUpdate(true).OnComplete(() =>
            {
                _isMoving = false;
                LogicGame.GetInstance().isStable = true;
                Model_PlayerController.GetInstance().EndTurn();

                if (IsClearAll)
                {
                    SaveTurnData.Save("SaveClearData_ID");
                    IsClearAll = false;
                }
                SaveTurnData.Save("SaveTurnData_ID");
            });
            // With cell 100, a row at 100 lowers _line to 0, which is at or below 100, so
            // CreateLine puts a new row at 100 and _line returns to 100: one new row per move.
            _line = _line - _cellSize.y;

            if (_line <= _cellSize.y)
            {
                CreateLine();
            }
        }

        /// <summary>
        /// Recomputes the warning from current positions using bands of 1.5 and 3 cell heights, not
        /// MoveDown's 2.5 and 3.5. The first brick inside the big band sets big and returns at
        /// once; otherwise small is set when no brick reached the middle band.
        /// </summary>
        public void UpdateWaringing()
        {
            float scale = Screen.height * 1.0f / GameManager.GetInstance().designSize.y;
            //游戏失败
            float warnY = 1.5f * _cellSize.y * scale;
            float warnY2 = warnY;
            float warnY3 = 2 * warnY;

            bool isWarning = false;
            bool isMiddle = false;

            for (int i = 0; i <= maxColumn; ++i)
            {
                foreach (var block in mMap[i])
                {
                    if (block != null && block.type == HitType.brick)
                    {
                        if (isWarning == false)
                        {
                            if (block.transform.position.y - warnY2 <= GameManager.GetInstance().mDeadLine)
                            {
                                Effect_DeadLine.instance.ChangeType(WarningType.big);
                                isWarning = true;
                                Debug.Log("警告 - 大");
                                return;
                            }
                        }

                        if (isMiddle == false)
                        {
                            if (block.transform.position.y - warnY3 <= GameManager.GetInstance().mDeadLine)
                            {
                                Effect_DeadLine.instance.ChangeType(WarningType.middle);
                                Debug.Log("警告 - 中");
                                isMiddle = true;
                            }
                        }


                    }
                }
            }

            if (!isMiddle)
            {
                Effect_DeadLine.instance.ChangeType(WarningType.small);
                Debug.Log("警告 - 小");
            }
        }

        /// <summary>
        /// After the boom effect, takes the lowest cell y across all columns (measured once and
        /// cached), then removes bricks lying less than count - 0.2 = 2.8 cell heights above it.
        /// With a bottom of 100 and cell 100, bricks below 380 go, which is the rows at 100, 200
        /// and 300.
        /// </summary>
        public void RemoveWaringing()
        {
            Effect_Boom.instance.Show();
            int count = 3;

            if (float.IsNaN(m_BottomY))
            {
                m_BottomY = float.MaxValue;
                for (int i = 0; i <= maxColumn; ++i)
                {
                    foreach (var block in mMap[i])
                    {
                        if (block != null)
                        {
                            if (block.transform.localPosition.y <= m_BottomY)
                            {
                                m_BottomY = block.transform.localPosition.y;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i <= maxColumn; ++i)
            {
                // Nulls are filtered first so the reverse loop indexes a clean list; passing false
                // to RemoveCell sends iron cells to LogicBoss.
                List<Model_CellCore> list = new List<Model_CellCore>();
                foreach (var block in mMap[i])
                {
                    if (block != null)
                    {
                        list.Add(block);
                    }
                }
                mMap[i] = list;
                list = null;
                for (int j = mMap[i].Count - 1; j >= 0; --j)
                {
                    if (mMap[i][j] != null && mMap[i][j].type == HitType.brick)
                    {
                        if (mMap[i][j].transform.localPosition.y - (count - 0.2f) * _cellSize.y < m_BottomY)
                        {
                            RemoveCell(mMap[i][j], false);
                        }
                    }
                }
            }

            Effect_DeadLine.instance.ChangeType(WarningType.small);
            SaveTurnData.Save("SaveTurnData_ID");

        }

        /// <summary>
        /// Refreshes the look of every add-ball cell, for use after a skin change.
        /// </summary>
        public void UpdateSkin()
        {
            for (int i = 0; i <= maxColumn; ++i)
            {
                foreach (var block in mMap[i])
                {
                    if (block != null && block.type == HitType.addBall)
                    {
                        (block as Model_Cell).InitBallType();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one "column#x#y#type#life|" entry per cell, with x and y at one decimal, then the
        /// warning type, then "|" and _line, e.g. "2#250.0#300.0#brick#12|small|300". An iron cell
        /// is written as its changeCell and skipped when that is null.
        /// </summary>
        public string SaveMap()
        {
            string sLine = string.Empty;
            for (int i = 0; i <= maxColumn; ++i)
            {
                for (int j = mMap[i].Count - 1; j >= 0; --j)
                {
                    Model_CellCore block = mMap[i][j];
                    if (block != null)
                    {
                        Model_CellCore blockCore = block;
                        if (block.type == HitType.iron)
                        {
                            blockCore = (block as Model_Iron).changeCell;
                        }
                        if (blockCore != null)
                        {
                            sLine = sLine + string.Empty + i + "#" + blockCore.transform.localPosition.x.ToString("0.0") + "#" + blockCore.transform.localPosition.y.ToString("0.0") + "#" + blockCore.type + "#" + blockCore.currentLife + "|";
                        }
                    }
                }
            }

            sLine += string.Empty + Effect_DeadLine.instance.warningType;
            sLine += "|" + _line;
            return sLine;
        }

        /// <summary>
        /// Expects the saved text split on '|': the last two items are the warning name and _line,
        /// and each item before them is one cell. Clears the board first; an unknown type string
        /// spawns a square.
        /// </summary>
        public void LoadMap(string[] list)
        {
            RemoveAllBlock();
            int len = list.Length - 2;
            int life;
            float x, y;
            string[] arr;
            Model_Cell cell;
            string sType;
            string objID;
            Transform trans;

            string waningStr = list[list.Length - 2];
            WarningType type = WarningType.small;
            // A restored big warning also brings back the remove-row button.
            if (waningStr == "middle")
            {
                type = WarningType.middle;
            }
            else if (waningStr == "big")
            {
                type = WarningType.big;
                Model_RemoveRowBtn.instance.Show();
            }
            Effect_DeadLine.instance.ChangeType(type);

            for (int i = 0; i < len; ++i)
            {

                arr = list[i].Split('#');
                int j = int.Parse(arr[0]);
                x = float.Parse(arr[1]);
                y = float.Parse(arr[2]);
                sType = arr[3];
                life = int.Parse(arr[4]);
                switch (sType)
                {
                    case "addBall":
                        objID = m_AddBall_ID;
                        break;
                    case "brick":
                        objID = m_Square_ID;
                        break;
                    case "coin":
                        objID = m_Coin_ID;
                        break;
                    default:
                        objID = m_Square_ID;
                        break;
                }
                trans = _pool.Spawn(objID);

                trans.localScale = Vector3.zero;
                trans.SetParent(Model_Background.GetInstance().gridContainer);
                trans.localPosition = new Vector3(x, y, 0);

                trans.DOScale(Vector3.one, 0.8f).SetUpdate(true).SetEase(Ease.OutBounce);

                cell = trans.GetComponent<Model_Cell>();
                cell.column = j;

                if (cell.type == HitType.brick)
                {
                    cell.SetLife(life);
                }
                else if (cell.type == HitType.addBall)
                {
                    cell.InitBallType();
                }

                mMap[j].Add(cell);

            }

            // _line is restored last, so later rows spawn above the loaded ones.
            _line = float.Parse(list[list.Length - 1]);
        }
    }

}
