/*
 * Checks the seven-day sign screen for day 3 of a week: the day labels, reward counts and marks,
 * and claiming today's reward with its saved day, date and guide step.
 */
using Xunit;

public class SignTests : GameTest
{
    [Fact]
    public void ShowsSevenDaysAndClaimsToday()
    {
        Saved("LocalGuideInfo", "{\"m_guideIndex\":2}");
        // Opened as day 3 on the given date.
        Open("sign/ui_sign", 3, "2026-12-14");
        const string Days = "ui_sign/Anchor_center/Sprite_bg2/Sprite_item";
        Assert.Equal("第 7 天", Label(Days + "7/Label_day"));
        Assert.Equal("x20", Label(Days + "3/Label_count"));
        Assert.Equal("card4", Sprite(Days + "7/cardhead"));
        // Day 2 is past and checked, day 3 is today's sprite without a mask, and day 4 has no
        // sprite yet.
        Assert.Equal("qiandao_bg1", Sprite(Days + "2"));
        Assert.Equal("qiandao_bg4", Sprite(Days + "3"));
        Assert.False(Shown(Days + "3/Sprite_mask"));
        Assert.Equal("", Sprite(Days + "4"));
        Assert.True(Shown(Days + "2/Sprite_gou"));
        Assert.False(Shown(Days + "3/Sprite_gou"));
        Assert.False(Shown(Days + "7/Sprite_gou"));

        Click("ui_sign/Button_sign");
        Assert.Equal("ui_rewardlayer", Screens);
        Assert.Equal(3, PlayerInt("m_signId"));
        Assert.Equal("2026-12-14", Player["m_signTime"]);
        // Today's x20 reward brings the starting 50 diamonds to 70.
        Assert.Equal(70, PlayerInt("m_Diamond"));
        Assert.Equal(2, UIHome.SignState);
        // Claiming also moves the saved guide step from 2 to 3.
        Assert.Contains("\"m_guideIndex\":3", SavedText("LocalGuideInfo"));
    }
}
