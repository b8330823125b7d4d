/*
 * The shop and its tabs, sign-in, sound, share and more games, run through the host as a player
 * does. Diamonds and saves are prepared in the data folder before the first start.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

public class ShopTests
{
    // A saved round whose only brick stands one row above the dead line: the next shot loses.
    const string Losing = "\"SaveTurnData_ID\":\"1-0-2-0-3-1@3#360.0#-617.1#none#999|small|102.85714\"";
    /// <summary>
    /// Starts a round from home and fires one shot straight up. With the Losing save that shot ends
    /// the round, and the wait lets the game-over panel appear. Callers add the boot wait before
    /// it.
    /// </summary>
    static readonly string[] Lose = { "tap _confirmButtonImg", "wait 2", "press 360 700", "release 360 700", "wait 3" };
    static readonly string[] Shop = { "wait 1", "tap _shopButtonImg", "wait 1" };
    /// <summary>
    /// Taps the first cell of the diamond tab, the watch-video offer, and waits for its reward.
    /// </summary>
    static readonly string[] Watch = { "tap _cellList0/_buyBtn", "wait 0.3" };

    /// <summary>
    /// Reads an int from the "ints" object of the saved prefs. A missing key counts as 0.
    /// </summary>
    static int Pref(Host host, string key)
    {
        using var doc = JsonDocument.Parse(host.Prefs);
        return doc.RootElement.GetProperty("ints").TryGetProperty(key, out var v) ? v.GetInt32() : 0;
    }

    [Fact]
    public void ShopOpensOnTheSkinTabFromHomeGameAndGameOverAndItsTabsSwitchPages()
    {
        var host = Host.WithPrefs("\"COINS\":42", Losing);
        // The shop opens three times: from home, from the game screen's shopBtn and from the
        // game-over panel. Tab 1 is left selected before the second close.
        string o = host.Run([.. Shop, "show", "tap _tableBtnList1", "show", "tap _tableBtnList2", "show",
            "tap _tableBtnList3", "show", "tap _tableBtnList4", "show", "tap Panel_Shop/closeButton_active", "wait 1", "show",
            "tap _confirmButtonImg", "wait 2", "tap shopBtn", "wait 1", "show", "tap _tableBtnList1",
            "tap Panel_Shop/closeButton_active", "wait 1", "press 360 700", "release 360 700", "wait 3",
            "tap _shopBtnImg", "wait 1", "show"]);
        // Three readings, one per opening, show that each opening starts on the skin tab, even
        // after tab 1 was left selected.
        Assert.Equal(3, Host.Shows(o, "_itemList0/_desc").Count);
        Assert.Equal(["+10"], Host.Shows(o, "_cellList0/_getTXT"));
        Assert.Equal(["X100"], Host.Shows(o, "_chirstmasItemList0/_buyBtn/_BuyText"));
        Assert.Equal(["NO ADS"], Host.Shows(o, "FunctionItem_noAds/desc"));
        Assert.Equal(["$7.99"], Host.Shows(o, "Gift_gift_5/butButton/costTXT"));
        Assert.Equal("X42", Host.Shown(o, "Panel_Shop/_goldNum"));
        Assert.Equal("SHOP", Host.Shown(o, "Panel_GameOver/ButtonRow/_shopBtnImg/m_ShopText"));
    }

    [Fact]
    public void SkinIsBoughtWithDiamondsEquippedForTheNextRoundAndUnequippedAfterARestart()
    {
        var host = Host.WithPrefs("\"COINS\":100");
        // Item 1 costs X200, more than the 100 diamonds held, so its buy tap lands on the diamond
        // tab and tab 0 is tapped to return. Item 0 is then bought and equipped before play.
        string o = host.Run([.. Shop, "show", "tap _itemList1/_buyBtn", "show", "tap _tableBtnList0", "tap _itemList0/_buyBtn",
            "wait 0.3", "show", "tap _itemList0/_equipBtn", "tap Panel_Shop/closeButton_active", "wait 1",
            "tap _confirmButtonImg", "wait 1", "show"]);
        Assert.Equal("1.Attack Speed + 10%", Host.Shown(o, "_itemList1/_desc"));
        Assert.Equal("X200", Host.Shown(o, "_itemList1/_buyBtn/_buyCost"));
        Assert.Single(Host.Shows(o, "_cellList0/_getTXT"));
        // Item 0 took all 100 diamonds.
        Assert.Equal("X0", Host.Shown(o, "Panel_Shop/_goldNum"));
        Assert.Equal("x1", Host.Shown(o, "Panel_GetItemTip/numTXT"));
        Assert.Equal("X2", Host.Shown(o, "playerController/_ballNumber"));

        // A second Run restarts the program. The show before unequipping still reads UNEQUIP, so
        // equipping survived the restart.
        o = host.Run([.. Shop, "show", "tap _itemList0/_unequipBtn", "show", "tap Panel_Shop/closeButton_active", "wait 1",
            "tap _confirmButtonImg", "wait 1", "show"]);
        Assert.Equal("UNEQUIP", Host.Shown(o, "_itemList0/_unequipBtn/m_unequipText"));
        // An owned skin shows no price.
        Assert.Null(Host.Shown(o, "_itemList0/_buyBtn/_buyCost"));
        Assert.Equal("EQUIP", Host.Shown(o, "_itemList0/_equipBtn/m_equipText"));
        Assert.Equal("X1", Host.Shown(o, "playerController/_ballNumber"));
        Assert.Equal(0, Pref(host, "BALL_TYPE"));
    }

    [Fact]
    public void AccessoryIsBoughtEquippedAndUnequippedAndTooFewDiamondsSaySo()
    {
        var host = Host.WithPrefs("\"COINS\":150");
        // Item 0 of tab 2 is bought with 100 of the 150 diamonds, shown, equipped and shown again.
        string o = host.Run([.. Shop, "tap _tableBtnList2", "tap _chirstmasItemList0/_buyBtn", "wait 0.3", "show",
            "tap _chirstmasItemList0/_equipBtn", "show"]);
        Assert.Equal("X50", Host.Shown(o, "Panel_Shop/_goldNum"));
        Assert.Equal("EQUIP", Host.Shows(o, "_chirstmasItemList0/_equipBtn/m_equipText")[0]);
        Assert.Equal("UNEQUIP", Host.Shown(o, "_chirstmasItemList0/_unequipBtn/m_unequipText"));

        // After a restart the accessory is unequipped, and item 1 is tried with only 50 diamonds
        // left.
        o = host.Run([.. Shop, "tap _tableBtnList2", "tap _chirstmasItemList0/_unequipBtn", "show",
            "tap _chirstmasItemList1/_buyBtn", "wait 0.5", "show"]);
        Assert.Equal("EQUIP", Host.Shown(o, "_chirstmasItemList0/_equipBtn/m_equipText"));
        Assert.Equal("NOT ENOUGH DIAMONDS!", Host.Shown(o, "_panel/_tip"));
        // The failed buy lands on the diamond tab, as with skins, and keeps all 50 diamonds.
        Assert.Equal("+10", Host.Shown(o, "_cellList0/_getTXT"));
        Assert.Equal(50, Pref(host, "COINS"));
    }

    [Fact]
    public void WatchCellGivesDiamondsFiveTimesAndAPaidPackAddsNone()
    {
        var host = new Host();
        string o = host.Run([.. Shop, "tap _tableBtnList1", .. Watch, "show", .. Watch, .. Watch, .. Watch, .. Watch, "show",
            .. Watch, "tap _cellList1/_buyBtn", "wait 0.5", "show"]);
        // The free count falls from 5: four remain after one watch and none after five. A sixth
        // watch leaves it at none.
        Assert.Equal(["FREE x4", "FREE x0", "FREE x0"], Host.Shows(o, "_cellList0/_buyBtn/_costTXT"));
        // Each watch gives 10 diamonds, 50 after five. The sixth watch and the pack add nothing.
        Assert.Equal(["X10", "X50", "X50"], Host.Shows(o, "Panel_Shop/_goldNum"));
        // Splitting on the callback text and subtracting one counts its occurrences: five, so the
        // sixth tap started no video.
        Assert.Equal(5, o.Split("WatchVideoCallback(true)").Length - 1);
        Assert.Contains("[activity] Payment(com.elrolor.bounzyball_0.99)", o);
        Assert.Equal(50, Pref(host, "COINS"));
    }

    [Fact]
    public void FunctionItemsGiveBombsForDiamondsOrAVideoAndNoAdsIsRefused()
    {
        var host = Host.WithPrefs("\"COINS\":40");
        // The shop opens from the game screen. The package is tapped twice with a bomb bought
        // between, then no-ads is requested.
        string o = host.Run("wait 1", "tap _confirmButtonImg", "wait 1", "tap shopBtn", "wait 1", "tap _tableBtnList3",
            "tap FunctionItem_package_1/buyBtn", "wait 0.3", "show", "tap FunctionItem_bomb/buyBtn", "wait 0.5", "show",
            "tap FunctionItem_package_1/buyBtn", "show", "tap _tableBtnList3", "tap FunctionItem_noAds/buyBtn", "wait 0.5", "show");
        // One entry per show: 3 after the first package, 4 after the bomb, and still 4 afterwards.
        Assert.Equal(["x3", "x4", "x4", "x4"], Host.Shows(o, "Model_Item_Bomb/num"));
        Assert.Equal("10", Host.Shown(o, "top/goldNum"));
        // Only the show after the second package tap sees the diamond tab, which is why tab 3 is
        // tapped again.
        Assert.Single(Host.Shows(o, "_cellList0/_getTXT"));
        Assert.Contains("[activity] Payment(com.elrolor.bounzyball_noads_2.99)", o);
        Assert.Equal("NO ADS", Host.Shown(o, "FunctionItem_noAds/desc"));
        // The refused payment leaves the no-ads offer in place, and the next start's ad call still
        // carries false.
        Assert.Contains("ShowAds(, 18, false)", host.Run("wait 0.1"));
    }

    [Fact]
    public void GiftsShowContentsAndPriceAndARefusedPaymentGrantsNothing()
    {
        var host = new Host();
        string o = host.Run([.. Shop, "tap _tableBtnList4", "tap Gift_gift_5/butButton", "wait 0.5",
            "tap Gift_gift_7/butButton", "wait 0.5", "show"]);
        Assert.Equal(["x500", "x5", "x600", "x8", "x1", "x1500", "x20", "x1", "x1", "x1", "x1"], Host.Shows(o, "Model_GiftDetailCell(Clone)/showNum"));
        Assert.Equal(["$7.99", "$8.99", "$19.99"], Host.Shows(o, "butButton/costTXT"));
        Assert.Contains("[activity] Payment(com.elrolor.bounzyball_package_19.99)", o);
        // Neither gift grants diamonds.
        Assert.Equal("X0", Host.Shown(o, "Panel_Shop/_goldNum"));
        Assert.Equal(0, Pref(host, "COINS"));
    }

    [Fact]
    public void SignInGrantsTodaysRewardOnceEvenAfterARestart()
    {
        var host = new Host();
        // Today's reward is claimed, then the claim button is tapped again two seconds later.
        string o = host.Run("wait 1", "tap _signButtonImg", "wait 1", "show", "tap _signBtns", "wait 0.3", "show",
            "wait 2", "tap _signBtns", "wait 0.3", "show");
        Assert.Equal("x10", Host.Shows(o, "signList0/numTXT")[0]);
        // The reward tip appears once, so the second tap grants nothing. After a restart, a third
        // tap still leaves 10 diamonds.
        Assert.Equal(["x10"], Host.Shows(o, "Panel_GetItemTip/numTXT"));
        Assert.Equal(10, Pref(host, "COINS"));
        host.Run("wait 1", "tap _signButtonImg", "wait 1", "tap _signBtns", "wait 0.3");
        Assert.Equal(10, Pref(host, "COINS"));
    }

    [Fact]
    public void SoundIsMutedAtHomeAndUnmutedInPauseAndTheChoiceIsKept()
    {
        var host = new Host();
        string o = host.Run("wait 1", "tap _muteButtonImg", "wait 0.3", "show");
        Assert.Equal("MUTE", Host.Shown(o, "_panel/_tip"));
        // This Run starts muted, so boot plays no music. The only audio line is the music started
        // by unmuting in the pause panel, after its click.
        o = host.Run("wait 1", "tap _confirmButtonImg", "wait 1", "tap top/pauseBtn", "wait 1", "tap _muteButtonImg", "wait 0.3");
        Assert.Equal(["[audio] play music (loop)"], o.Split('\n').Where(l => l.StartsWith("[audio]")));
        Assert.True(o.IndexOf("[audio]") > o.IndexOf("pause_click"));
        // The third Run starts unmuted, so music plays first. Muting at home then shows the tip
        // again.
        o = host.Run("wait 1", "tap _muteButtonImg", "wait 0.3", "show");
        Assert.StartsWith("[audio] play music (loop)", o);
        Assert.Equal("MUTE", Host.Shown(o, "_panel/_tip"));
    }

    [Fact]
    public void ShareHandsTheLinkToFacebookAndMoreGamesAsksForItsAd()
    {
        var host = Host.WithPrefs("", Losing);
        // More games is tapped at home before the losing shot, and share is tapped on the
        // game-over panel.
        string o = host.Run(["wait 1", "tap _moreButtonImg", "wait 0.2", .. Lose, "tap _shareButtonImg", "wait 0.5"]);
        Assert.Contains("[activity] ShowAds(, 5, )", o);
        Assert.Contains("[facebook] share https://share.example/game-page", o);
    }

    [Fact]
    public void WatchCountSpentOnAnEarlierDayIsRefilled()
    {
        // The count is spent to 0 and the last login is two days back, written as year-month-day
        // without padding. The refill shows 5, and one watch brings it to 4.
        var host = Host.WithPrefs("\"SHOP_GOLD_TIMES\":0", "\"LAST_LOGIN\":\"" + DateTime.Now.AddDays(-2).ToString("yyyy-M-d") + "\"");
        string o = host.Run([.. Shop, "tap _tableBtnList1", "show", .. Watch, "show"]);
        Assert.Equal(["FREE x5", "FREE x4"], Host.Shows(o, "_cellList0/_buyBtn/_costTXT"));
        // The day turns over at local midnight: far east of UTC a count spent yesterday is refilled,
        // far west of it a count spent today is not.
        foreach (var (zone, daysAgo, shown) in new[] { ("Pacific/Kiritimati", 1, "FREE x5"), ("Etc/GMT+12", 0, "FREE x0") })
        {
            // The saved date is the zone's own calendar date, moved back daysAgo days.
            DateTime day = TimeZoneInfo.ConvertTime(DateTime.Now, TimeZoneInfo.FindSystemTimeZoneById(zone)).AddDays(-daysAgo);
            var zoned = Host.WithPrefs("\"SHOP_GOLD_TIMES\":0", "\"LAST_LOGIN\":\"" + day.ToString("yyyy-M-d") + "\"");
            // The host runs with this zone as its local time.
            zoned.TimeZone = zone;
            o = zoned.Run([.. Shop, "tap _tableBtnList1", "show"]);
            Assert.Equal(shown, Host.Shown(o, "_cellList0/_buyBtn/_costTXT"));
        }
    }

    [Fact]
    public void SignInDayFollowsTheSavedDateAndStartsOverAfterAGap()
    {
        // A record of the last claim: its time, the day count it claimed and the claimed flag.
        static string Saved(int days, int count) =>
            "\"ID_Sign_[2018-1-11]\":\"" + DateTime.Now.AddDays(-days).AddMinutes(-5).ToString("s") + "|" + count + "|True\"";
        string[] sign = { "wait 1", "tap _signButtonImg", "wait 1", "tap _signBtns", "wait 0.3" };
        var secondDay = Host.WithPrefs("", Saved(1, 0));
        secondDay.Run(sign);
        // Claimed yesterday with count 0, so today is day two, worth 20.
        Assert.Equal(20, Pref(secondDay, "COINS"));
        var gap = Host.WithPrefs("", Saved(2, 1));
        gap.Run(sign);
        // The last claim was two days back, so the count starts over at day one, worth 10.
        Assert.Equal(10, Pref(gap, "COINS"));
        var bombDay = Host.WithPrefs("", Saved(1, 1));
        string o = bombDay.Run([.. sign, "wait 2", "tap Panel_Sign/closeButton_active", "wait 1", "tap _confirmButtonImg", "wait 1", "show"]);
        // The next day's reward is a bomb, shown on the game screen, with no diamonds.
        Assert.Equal("x1", Host.Shown(o, "Model_Item_Bomb/num"));
        Assert.Equal(0, Pref(bombDay, "COINS"));
    }

    [Fact]
    public void EquippingASecondSkinUnequipsTheFirstAndDropsItsBonus()
    {
        var host = Host.WithPrefs("\"COINS\":300");
        string o = host.Run([.. Shop, "tap _itemList0/_buyBtn", "tap _itemList1/_buyBtn", "tap _itemList0/_equipBtn",
            "tap _itemList1/_equipBtn", "show", "tap Panel_Shop/closeButton_active", "wait 1", "tap _confirmButtonImg", "wait 1", "show"]);
        // Equipping item 1 turned item 0 back to EQUIP, dropped its extra ball, and saved
        // BALL_TYPE for the second skin.
        Assert.Equal("EQUIP", Host.Shown(o, "_itemList0/_equipBtn/m_equipText"));
        Assert.Equal("UNEQUIP", Host.Shown(o, "_itemList1/_unequipBtn/m_unequipText"));
        Assert.Equal("X1", Host.Shown(o, "playerController/_ballNumber"));
        Assert.Equal(2, Pref(host, "BALL_TYPE"));
    }

    [Fact]
    public void WhatWasPaidForStaysAndHidesItsOffers()
    {
        var host = Host.WithPrefs("\"NOADS_ID\":1,\"Model_GiftCell_save_ID_gift_7\":1", Losing);
        string o = host.Run([.. Shop, "tap _tableBtnList3", "show", "tap _tableBtnList4", "show",
            "tap Panel_Shop/closeButton_active", "wait 1", .. Lose, "show"]);
        // With no-ads and gift 7 bought, the ad call carries true, the no-ads offer and button are
        // gone, and only the other two gift prices remain.
        Assert.Contains("ShowAds(, 18, true)", o);
        Assert.Null(Host.Shown(o, "FunctionItem_noAds/desc"));
        Assert.Equal(["$7.99", "$8.99"], Host.Shows(o, "butButton/costTXT"));
        Assert.Equal("REPLAY", Host.Shown(o, "_replayButtonImg/m_replayText"));
        Assert.Null(Host.Shown(o, "_noAdsButtonImg/m_noAdsText"));
    }
}
