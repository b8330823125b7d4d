/*
 * The in-round extras through the host, as a player meets them: bomb, row removal, the two videos,
 * boss, all clear, try-on, ads and rate us. A board in a given state is the saved turn that PLAY
 * resumes, written into the data folder before the first run; its last number (the top row's
 * height) is kept high so that no random row comes in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

public class ExtrasTests
{
    /// <summary>
    /// The width of one of seven columns across 720 units (about 102.86), so column c is centred at
    /// (c + 0.5) × Cell; for example, column 4 is at 462.9, which is why the bomb test taps 463.
    /// </summary>
    const float Cell = 720f / 7;
    /// <summary>
    /// The output line the tests count as an interstitial, which is told apart from the "ShowAds(,
    /// 5, )" line that the idle test also matches.
    /// </summary>
    const string Interstitial = "ShowAds(, 2, )";

    /// <summary>A brick of the saved board: column, row from the top (row 0 is at y 1033), life.</summary>
    static string Brick(int column, int row, int life)
    {
        // Writes "column#x#y#brick#life|" with one decimal in the invariant culture, so the
        // decimal mark is a dot on any machine; for example, Brick(4, 0, 5) gives
        // "4#462.9#102.9#brick#5|".
        return string.Format(CultureInfo.InvariantCulture, "{0}#{1:0.0}#{2:0.0}#brick#{3}|", column, (column + 0.5f) * Cell, (1 - row) * Cell, life);
    }

    static string Turn(int turn, string bricks, string warning = "small", int removeWarning = 2, int killTimes = 1)
    {
        // Builds the header fields, '@', the brick cells, the warning word as its own cell, then
        // the height; for example, Turn(1, Brick(2, 0, 50)) gives
        // "1-0-2-0-3-1@2#257.1#102.9#brick#50|small|1000".
        return turn + "-0-" + removeWarning + "-0-3-" + killTimes + "@" + bricks + warning + "|1000";
    }

    static string Day(int daysAgo)
    {
        // Uses local time, and the month and day are not zero-padded, so it must match the way the
        // game writes TRYON_ID.
        DateTime day = DateTime.Now.AddDays(-daysAgo);
        return day.Year + "-" + day.Month + "-" + day.Day;
    }

    /// <summary>A host whose data folder already holds these PlayerPrefs (an int or a string each).</summary>
    static Host Prepared(params (string key, object value)[] prefs)
    {
        // Serialises only the prefs whose runtime type is exactly the given one and strips the
        // outer braces, leaving the bare member list WithPrefs wraps. For example, ("COINS", 3)
        // gives "COINS":3. Values of any other type are dropped, and a repeated key throws in
        // ToDictionary.
        string Members(System.Type type) => JsonSerializer.Serialize(prefs.Where(p => p.value.GetType() == type)
            .ToDictionary(p => p.key, p => p.value)).Trim('{', '}');
        return Host.WithPrefs(Members(typeof(int)), Members(typeof(string)));
    }

    static string Pref(Host host, string key)
    {
        // Looks in "ints" before "strings". JsonElement.ToString gives a number's raw text and a
        // string without quotes, so an int 1 and a string "1" both read as "1". A key found in
        // neither gives null.
        JsonElement root = JsonDocument.Parse(host.Prefs).RootElement;
        foreach (string kind in new[] { "ints", "strings" })
        {
            if (root.GetProperty(kind).TryGetProperty(key, out JsonElement value))
            {
                return value.ToString();
            }
        }
        return null;
    }

    /// <summary>The bricks of the saved board as "column:life", in saved order.</summary>
    static string SavedBricks(Host host)
    {
        // Takes the cells after '@' and keeps those with five fields other than addBall and coin,
        // which skips the warning word and the height. For example,
        // "…@2#257.1#102.9#brick#50|small|1000" gives "2:50", and a board with no bricks gives "".
        return string.Join(" ", Pref(host, "SaveTurnData_ID").Split('@')[1].Split('|').Select(cell => cell.Split('#'))
            .Where(cell => cell.Length == 5 && cell[3] != "addBall" && cell[3] != "coin").Select(cell => cell[0] + ":" + cell[4]));
    }

    /// <summary>What the last `show` printed (the run's last command).</summary>
    static string LastScreen(string output)
    {
        // Walks back from the end only while lines have the "path @x,y: text" shape, so any other
        // line printed after the last show cuts the result short.
        return string.Join("\n", output.TrimEnd().Split('\n').Reverse()
            .TakeWhile(line => Regex.IsMatch(line, @"^\S+ @-?\d+,-?\d+: ")).Reverse());
    }

    static int Count(string output, string text)
    {
        // Counts non-overlapping literal matches; escaping keeps the parentheses in texts like
        // "WatchVideoCallback(true)" from acting as regex groups.
        return Regex.Matches(output, Regex.Escape(text)).Count;
    }

    static string[] Play(params string[] then)
    {
        // Puts a tap on _confirmButtonImg, between short waits, ahead of the given commands, so
        // they run inside a started round.
        return new[] { "wait 1", "tap _confirmButtonImg", "wait 2" }.Concat(then).ToArray();
    }

    static IEnumerable<string> Times(int count, params string[] commands)
    {
        // Repeats the whole command group count times in order; a count of 0 gives no commands.
        return Enumerable.Repeat(commands, count).SelectMany(c => c);
    }

    /// <summary>Shoots straight up once a turn; a straight shot comes straight back down.</summary>
    static IEnumerable<string> Turns(int count)
    {
        // Each turn is a tap at x 360, the centre of column 3, followed by four seconds for the
        // balls to return.
        return Times(count, "tap 360 900", "wait 4");
    }

    [Fact]
    public void BombBlowsUpTheTappedBrickSpendsOneSavedBombAndASecondTapDisarms()
    {
        // The player holds three bombs ("0|3"); the board has a 50-life brick in column 2 and a
        // 5-life brick in column 4.
        var host = Prepared(("ITEM_ID", "0|3"), ("SaveTurnData_ID", Turn(1, Brick(2, 0, 50) + Brick(4, 0, 5))));
        // The first button tap arms the bomb and 463 hits column 4. The next two taps arm and
        // disarm it, so the tap at 257 (column 2) should leave that brick alone.
        string output = host.Run(Play("tap Model_Item_Bomb/button", "tap 463 1033", "wait 0.5",
            "tap Model_Item_Bomb/button", "tap Model_Item_Bomb/button", "tap 257 1033", "show"));
        string screen = LastScreen(output);
        Assert.DoesNotContain("leftText @463,", screen);
        Assert.Contains("leftText @257,1033: ", screen);
        Assert.Equal("x2", Host.Shown(screen, "Model_Item_Bomb/num"));
        // "0|3" becoming "0|2" shows that exactly one bomb was spent, even though the button was
        // armed twice.
        Assert.Equal("0|2", Pref(host, "ITEM_ID"));
        Assert.Equal("2:50", SavedBricks(host));
    }

    /// <summary>The bombed brick goes back to the pool untouchable, so the next row's bricks take no tap.</summary>
    [Fact]
    public void ABombedBrickComesBackInTheNextRowWithoutTouch()
    {
        // The prefs are written by hand so the height can be one Cell (102.9) rather than 1000,
        // which lets a new row come in after the turn.
        var host = Host.WithPrefs("", "\"ITEM_ID\":\"0|3\",\"SaveTurnData_ID\":\"3-0-2-0-3-1@" + Brick(4, 0, 5) + Brick(1, 0, 50) + "small|102.9\"");
        // Taps each column centre at row 0's height: 51, 154, 257, 360, 463, 566 and 669, since
        // "{0:0}" rounds.
        var taps = Enumerable.Range(0, 7).Select(column => string.Format(CultureInfo.InvariantCulture, "tap {0:0} 1033", (column + 0.5f) * Cell));
        string output = host.Run(Play(new[] { "tap Model_Item_Bomb/button", "tap 463 1033", "wait 1", "tap 154 1033", "wait 8", "show" }.Concat(taps).ToArray()));
        // Only the output after the last bomb-count line is searched, which is where the seven
        // taps run, so a click sound there would mean a new brick answered a tap.
        Assert.DoesNotContain("[audio] play click", output.Substring(output.LastIndexOf("Model_Item_Bomb/num")));
    }

    [Fact]
    public void RemoveRowsButtonComesWithTheWarningAndItsFreeFirstUseClearsTheLowestRows()
    {
        // The bricks stand in rows 0, 5 and 6, and Turn's defaults give a "small" warning.
        var host = Prepared(("SaveTurnData_ID", Turn(1, Brick(0, 0, 50) + Brick(2, 5, 50) + Brick(3, 6, 50))));
        string output = host.Run(Play("tap 600 900", "wait 3", "show", "tap Model_RemoveRowBtn/_btn", "wait 1", "show"));
        Assert.Equal("FREE", Host.Shown(output, "_freeLayer/freeText"));
        Assert.Matches(@"^KILL 3 ROWS \([1-5]s\)$", Host.Shown(output, "Model_RemoveRowBtn/_tip"));
        Assert.DoesNotContain("Model_RemoveRowBtn", LastScreen(output));
        Assert.DoesNotContain("WatchVideoCallback", output);
        // The bricks in rows 5 and 6 are gone, while the row 0 brick stays.
        Assert.Equal("0:50", SavedBricks(host));
        // Pref reads an int 1 and a string "1" alike, so this holds whichever kind the game saves.
        Assert.Equal("1", Pref(host, "FIRST_RUN_REMOVE"));
    }

    [Fact]
    public void VideoForABallIsFreeOnceThenWatchedAndEachGivesABall()
    {
        string output = new Host().Run(Play("wait 2", "tap BtnPanel/watchBtn", "wait 0.5", "show", "tap BtnPanel/watchBtn", "wait 1", "show"));
        // The counter drops from x2 to x1 after the free use, while the ball count rises from 1 to
        // 3 across the two uses.
        Assert.Equal(new[] { "x2", "x1" }, Host.Shows(output, "watchBtn/watchTxtBtn"));
        Assert.Equal(new[] { "X2", "X3" }, Host.Shows(output, "playerController/_ballNumber"));
        Assert.Equal("+1", Host.Shows(output, "Model_SayBubble/_num").First());
        Assert.Equal(1, Count(output, "WatchVideoCallback(true)"));
        // The single video callback comes after the first show, so only the second use went
        // through a video.
        Assert.True(output.IndexOf("WatchVideoCallback") > output.IndexOf("watchTxtBtn @"));
    }

    [Fact]
    public void VideoForDiamondsGivesTheWatchDiamondsFiveTimesADay()
    {
        var host = new Host();
        // Six taps against a limit of five; at 10 diamonds each, the five allowed videos give 50.
        string output = host.Run(Play(Times(6, "tap BtnPanel/watchGoldBtn", "wait 1").Prepend("wait 2").Append("show").ToArray()));
        Assert.Equal(5, Count(output, "WatchVideoCallback(true)"));
        Assert.Equal("50", Host.Shown(output, "top/goldNum"));
        Assert.Equal("x0", Host.Shown(output, "watchGoldBtn/watchGoldTxtBtn"));
        Assert.Equal("50", Pref(host, "COINS"));
    }

    [Fact]
    public void BossOfTurnTenHealsABrickByHalf()
    {
        // Turn 9 becomes 10 after one shot.
        var host = Prepared(("SaveTurnData_ID", Turn(9, Brick(0, 2, 40))));
        string output = host.Run(Play("tap 360 900", "wait 5", "show"));
        // The brick has moved one row down, from row 2 to row 3, so it sits at y 1033 − 3 × 102.9
        // ≈ 724. Its life is 40 plus half, giving 60.
        Assert.Contains("leftText @51,724: 60", LastScreen(output));
        Assert.StartsWith("10-", Pref(host, "SaveTurnData_ID"));
        Assert.Equal("0:60", SavedBricks(host));
    }

    [Theory]
    [InlineData("tap Panel_AllClearReward/closeButton_active", 1)]
    [InlineData("tap Panel_AllClearReward/watchBtn", 2)]
    [InlineData("wait 11", 1)]
    public void EverySecondAllClearOpensTheRewardPanel(string action, int diamonds)
    {
        // A single 1-life brick sits in column 3 under the straight shot, so each of the two turns
        // ends in an all clear.
        var host = Prepared(("SaveTurnData_ID", Turn(3, Brick(3, 2, 1))));
        string output = host.Run(Play("tap 360 900", "wait 4", "show", "tap 360 900", "wait 4", "show", action, "wait 2", "show"));
        Assert.Equal("ALL CLEAN!", Host.Shows(output, "Effect_ClearText/m_allClearText").First());
        // The title appears in exactly one show, so only the second all clear opens the panel.
        Assert.Equal(new[] { "ALL CLEAN!" }, Host.Shows(output, "Panel_AllClearReward/titleText"));
        Assert.StartsWith("WATCH ", Host.Shown(output, "watchBtn/watchBtnText"));
        Assert.Equal(diamonds.ToString(), Host.Shown(LastScreen(output), "top/goldNum"));
        Assert.Equal(diamonds.ToString(), Pref(host, "COINS"));
        // Of the three endings (closing, watching, or waiting 11 seconds), only watching runs a
        // video, and it pays 2 diamonds instead of 1.
        Assert.Equal(action.EndsWith("watchBtn") ? 1 : 0, Count(output, "WatchVideoCallback(true)"));
    }

    [Fact]
    public void TryOnOfTheDayGivesTheNextSkinsExtraBall()
    {
        // The fourth skin is bought, so the fifth (Ball + 2) is tried on; a brick stands straight above the player.
        var host = Prepared(("TRYON_TIMES_ID", 1), ("TRYON_ID", Day(0)), ("BALL_SHOP_TYPE-4", "bought"),
            ("SaveTurnData_ID", Turn(1, Brick(3, 1, 50))));
        // The ball count goes from X1 to X3 when the skin is tried on and stays X3 after the turn.
        string output = host.Run(Play("show", "tap Model_TryOn/btn", "wait 1", "show", "tap 360 900", "wait 5", "show"));
        Assert.Matches(@"^TRY ON\([45]\)$", Host.Shows(output, "Model_TryOn/countText").First());
        Assert.Equal(new[] { "X1", "X3", "X3" }, Host.Shows(output, "playerController/_ballNumber"));
        Assert.Equal("+2", Host.Shows(output, "Model_SayBubble/_num").First());
        // Three balls each take 1 life from the brick, and the brick moves from row 1 to row 2 (y
        // 827), so it shows 50 − 3 = 47.
        Assert.Contains("leftText @360,827: 47", LastScreen(output));
        Assert.Equal("0", Pref(host, "TRYON_TIMES_ID"));
    }

    [Fact]
    public void InterstitialsComeAfterAnIdleMinuteEverySecondPauseAndAtGameOver()
    {
        // A 50-life brick in row 7 with a "big" warning, so one more turn loses the round.
        var host = Prepared(("SaveTurnData_ID", Turn(2, Brick(3, 7, 50), "big")));
        // The regex lists the ad, pause and show-line markers in output order, so the assertion
        // checks their sequence as well as their number. The bestScoreTxt line from the show
        // separates the idle ad from the game-over ad.
        string output = host.Run(new[] { "wait 1", "tap _moreButtonImg", "tap _confirmButtonImg", "wait 50",
            "tap top/pauseBtn", "wait 1", "tap Panel_Pause/closeButton_active", "wait 1",
            "tap top/pauseBtn", "wait 1", "tap Panel_Pause/closeButton_active", "wait 59", "show", "wait 2", "tap 360 900", "wait 4" });
        // The show after 59 idle seconds marks where the idle minute ends; the lost round ends with the game over.
        Assert.Equal(new[] { "ShowAds(, 5, )", "pause_click", Interstitial, "pause_click", "bestScoreTxt", Interstitial, Interstitial },
            Regex.Matches(output, @"ShowAds\(, [25], \)|pause_click|bestScoreTxt").Select(m => m.Value));
    }

    [Fact]
    public void RateButtonOfTheSecondGameOverOpensTheStoreOnce()
    {
        var host = Prepared(("SaveTurnData_ID", Turn(2, Brick(3, 7, 50), "big")));
        // One losing turn, then a replay, then twenty turns lead to a second game over before the
        // rate button is tapped twice.
        string output = host.Run(Play(Turns(1).Concat(new[] { "tap _replayButtonImg", "wait 2" }).Concat(Turns(20))
            .Concat(new[] { "show", "tap UI_Top/Rate/_btn", "wait 1", "tap UI_Top/Rate/_btn", "wait 1" }).ToArray()));
        Assert.NotNull(Host.Shown(output, "Panel_GameOver/_currentTxt"));
        Assert.Equal("RATE US", Host.Shown(output, "UI_Top/Rate/_btn/rateText"));
        // Only one interstitial shows across the two game overs; the already-rated test sees two,
        // so the game over that offers rating shows none.
        Assert.Equal(1, Count(output, Interstitial));
        Assert.Equal(1, Count(output, "[url] https://play.google.com/store/apps/details?id="));
        Assert.Equal("1", Pref(host, "RATE_ID"));
    }

    // The rules and branches under those jobs.

    [Fact]
    public void BombWithNoneInStockOpensTheShopOnItsFunctionItems()
    {
        // With no bombs in stock, the shop opens on table list 3, and table list 1 never appears.
        string output = new Host().Run(Play("tap Model_Item_Bomb/button", "wait 1", "show"));
        Assert.Equal("FREE", Host.Shown(output, "_tableList3/FunctionItem_bomb/buyBtn/cost"));
        Assert.DoesNotContain("_tableList1/", output);
        Assert.Contains("CheckPoint(bomb_click, 2, , )", output);
    }

    [Theory]
    [InlineData(0, 3, 3, "3:50")]
    [InlineData(0, 30, 20, "")]
    [InlineData(1, 0, 0, "")]
    public void LaterRowRemovalsCostAVideoOrTenDiamonds(int removeWarning, int coins, int coinsAfter, string bricksAfter)
    {
        // The cases are as follows: with no video and 3 diamonds, nothing is paid and the brick
        // stays; with 30 diamonds, 10 are paid and the row goes; with a video (removeWarning 1),
        // nothing is paid and the row goes.
        var host = Prepared(("COINS", coins), ("FIRST_RUN_REMOVE", "1"), ("SaveTurnData_ID", Turn(2, Brick(3, 7, 50), "big", removeWarning, 0)));
        string output = host.Run(Play("show", "tap Model_RemoveRowBtn/_btn", "wait 1", "show"));
        bool video = removeWarning > 0, tooFewDiamonds = !video && coins < 10;
        Assert.Equal(video ? "FREE" : "-10", Host.Shows(output, video ? "freeText" : "_costTXT").First());
        Assert.Equal(video ? 1 : 0, Count(output, "WatchVideoCallback(true)"));
        // Only the too-few-diamonds case opens the shop on a "+10" diamond offer.
        Assert.Equal(tooFewDiamonds ? "+10" : null, Host.Shown(LastScreen(output), "_tableList1/_cellList0/_getTXT"));
        Assert.Equal(coinsAfter.ToString(), Pref(host, "COINS"));
        Assert.Equal(bricksAfter, SavedBricks(host));
    }

    [Theory]
    [InlineData(8)]
    [InlineData(10)]
    public void NoBossBeforeTurnTenNorBetweenItsTurns(int turn)
    {
        // Turns 8 and 10 become 9 and 11, which are not boss turns, so the 40-life brick keeps its
        // life.
        var host = Prepared(("SaveTurnData_ID", Turn(turn, Brick(0, 2, 40))));
        host.Run(Play("tap 360 900", "wait 5"));
        Assert.StartsWith(turn + 1 + "-", Pref(host, "SaveTurnData_ID"));
        Assert.Equal("0:40", SavedBricks(host));
    }

    [Fact]
    public void AllClearRewardStopsWhenTheDaysRewardsAreUsed()
    {
        // No rewards are left today, on an empty turn 3 board.
        var host = Prepared(("Panel_AllClearReward_saveGetTimesID", 0), ("Panel_AllClearReward_saveLastTimeID", DateTime.Now.ToString()),
            ("SaveTurnData_ID", Turn(3, "")));
        string output = host.Run(Play(Turns(2).Append("show").ToArray()));
        // Both turns end in an all clear with turn 5 saved, yet the panel never opens and no
        // diamond is paid.
        Assert.StartsWith("5-", Pref(host, "SaveClearData_ID"));
        Assert.DoesNotContain("Panel_AllClearReward/", output);
        Assert.Equal("0", Host.Shown(output, "top/goldNum"));
    }

    [Theory]
    [InlineData(0, 2)]
    [InlineData(1, 1)]
    public void TryOnIsOfferedOnlyAtTheDaysSecondRound(int daysAgo, int timesLeft)
    {
        // The cases are two offers left today and one offer dated yesterday. Both start the day's
        // first round, and both end with one offer left and today's date stored.
        var host = Prepared(("TRYON_TIMES_ID", timesLeft), ("TRYON_ID", Day(daysAgo)));
        string output = host.Run(Play("wait 1", "show"));
        Assert.Empty(Host.Shows(output, "Model_TryOn/countText"));
        Assert.Equal("X1", Host.Shown(output, "playerController/_ballNumber"));
        Assert.Equal("1", Pref(host, "TRYON_TIMES_ID"));
        Assert.Equal(Day(0), Pref(host, "TRYON_ID"));
    }

    [Fact]
    public void AnAlreadyRatedPlayerGetsNoRateButton()
    {
        // RATE_ID is stored as an int here.
        var host = Prepared(("RATE_ID", 1), ("SaveTurnData_ID", Turn(2, Brick(3, 7, 50), "big")));
        string output = host.Run(Play(Turns(1).Concat(new[] { "tap _replayButtonImg", "wait 2" }).Concat(Turns(20)).Append("show").ToArray()));
        // Without the rate button, both game overs show an interstitial.
        Assert.Equal(2, Count(output, Interstitial));
        Assert.DoesNotContain("RATE US", output);
        Assert.NotNull(Host.Shown(LastScreen(output), "Panel_GameOver/_currentTxt"));
    }
}
