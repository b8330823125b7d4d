/*
 * Runs the boss event that fires every few turns once the game passes a start turn. A pooled boss
 * is spawned and lands on a randomly chosen brick cell. When it stops, it either removes an
 * add-ball cell or raises a brick's life by half. LogicGame's isStable setter calls UpdateTurn at
 * the end of a round and marks the game stable only from the callback, which fires after every
 * spawned boss has stopped. InitData must run before UpdateTurn, since it supplies the grid and
 * game references and builds the position map. checkMap holds the cells already targeted in the
 * current boss turn, so bosses spawned together pick different bricks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TalroDor.BallX;
using UnityEngine.UI;
using DG.Tweening;

public class LogicBoss : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetInstance returns null until this component has awoken.
    /// </summary>
    private static LogicBoss m_Instance;
    [Range(1, 10)]
    [SerializeField]
    private int bossDiffculty = 5;

    /// <summary>
    /// Kept no greater than maxBossEffectLine; InitMapData swaps the two if the inspector values
    /// are reversed.
    /// </summary>
    [Range(0, 4)]
    [SerializeField]
    private int minBossEffectLine;
    [Range(0, 4)]
    [SerializeField]
    private int maxBossEffectLine = 4;

    public List<Model_Boss> m_Boss;
    /// <summary>
    /// Row-by-column grid of positions built by InitMapData; row 0 sits one cell height up, each
    /// further row is one cell lower, and x is at the centre of each column.
    /// </summary>
    private Vector2[,] m_BossMap;
    private Model_Grid grid;
    private LogicGame logicGame;
    /// <summary>
    /// Cells already chosen as boss targets during the current boss turn, which CheckLocationList
    /// skips.
    /// </summary>
    private List<Model_CellCore> checkMap;
    private int maxRow;
    private int maxColumn;
    /// <summary>
    /// Created lazily by RandomRange and kept for the component's lifetime.
    /// </summary>
    private System.Random m_Random;

    /// <summary>
    /// Interval in turns between boss turns. Any value of zero or below makes the next UpdateTurn
    /// roll a new one, and it is set to -1 whenever a boss stops or finds no target. It is static,
    /// so it carries over when a new game starts.
    /// </summary>
    private static int lastPerTurn = -1;
    public static LogicBoss GetInstance()
    {
        return m_Instance;
    }

    void Awake()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Fetches the game and grid singletons once, then rebuilds the position map from the grid's
    /// current column count.
    /// </summary>
    public void InitData()
    {
        if (logicGame == null)
        {
            logicGame = LogicGame.GetInstance();
        }
        if (grid == null)
        {
            grid = Model_Grid.instance;
        }
        InitMapData();
    }

    private void InitMapData()
    {
        if(minBossEffectLine > maxBossEffectLine)
        {
            int lastMin = minBossEffectLine;
            minBossEffectLine = maxBossEffectLine;
            maxBossEffectLine = lastMin;
        }
        // Example: with maxBossEffectLine 4 and grid.maxColumn 6 the map is 5 by 7; with a cell
        // height of 100, entry [0,0] is (50, 100) and entry [1,2] is (250, 0).
        maxRow = maxBossEffectLine + 1;
        maxColumn = grid.maxColumn + 1;
        m_BossMap = new Vector2[maxRow, maxColumn];
        float cellSize = grid.cellSizeYCore;
        float currentY = cellSize;
        for (int i = 0; i < maxRow; i++)
        {
            for (int j = 0; j < maxColumn; j++)
            {
                m_BossMap[i, j] = new Vector2((j + 0.5f) * cellSize, currentY);
            }
            currentY -= cellSize;
        }
    }

    /// <summary>
    /// 执行 老板移动
    /// </summary>
    /// <param name="callback"></param>
    public void UpdateTurn(UnityEngine.Events.UnityAction callback)
    {
        if(!GameManager.GetInstance().isUseBoss)
        {
            return;
        }

        if (logicGame == null)
        {
            return;
        }
        // Before the start turn no boss runs and the callback fires at once, so the caller can
        // finish the round.
        if (logicGame.turn < (int)Utils.VAULE_BOSS_START_TURN)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        if (m_Boss == null)
        {
            m_Boss = new List<Model_Boss>();
        }
        if (checkMap == null)
        {
            checkMap = new List<Model_CellCore>();
        }
        bool stop = false;
       
        // Turns counted from the boss start turn, so the start turn itself is 0, which every
        // interval divides.
        int currentTurn = logicGame.turn - (int)Utils.VAULE_BOSS_START_TURN;
        if(lastPerTurn <= 0)
        {
            // Unity's integer Random.Range excludes its upper bound; a range of 3 to 6, for
            // example, yields 3, 4 or 5.
            lastPerTurn = Random.Range((int)Utils.VAULE_BOSS_PER_TURN, (int)Utils.VAULE_BOSS_PER_TURN_MAX);
        }
        // A boss turn happens when the turns since the start divide evenly by the interval.
        // Because stopping bosses clear the interval, the next check uses a freshly rolled one:
        // with 3, currentTurn 9 fires and 10 does not.
        if(currentTurn % lastPerTurn == 0)
        {
            checkMap.Clear();
            checkMap = new List<Model_CellCore>();
            // Several bosses can appear in one turn only when the shared m_doubleBossTimes
            // countdown has reached zero. RandomRange excludes its upper bound, so that means 1 to
            // 4 bosses after turn 55 and 1 or 2 before. The countdown is then refilled and drops
            // by one on every boss turn.
            int bossTimes = 1;
            if (TalroDor.BallX.LogicGame.GetInstance().m_doubleBossTimes <= 0)
            {
                if (logicGame.turn > 55)
                {
                    bossTimes = RandomRange(1, 5);
                }
                else
                {
                    bossTimes = RandomRange(1, 3);
                }
                TalroDor.BallX.LogicGame.GetInstance().m_doubleBossTimes = (int)Utils.VAULE_BOSS_DOUBLE_TURN;
            }
            // doneTimes is captured by every BossMove callback, so the caller's callback runs
            // once, after the last boss has finished, in whatever order they finish.
            int doneTimes = 0;
            for (int i = 0; i < bossTimes; i ++)
            {
                BossMove(() =>
                {
                    doneTimes++;
                    if (doneTimes >= bossTimes)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                });
            }
            TalroDor.BallX.LogicGame.GetInstance().m_doubleBossTimes--;
        }
        else if (callback != null)
        {
            callback();
        }
    }
    /// <summary>
    /// boss 移动
    /// </summary>
    /// <param name="callback"></param>
    private void BossMove(UnityEngine.Events.UnityAction callback)
    {
        // A null result means no brick cell is free to target; the interval is cleared and the
        // callback still runs, so the completion count in UpdateTurn is reached.
        Model_CellCore bossLocation = CheckEmptyLocation();
        if (bossLocation != null)
        {
            // Boss ids run from 1 to 10 because the upper bound is excluded.
            int bossId = UnityEngine.Random.Range(1, 11);

            Model_Boss boss = CreateBoss(bossId);
            // Recorded before the boss flies, so another boss spawned in the same turn cannot pick
            // this cell.
            checkMap.Add(bossLocation);
            Vector3 pos = bossLocation.transform.localPosition;
            boss.Show(pos, (moveBoss) =>
            {
                BossStop(moveBoss, callback, bossLocation);
            });
        }
        else
        {
            lastPerTurn = -1;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public Model_Boss CreateBoss(int id)
    {
        Debug.Log("boss出现");
        Model_Boss boss = GameManager.GetInstance().mPool.Spawn("Model_Boss").GetComponent<Model_Boss>();
        boss.transform.SetParent(Model_Background.GetInstance().bossContainer);
        boss.InitData(id);
        // Life grows with the id: id 1 gets twice the base life and id 10 eleven times.
        boss.SetLife((id + 1) * (int)Utils.VAULE_BOSS_LIFE_BASE);
        return boss;
    }

    /// <summary>
    /// When removeIron is false, the cell is treated as a Model_Iron and the cell it changed, if
    /// any, is hidden and unlinked; nothing happens when removeIron is true.
    /// </summary>
    public void RemoveCell(Model_CellCore cell, bool removeIron)
    {
            if(!removeIron)
            {
                Model_Iron ir = cell as Model_Iron;
                if(ir.changeCell != null)
                {
                    ir.changeCell.gameObject.SetActive(false);
                    ir.changeCell = null;
                }
            }
    }

    /// <summary>
    /// Walks the bosses from last to first, removing each boss's iron cell from the grid and
    /// putting the iron's changed cell back into the column list the boss sits in.
    /// </summary>
    public void PutCatchBack()
    {
        Model_Boss boss;
        for (int i = m_Boss.Count - 1; i >= 0; i--)
        {
            boss = m_Boss[i];
            grid.RemoveCell(boss.iron, true);
            grid.mMap[boss.column].Add(boss.iron.changeCell);
        }
    }
    /// <summary>
    /// 根据读档创建当前的boss
    /// </summary>
    /// <param name="id"></param>
    /// <param name="column"></param>
    /// <param name="row"></param>
    /// <param name="currentLife"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void CreateBoss(int id, int column, int row, int currentLife,float x,float y)
    {
        // The pooled boss first gets its default life from the id; the saved life then overrides
        // it.
        Model_Boss boss = CreateBoss(id);
        boss.row = row;
        boss.column = column;
        boss.currentLife = currentLife;
        boss.ShowEffect();
        boss.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        // Resolved at once with no callback and no preset target, so the hit cell comes from
        // BlockHitBall.CheckHit.
        BossStop(boss, null);
    }

    /// <summary>
    /// Applies a stopped boss to its target: hitCell when given, otherwise whatever
    /// BlockHitBall.CheckHit reports. An add-ball cell is removed; a brick gains half its life
    /// rounded down, at least 1, so life 7 gains 3 and life 1 gains 1. Each change is saved, the
    /// interval is cleared for rerolling, and the boss dies before the callback runs.
    /// </summary>
    private void BossStop(Model_Boss boss, UnityEngine.Events.UnityAction callback,Model_CellCore hitCell = null)
    {
            Model_CellCore hit = hitCell;
            if (hitCell == null)
            {
                hit = BlockHitBall.CheckHit(grid, boss);

            }
            if (hit != null)
            {
                if (hit.type == HitType.addBall)
                {
                    grid.RemoveCell(hit, true);
                    SaveTurnData.Save();
                }
                else if (hit.type == HitType.none)
                {
                    int life = Mathf.FloorToInt(hit.currentLife * 0.5f);
                    life = life <= 0 ? 1 : life;
                    hit.AddLife(life);
                    SaveTurnData.Save();
                }
            }
            lastPerTurn = -1;
            boss.Dead();
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Waits in real time, so a changed Time.timeScale does not stretch or shorten the delay before
    /// the callback.
    /// </summary>
    IEnumerator ActiveCallBack(UnityEngine.Events.UnityAction callback)
    {
        yield return new WaitForSecondsRealtime(Utils.VAULE_BOSS_FLY_TIME);
        if(callback != null)
        {
            callback();
        }
    }

    public void RemoveBoss(Model_Boss boss)
    {
    }

    /// <summary>
    /// Hides each listed boss together with its iron cell and the iron's changed cell, and takes
    /// the iron off the grid map. It then deactivates every child of the boss container, so boss
    /// objects missing from m_Boss are hidden too.
    /// </summary>
    public void RemoveAll()
    {
        if(checkMap != null)
        {
            checkMap.Clear();
        }
        if (m_Boss != null)
        {
            Model_Boss boss;
            for(int i = m_Boss.Count - 1;i >= 0;i --)
            {
                boss = m_Boss[i];
                if(boss.iron != null)
                {
                    if(boss.iron.changeCell != null)
                    {
                        boss.iron.changeCell.gameObject.SetActive(false);
                    }
                    boss.iron.gameObject.SetActive(false);
                    grid.RemoveFromMap(boss.iron);
                }
                
                boss.gameObject.SetActive(false);
            }
            m_Boss.Clear();
        }
        RectTransform container = Model_Background.GetInstance().bossContainer;
        for (int i = container.childCount - 1; i >= 0; i--)
        {
            container.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Seeded on first use from the whole seconds elapsed since a fixed calendar time, less the
    /// local UTC offset; the max bound is excluded.
    /// </summary>
    public int RandomRange(int min,int max)
    {
        if(m_Random == null)
        {
            m_Random = new System.Random((int)GetTimeBetweenTime(2017, 9, 4).TotalSeconds);
        }
        return m_Random.Next(min, max);
    }

    public System.TimeSpan GetTimeBetweenTime(int year, int month, int day, int hour = 0, int minute = 0, int second = 0)
    {
        return GetTimeBetweenTime(new System.DateTime(year, month, day, hour, minute, second));
    }
    /// <summary>
    /// Measures from local now back to the given moment, then subtracts the local UTC offset; with
    /// an offset of plus two hours the span is two hours shorter than now minus time.
    /// </summary>
    public System.TimeSpan GetTimeBetweenTime(System.DateTime time)
    {
        System.TimeZone timeZone = System.TimeZone.CurrentTimeZone;
        System.DateTime now = System.DateTime.Now;
        System.TimeSpan utcOffset = timeZone.GetUtcOffset(now);
        System.TimeSpan span = now - time;
        span -= utcOffset;
        return span;
    }

    /// <summary>
    /// Collects every non-null cell of grid.mMap into add-ball and brick lists and shuffles both by
    /// repeatedly moving a random remaining element to a new list. It then returns the last
    /// shuffled brick not already in checkMap, or null when none is free.
    /// </summary>
    private Model_CellCore CheckLocationList(int difficult)
    {
        List<Model_CellCore> addBallCells = new List<Model_CellCore>();
        List<Model_CellCore> brickCells = new List<Model_CellCore>();
        List<Model_CellCore> columnCells;
        Model_CellCore core;
        int i, j, k;
        List<Model_CellCore>[] mMaps = grid.mMap;
        float normalBoss = grid.cellSizeYCore;
        float currentY = normalBoss;
        for (i = 0; i < mMaps.Length; i++)
        {
            columnCells = mMaps[i];
            for (k = columnCells.Count, j = 0; j < k; j++)
            {
                core = mMaps[i][j];
                if (core != null)
                {
                    if (core.type == HitType.addBall)
                    {
                        addBallCells.Add(core);
                    }
                    else if (core.type == HitType.none)
                    {
                        brickCells.Add(core);
                    }
                }
            }
        }
        Model_CellCore one = null;

        List<Model_CellCore> shuffledAddBallCells = new List<Model_CellCore>();
        if (addBallCells.Count > 0)
        {
            // Each pass picks from the cells still left: with 3 cells, indices come from 0-2, then
            // 0-1, then 0.
            for (int range = addBallCells.Count; range >= 1; range--)
            {
                one = addBallCells[RandomRange(0, range)];
                shuffledAddBallCells.Add(one);
                addBallCells.Remove(one);
            }
            addBallCells = shuffledAddBallCells;
        }

        List<Model_CellCore> shuffledBrickCells = new List<Model_CellCore>();
        if (brickCells.Count > 0)
        {
            for (int range = brickCells.Count; range >= 1; range--)
            {
                one = brickCells[Random.Range(0, range)];
                shuffledBrickCells.Add(one);
                brickCells.Remove(one);
            }
            brickCells = shuffledBrickCells;
        }

        Model_CellCore hit = null;
        if (brickCells.Count > 0)
        {
            for (int i1 = brickCells.Count - 1; i1 >= 0; i1--)
            {
                if (!checkMap.Contains(brickCells[i1]))
                {
                    hit = brickCells[i1];
                    break;
                }
            }
        }
        if (hit != null)
        {
            return hit;
        }
        return null;
    }

    private Model_CellCore CheckEmptyLocation()
    {
        return CheckLocationList(bossDiffculty);
    }
}
