/*
 * Checks the boss fight's lost and win screens: where each button leads, how the kill time is
 * formatted and that the stage's chest pays once.
 */
using Xunit;

public class BossFightTests : GameTest
{
    [Fact]
    public void LostScreenGoesHomeOrToLevelUp()
    {
        Open("bossfight/bossfightlost");
        Click("bossfightlost/ButtonBeStrong");
        // Scene 1 holds the home screen, which the level-up screen is opened over.
        Assert.Equal(1, SceneController.CurrentScene);
        Assert.Equal("ui_home > ui_CharacterLevelUp", Screens);

        Open("bossfight/bossfightlost");
        Click("bossfightlost/BackHome");
        Assert.Equal("ui_home", Screens);
    }

    [Fact]
    public void WinScreenShowsTimeAndOpensTheStagesChestOnce()
    {
        GameAttribute.StageId = 150031;
        // 125 seconds is 2 minutes and 5 seconds, shown as "02:05".
        Open("bossfight/bossfightwin", 125);
        Assert.Equal("02:05", Label("bossfightwin/m_KillBossTime"));

        Click("bossfightwin/OpenBox");
        Assert.Equal("bossfightwin > ui_rewardlayer", Screens);
        // The chest sprite turns to its opened form after the first click.
        Assert.Equal("bossbattle_baoxiang2", Sprite("bossfightwin/m_box"));
        Click("ui_rewardlayer/Button_close");
        Click("bossfightwin/OpenBox");
        // A second click on the chest pays nothing more: coins stay at 2000 and one ticket 70034
        // is held.
        Assert.Equal(2000, PlayerInt("m_Coin"));
        Assert.Equal(1, Item(70034));

        Click("bossfightwin/ButtonClose");
        Assert.Equal("ui_home", Screens);
    }

    [Fact]
    public void WinTimeKeepsMinutesPastAnHour()
    {
        Open("bossfight/bossfightwin", 6014);
        // 6014 seconds is 100 minutes and 14 seconds; minutes are not folded into hours.
        Assert.Equal("100:14", Label("bossfightwin/m_KillBossTime"));
    }
}
