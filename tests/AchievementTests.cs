/*
 * Drives the achievement, chest and related screens through clicks on a fresh data folder and
 * checks labels, currencies, the claimable count and what is written back to saved JSON. Each test
 * seeds saved data or calls the Lua data module directly, then opens a screen and reads its
 * widgets by path.
 */
using Xunit;

public class AchievementTests : GameTest
{
    [Fact]
    public void ClaimsAlongAChainThenMarksItsEndDone()
    {
        // Achievement 1001 has state -1 and value 60, and 2001 has state 0 with no progress yet,
        // so only the first row can be claimed.
        Saved("LocalAchievementData", "{\"m_achieves\":[{\"m_id\":1001,\"m_value\":60,\"m_state\":-1},{\"m_id\":2001,\"m_value\":0,\"m_state\":0}]}");
        var screen = (UIAchievement)Open("achievement/ui_achievement");
        Assert.Equal("击败10个怪物", Label("ui_achievement/list_achievement/Cell0/Sprite/Label_desc"));
        // The value 60 already passes the first target of 10.
        Assert.Equal("60/10", Label("ui_achievement/list_achievement/Cell0/Sprite/Progress Bar/Label_pro"));
        Assert.Equal("进行中", Label("ui_achievement/list_achievement/Cell1/Sprite/Label_ing"));
        // The in-progress row's button refuses the touch, so Touch returns false.
        Assert.False(Touch("ui_achievement/list_achievement", 1, "Sprite/Button"));
        // One claimable row, the 1001 chain step.
        Assert.Equal(1, screen.getHongbiaoNum());

        Touch("ui_achievement/list_achievement", 0, "Sprite/Button");
        // Claiming stacks the reward layer on the screen and adds 100 coins to the starting 1000.
        Assert.Equal("ui_achievement > ui_rewardlayer", Screens);
        Assert.Equal(1100, PlayerInt("m_Coin"));
        // The same chain moves on to its next target, 50, which the kept value 60 already meets,
        // so the row stays claimable.
        Assert.Equal("60/50", Label("ui_achievement/list_achievement/Cell0/Sprite/Progress Bar/Label_pro"));
        Click("ui_rewardlayer/Button_close");

        Touch("ui_achievement/list_achievement", 0, "Sprite/Button");
        // The second claim pays 200 more, ending the chain: the row shows its done label and hides
        // its button.
        Assert.Equal(1300, PlayerInt("m_Coin"));
        Assert.Equal("已达成", Label("ui_achievement/list_achievement/Cell0/Sprite/Label_ing"));
        Assert.False(Shown("ui_achievement/list_achievement/Cell0/Sprite/Button"));
        Assert.Equal(0, screen.getHongbiaoNum());
        // The saved state is written as the string "1", not a number.
        Assert.Contains("\"m_state\":\"1\"", SavedText("LocalAchievementData"));
    }

    [Fact]
    public void AChainsEndReachedButNotClaimedCanBeClaimed()
    {
        // Id 2002 with state 0 and value 5 is the end of a chain that is reached but not yet
        // claimed.
        Saved("LocalAchievementData", "{\"m_achieves\":[{\"m_id\":2002,\"m_value\":5,\"m_state\":0}]}");
        var screen = (UIAchievement)Open("achievement/ui_achievement");
        Assert.Equal(1, screen.getHongbiaoNum());
        Assert.True(Touch("ui_achievement/list_achievement", 0, "Sprite/Button"));
        Assert.Equal(0, screen.getHongbiaoNum());
        Assert.Contains("\"m_state\":\"1\"", SavedText("LocalAchievementData"));
    }

    [Fact]
    public void ProgressFromARunAndTheTaskButton()
    {
        // Opened with false as its data, the centre animator stays off.
        Open("achievement/ui_achievement", false);
        Assert.False(Find("ui_achievement/Anchor_center").GetComponent<UnityEngine.Animator>().enabled);
        // A boss beaten reaches the end of the boss chain's first step: claimable.
        LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.addValue", 2, 1);
        Assert.Equal(1, Find("ui_achievement").GetComponent<UIAchievement>().getHongbiaoNum());

        Click("ui_achievement/Button_task");
        // The task button replaces the achievement screen rather than stacking on it.
        Assert.Equal("ui_task", Screens);
    }
}

public class BaoxiangTests : GameTest
{
    [Fact]
    public void GrantsOneOfTheHeroDropsAndCloses()
    {
        Open("task/ui_task");
        Open("task/ui_baoxiang");
        // The chest closes itself: the reward layer and the role reward open on top of the task
        // screen.
        Click("ui_baoxiang/Button");
        Assert.Equal("ui_task > ui_rewardlayer > ui_rolereward", Screens);
        var roles = (LuaInterface.LuaTable)LuaManager.Instance["localdata/localrolelist"].getTable("LocalRoleList")["m_roles"];
        // The starting role plus the one granted by the chest.
        Assert.Equal(2, roles.Count);
    }
}
