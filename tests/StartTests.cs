/*
 * The start: the root layout boots to the home screen, PLAY opens the game screen, and each panel
 * opens and closes again.
 */
public class StartTests
{
    [Fact]
    public void BootShowsTheHomeScreenPlaysTheMusicAndSendsThePushText()
    {
        string output = new Host().Run("wait 1", "show");
        Assert.Equal("PLAY", Host.Shown(output, "m_playText"));
        Assert.Equal("SHOP", Host.Shown(output, "m_shopText"));
        Assert.Equal("SIGN IN", Host.Shown(output, "m_signInText"));
        Assert.Equal("SOUND", Host.Shown(output, "m_soundText"));
        Assert.Equal("MORE GAME", Host.Shown(output, "m_moreGameText"));
        Assert.Equal("v 1.0", Host.Shown(output, "_version"));
        Assert.Contains("[audio] play music (loop)", output);
        Assert.Contains("[activity] GetPushText(", output);
    }

    [Fact]
    public void PlayShowsTheFirstRowOfBricksAndTheCounters()
    {
        string output = new Host().Run("wait 1", "tap _confirmButtonImg", "wait 2", "show");
        Assert.NotEmpty(Host.Shows(output, "Square(Clone)/image/leftText"));
        // Turn 1's bricks carry 1, or twice that where BlockRate doubles them.
        Assert.All(Host.Shows(output, "Square(Clone)/image/leftText"), number => Assert.Contains(number, new[] { "1", "2" }));
        Assert.Equal("0", Host.Shown(output, "currentScoreTxt"));
        Assert.Equal("0", Host.Shown(output, "bestScoreTxt"));
        Assert.Equal("0", Host.Shown(output, "goldNum"));
        Assert.Equal("X1", Host.Shown(output, "_ballNumber"));
    }

    /// <summary>Each title is seen by the show after opening and not by the one after closing.</summary>
    [Fact]
    public void EachPanelOpensAndClosesAgain()
    {
        string output = new Host().Run("wait 1",
            "tap _shopButtonImg", "wait 1", "show", "tap Panel_Shop/closeButton_active", "wait 1", "show",
            "tap _signButtonImg", "wait 1", "show", "tap Panel_Sign/closeButton_active", "wait 1", "show",
            "tap _confirmButtonImg", "wait 1",
            "tap top/pauseBtn", "wait 1", "show", "tap Panel_Pause/closeButton_active", "wait 1", "show");
        Assert.Single(Host.Shows(output, "Panel_Shop/m_titleText"));
        Assert.Single(Host.Shows(output, "Panel_Sign/m_titleText"));
        Assert.Single(Host.Shows(output, "Panel_Pause/m_titleText"));
    }
}
