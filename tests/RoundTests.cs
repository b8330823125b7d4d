/*
 * Playing a round through the host: aim, shoot, flight, pick-ups, end of turn, losing, replay,
 * pause and continuing later. Boards are set up as a saved turn in prefs.json (SaveTurnData's
 * format), so every shot hits what it aims at.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class RoundTests
{
    /// <summary>
    /// Steps from boot to a running round: wait out the home screen, tap its play button, and let
    /// the game screen settle. Every round test starts with them, so the commands that follow act
    /// on the board.
    /// </summary>
    static readonly string[] Play = { "wait 1", "tap _confirmButtonImg", "wait 2" };

    /// <summary>A host whose saved turn is HEAD ("turn-balls-removeWarning-score-watchTimes-kill3") with these cells.</summary>
    static Host Saved(string head, string cells, string ints = "")
    {
        // Cells go right after "@" and each one ends in "|". The string therefore closes with
        // "small" and the top row's y, the same tail the Losing save in ShopTests carries.
        return Host.WithPrefs(ints, "\"SaveTurnData_ID\":\"" + head + "@" + cells + "small|102.9\"");
    }

    /// <summary>A saved cell; row 0 is the top row (y 1033 on screen), each row below 720/7 lower.</summary>
    static string Cell(int column, int row, string type, int life = 0)
    {
        // Worked example: Cell(1, 0, "brick", 50) gives "1#154.3#102.9#brick#50|", since (1 + 0.5)
        // * 720 / 7 = 154.29. Row 1 lands at 102.9 - 102.86, written "0.0", and row 7 at -617.1.
        // The invariant culture keeps the decimal point a dot, so asserts on saved text match on
        // any machine.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}#{1:0.0}#{2:0.0}#{3}#{4}|",
            column, (column + 0.5) * 720 / 7, 102.9 - row * 720.0 / 7, type, life);
    }

    /// <summary>
    /// Joins the command lists in the order given, so a test reads as one script.
    /// </summary>
    static string[] With(params string[][] parts) => parts.SelectMany(p => p).ToArray();

    /// <summary>
    /// Press and release at one point, with no move between, aim and fire at that screen position.
    /// </summary>
    static string[] Shoot(int x, int y) => new[] { "press " + x + " " + y, "release " + x + " " + y };

    /// <summary>
    /// Wait and show pairs sample the screen while balls fly: Samples(30, 0.05) makes 60 commands
    /// covering 1.5 seconds.
    /// </summary>
    static string[] Samples(int count, double every) => Enumerable.Repeat(new[] { "wait " + every, "show" }, count).SelectMany(c => c).ToArray();

    /// <summary>
    /// Saved prefs come back with a space after each colon, unlike the compact JSON the helpers
    /// write. With no match, the group value is an empty string.
    /// </summary>
    static string SavedTurn(Host host) => Regex.Match(host.Prefs, "\"SaveTurnData_ID\": \"([^\"]*)").Groups[1].Value;

    /// <summary>Every brick number shown, in order, as "x,y: n".</summary>
    static List<string> Bricks(string output) => Regex.Matches(output, @"leftText @(\d+,\d+: \d+)").Select(m => m.Groups[1].Value).ToList();

    /// <summary>The aim line is an image with no text, so `show` cannot print it: the host runs in this process.</summary>
    [Fact]
    public void AimLineFollowsThePointerAboveThePlayerWithinEightyDegrees()
    {
        // The host runs inside this process, so console output is swapped for a buffer that is
        // checked for logged errors at the end.
        TextWriter console = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            Program.Boot(new Host().Data);
            foreach (string command in Play) Program.Run(command);
            // The pointer sits up and to the right of the player by equal amounts, so the line
            // points at 45 degrees and both components come out near 0.707.
            Program.Run("press 661 540");
            Program.Run("wait 0.1");
            GameObject aim = GameObject.Find("playerController/_aimRectTrans");
            Assert.NotNull(aim);
            Vector3 line = aim.transform.rotation * Vector3.up;
            Assert.Equal(0.707, line.x, 2);
            Assert.Equal(0.707, line.y, 2);
            // GameObject.Find returns only active objects, so null means the line was hidden once
            // the pointer went below the player.
            Program.Run("move 300 200");
            Assert.Null(GameObject.Find("playerController/_aimRectTrans"));
            // This point is up and to the right but more than eighty degrees from straight up,
            // which also hides the line.
            Program.Run("move 700 280");
            Assert.Null(GameObject.Find("playerController/_aimRectTrans"));
            Program.Run("move 200 900");
            Assert.NotNull(GameObject.Find("playerController/_aimRectTrans"));
            Assert.DoesNotContain("[error]", log.ToString());
        }
        finally
        {
            // Placed in finally so that a failed assert still resets the engine and restores the
            // console for the next test.
            Engine.Reset();
            System.Console.SetOut(console);
        }
    }

    [Fact]
    public void ReleaseFiresTheRoundsBallsOneAfterAnotherTowardThePointer()
    {
        // Cell(1, 0) shows at (154, 1033), where the shot aims. Cell(5, 0) shows at (566, 1033)
        // and serves as a control.
        Host host = Saved("1-2-2-0-3-1", Cell(1, 0, "brick", 50) + Cell(5, 0, "brick", 50));
        string output = host.Run(With(Play, Shoot(154, 1033), Samples(30, 0.05)));
        // Distinct keeps first appearances in order, so the readings must step down by one per
        // hit: three hits take 50 to 47.
        var aimed = Bricks(output).Where(b => b.StartsWith("154,1033")).Distinct();
        Assert.Equal(new[] { "154,1033: 50", "154,1033: 49", "154,1033: 48", "154,1033: 47" }, aimed);
        Assert.All(Bricks(output).Where(b => b.StartsWith("566")), b => Assert.Equal("566,1033: 50", b));
        // X0 shows once every ball has left the player.
        Assert.Contains("X0", Host.Shows(output, "_ballNumber"));
    }

    [Fact]
    public void BallsBounceOffWallsAndBricksLowerEachBrickTheyHitAndRaiseTheScore()
    {
        // Aimed at the right wall, the ball reaches the brick on the left only by bouncing off walls.
        Host host = Saved("1-0-2-0-3-1", Cell(1, 0, "brick", 2), "\"BEST_SCORE\":1");
        // Thirty samples at 0.1 s cover three seconds of flight. The later wait lets the turn end
        // and the round be saved.
        string output = host.Run(With(Play, Shoot(700, 600), Samples(30, 0.1), new[] { "wait 5", "show" }));
        Assert.Equal(new[] { "154,1033: 2", "154,1033: 1" }, Bricks(output).Where(b => b.StartsWith("154,1033")).Distinct());
        // At end of turn the rows move down one, so a surviving brick would be saved at row 1 as
        // "#154.3#0.0#". Its absence shows the second hit removed it.
        Assert.DoesNotContain("#154.3#0.0#", host.Prefs);
        // One point per hit: two hits on the life-2 brick give 2, which passes the saved best of 1
        // and is written to prefs.
        Assert.Equal("2", Host.Shown(output, "currentScoreTxt"));
        Assert.Equal("2", Host.Shown(output, "bestScoreTxt"));
        Assert.Contains("\"BEST_SCORE\": 2", host.Prefs);
    }

    [Fact]
    public void AnAddBallCellGivesABallNextTurnAndACoinFiveDiamonds()
    {
        // The shot runs straight up column 3, through the coin at row 1 and the add-ball cell at
        // row 0. The column-0 brick only marks where the rows end up.
        Host host = Saved("3-0-2-0-3-1", Cell(0, 0, "brick", 10) + Cell(3, 0, "addBall") + Cell(3, 1, "coin"));
        string output = host.Run(With(Play, Shoot(361, 1033), new[] { "wait 1.5", "show", "wait 5", "show" }));
        // The next turn holds one ball more than the single ball this save starts with.
        Assert.Equal(new[] { "X0", "X2" }, Host.Shows(output, "_ballNumber"));
        Assert.Equal(new[] { "5", "5" }, Host.Shows(output, "goldNum"));
        // The column-0 brick moved from row 0 (102.9) to row 1 (0.0), so the rows shifted at end
        // of turn.
        Assert.Contains("0#51.4#0.0#", host.Prefs);
        Assert.DoesNotContain("#360.0#0.0#addBall", host.Prefs);
        Assert.DoesNotContain("#360.0#-102.9#coin", host.Prefs);
        Assert.Contains("\"COINS\": 5", host.Prefs);
    }

    [Fact]
    public void EndOfTurnMovesTheRowsDownAddsTheTurnsRowAndSavesIt()
    {
        // Turn 15's row is six bricks (BlockRate); the brick five rows down comes near the dead line.
        Host host = Saved("14-1-2-0-3-1", Cell(0, 5, "brick", 50));
        string output = host.Run(With(Play, Shoot(361, 1033), new[] { "wait 1", "show", "wait 5", "show" }));
        Assert.Equal(new[] { "X0", "X2" }, Host.Shows(output, "_ballNumber"));
        // Skip(1) drops the one reading from the in-flight show, the saved brick at row 5.
        List<string> after = Bricks(output).Skip(1).ToList();
        // Row 5 moved to row 6: 1033 - 6 × 102.9 ≈ 416.
        Assert.Contains("51,416: 50", after);
        Assert.Equal(6, after.Count(b => b.Contains(",1033: ")));
        // Each new brick carries the turn number 15, or twice that where the row doubles it.
        Assert.All(after.Where(b => b.Contains(",1033: ")), b => Assert.Matches(": (15|30)$", b));
        string saved = SavedTurn(host);
        Assert.StartsWith("15-1-", saved);
        Assert.Contains("|middle|", saved);
    }

    [Fact]
    public void ABrickAtTheDeadLineEndsTheRoundAndTheBestScoreStays()
    {
        Host host = Saved("9-0-2-5-3-1", Cell(0, 7, "brick", 100) + Cell(3, 0, "brick", 10), "\"BEST_SCORE\":3");
        string output = host.Run(With(Play, Shoot(361, 1033), new[] { "wait 6", "show" }));
        // The 5 saved points plus one hit give 6, which beats the saved best of 3.
        Assert.Equal("6", Host.Shown(output, "Panel_GameOver/_currentTxt"));
        Assert.Equal("6", Host.Shown(output, "Panel_GameOver/_bestTxt"));
        Assert.Empty(Bricks(output));
        // A second Run starts the program again on the same prefs. The score of 0 shows the lost
        // round was not resumed, while the best of 6 was kept.
        output = host.Run(With(Play, new[] { "show" }));
        Assert.Equal("6", Host.Shown(output, "bestScoreTxt"));
        Assert.Equal("0", Host.Shown(output, "currentScoreTxt"));
    }

    [Fact]
    public void ReplayAfterLosingStartsAFreshRound()
    {
        Host host = Saved("9-3-2-5-3-1", Cell(0, 7, "brick", 100));
        string output = host.Run(With(Play, Shoot(361, 1033), new[] { "wait 6", "tap _replayButtonImg", "wait 2", "show" }));
        Assert.Null(Host.Shown(output, "Panel_GameOver/_currentTxt"));
        Assert.Equal("0", Host.Shown(output, "currentScoreTxt"));
        Assert.Equal("X1", Host.Shown(output, "_ballNumber"));
        List<string> bricks = Bricks(output);
        // A fresh turn-1 row: two to four top-row bricks, each with 1 or 2 life.
        Assert.InRange(bricks.Count, 2, 4);
        Assert.All(bricks, b => Assert.Matches("^\\d+,1033: [12]$", b));
    }

    [Fact]
    public void PauseClosesBackToTheRoundOrStartsANewOneFromTheMainMenuButton()
    {
        // The score field is 40. Cell(2, 3) shows at (257, 724), where the later shot aims.
        Host host = Saved("6-2-2-40-3-1", Cell(2, 3, "brick", 33));
        string output = host.Run(With(Play, new[] { "tap top/pauseBtn", "wait 1", "show", "tap Panel_Pause/closeButton_active", "wait 1" },
            Shoot(257, 724), new[] { "wait 4", "show", "tap top/pauseBtn", "wait 1", "tap _mainMenuBtn", "wait 2", "show" }));
        Assert.Equal(new[] { "CONTINUE" }, Host.Shows(output, "m_continueText"));
        // The score is 40 before the shot, 43 after three hits, and 0 once the main-menu button
        // starts a new round.
        Assert.Equal(new[] { "40", "43", "0" }, Host.Shows(output, "currentScoreTxt"));
        // The brick drops from 33 to 30 and moves one row down, from y 724 to 621.
        Assert.Equal(new[] { "257,724: 33", "257,621: 30" }, Bricks(output).Where(b => b.StartsWith("257,724") || b.StartsWith("257,621")));
        Assert.Equal("X1", Host.Shown(output, "_ballNumber"));
        Assert.Contains("\"SaveTurnData_ID\": \"\"", host.Prefs);
    }

    [Fact]
    public void PlayAfterARestartResumesTheSavedRound()
    {
        var host = new Host();
        string first = host.Run(With(Play, Shoot(361, 1033), new[] { "wait 6", "show" }));
        // The show comes right after play, so it reads the board the first Run saved.
        string second = host.Run(With(Play, new[] { "show" }, Shoot(361, 1033), new[] { "wait 6" }));
        Assert.NotEmpty(Bricks(first));
        // Sorting compares the bricks as sets, whatever order they are listed in.
        Assert.Equal(Bricks(first).OrderBy(b => b), Bricks(second).OrderBy(b => b));
        foreach (string name in new[] { "currentScoreTxt", "_ballNumber" })
        {
            Assert.Equal(Host.Shown(first, name), Host.Shown(second, name));
        }
        // Each Run completes one turn, so two Runs leave turn 3 saved.
        Assert.StartsWith("3-", SavedTurn(host));
    }

    [Fact]
    public void ReleasingBelowThePlayerOrPastEightyDegreesFiresNothing()
    {
        Host host = Saved("2-0-2-0-3-1", Cell(3, 0, "brick", 9));
        // The first two shots are released below the player and past eighty degrees. Only the
        // third one aims at the brick.
        string output = host.Run(With(Play, Shoot(300, 230), Shoot(700, 280), new[] { "wait 3", "show" }, Shoot(361, 1033), new[] { "wait 3", "show" }));
        Assert.Equal(new[] { "X1", "X1" }, Host.Shows(output, "_ballNumber"));
        Assert.Contains("360,1033: 9", Bricks(output));
        // The brick never reads 8 at row 0, so neither refused shot hit it. The real hit shows
        // only after the row moved down to y 930.
        Assert.DoesNotContain("360,1033: 8", Bricks(output));
        Assert.Contains("360,930: 8", Bricks(output));
    }

    [Fact]
    public void HitsScoreMoreFromTurnFifteenAndALowerScoreLeavesTheBest()
    {
        // From turn 15 on, a hit scores 2, against 1 in the bounce test. The row-7 brick makes the
        // round lose at end of turn.
        Host host = Saved("15-0-2-0-3-1", Cell(3, 0, "brick", 50) + Cell(0, 7, "brick", 100), "\"BEST_SCORE\":9");
        string output = host.Run(With(Play, Shoot(361, 1033), new[] { "wait 1.5", "show", "wait 5", "show" }));
        Assert.Equal(new[] { "2", "2" }, Host.Shows(output, "currentScoreTxt"));
        Assert.Equal("9", Host.Shown(output, "bestScoreTxt"));
        Assert.Equal("2", Host.Shown(output, "Panel_GameOver/_currentTxt"));
        Assert.Equal("9", Host.Shown(output, "Panel_GameOver/_bestTxt"));
        Assert.Contains("\"BEST_SCORE\": 9", host.Prefs);
    }

    [Fact]
    public void PickUpsAtTheDeadLineAreDroppedAndABrickSixRowsDownWarnsBig()
    {
        // The row-6 brick moves to row 7 at end of turn. The add-ball and coin already at row 7
        // would move to row 8.
        Host host = Saved("4-0-2-0-3-1", Cell(0, 6, "brick", 50) + Cell(5, 7, "addBall") + Cell(6, 7, "coin"));
        string output = host.Run(With(Play, Shoot(361, 1033), new[] { "wait 6", "show" }));
        Assert.Null(Host.Shown(output, "Panel_GameOver/_currentTxt"));
        // X1 means the add-ball cell was dropped, not collected.
        Assert.Equal("X1", Host.Shown(output, "_ballNumber"));
        string saved = SavedTurn(host);
        Assert.StartsWith("5-", saved);
        Assert.Contains("0#51.4#-617.1#", saved);
        Assert.DoesNotContain("coin", saved);
        // Row 8 would sit at y -720.0, and nothing is saved there.
        Assert.DoesNotContain("-720.0", saved);
        Assert.Contains("|big|", saved);
    }
}
