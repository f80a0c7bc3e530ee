/*
 * Checks the stage info screen: mission labels by stage, entering the fight for stamina, and the
 * shop offer with none; then claiming a star reward from the map row and the row's chest after
 * closing.
 */
using Xunit;

public class StageInfoTests : GameTest
{
    const string Info = "ui_stageinfo/Anchor_center";

    [Fact]
    public void ShowsMissionsAndEntersTheFightForStamina()
    {
        // Stage 10002 has two missions, so the third mission panel is hidden.
        Open("stage/ui_stageinfo", 10002);
        Assert.Equal("穿过第2关的森林", Label(Info + "/Sprite/text_desc"));
        Assert.Equal("2.收集500金币", Label(Info + "/Sprite_task2/desc2"));
        Assert.Equal("200", Label(Info + "/Sprite_task2/count2"));
        Assert.False(Shown(Info + "/Sprite_task3"));

        Click("ui_stageinfo/Button_enterfight");
        // Entering loads scene 2, records the stage and leaves 4 stamina.
        Assert.Equal(2, SceneController.CurrentScene);
        Assert.Equal(10002, GameAttribute.StageId);
        Assert.Equal(4, PlayerInt("m_Power"));
    }

    [Fact]
    public void NoStaminaOffersTheShop()
    {
        Saved("LocalPlayerInfo", "{\"m_Power\":0}");
        Open("stage/ui_stageinfo", 10001);
        // Stage 10001 shows a third mission.
        Assert.True(Shown(Info + "/Sprite_task3"));
        Click("ui_stageinfo/Button_enterfight");
        Assert.Equal("体力不足，请去商城购买体力", Label("ui_messagebox/Anchor_center/Label_text"));
        Click("ui_messagebox/Anchor_center/Button0");
        Assert.Equal("ui_stageinfo > ui_buy", Screens);
        // The refused entry keeps scene 0.
        Assert.Equal(0, SceneController.CurrentScene);
    }
}

public class StarRewardTests : GameTest
{
    const string Rows = "ui_stagestar_reward/list_reward";

    [Fact]
    public void ClaimsAStarRewardAndRefreshesTheMapRowsChest()
    {
        // States 1, 0 and 2 per reward: claimed, claimable, in progress, as the rows below show.
        string group = "{\"m_CurStars\":15,\"m_MaxStars\":15,\"m_reward1\":1,\"m_reward2\":0,\"m_reward3\":2}";
        string other = "{\"m_CurStars\":0,\"m_MaxStars\":15,\"m_reward1\":2,\"m_reward2\":2,\"m_reward3\":2}";
        // The opened group is third in the saved list.
        Saved("LocalStarRewardData", "{\"m_StarRewards\":[" + other + "," + other + "," + group + "," + other + "]}");
        Open("stage/ui_stage");
        Touch("ui_stage/list_stage", 0, "Star_reward1/Reward_Button1");
        Assert.Equal("11-15关星星奖励", Label("ui_stagestar_reward/Anchor_center/Sprite_info/text_desc"));
        Assert.Equal("10星奖励", Label(Rows + "/Cell1/Sprite_bg/Sprite_title/Label_desc"));
        Assert.Equal("已领取", Label(Rows + "/Cell0/Sprite_bg/Label_state"));
        Assert.True(Shown(Rows + "/Cell1/Sprite_bg/Button_reward"));
        Assert.Equal("进行中", Label(Rows + "/Cell2/Sprite_bg/Label_state"));
        Assert.Equal("x300", Label(Rows + "/Cell0/Sprite_bg/Grid/Item/Label_num"));
        // The first reward row lists two items.
        Assert.Equal(2, Find(Rows + "/Cell0/Sprite_bg/Grid").transform.childCount);

        Touch(Rows, 1, "Sprite_bg/Button_reward");
        // The 10-star reward pays 200 coins on top of the starting 1000.
        Assert.Equal(1200, PlayerInt("m_Coin"));
        Assert.Equal("已领取", Label(Rows + "/Cell1/Sprite_bg/Label_state"));
        Click("ui_rewardlayer/Button_close");

        // Index 3, Lua's one-based count, is the opened group; its last reward is marked claimed
        // behind the open screen.
        LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.setValueByIndex", 3, "m_reward3", 1);
        Click("ui_stagestar_reward/Button_close");
        Assert.Equal("ui_stage", Screens);
        // Closing redraws the map row's chest from the changed data.
        Assert.Equal("renwu_baoxiang2", Sprite("ui_stage/list_stage/Cell0/Star_reward1"));
        Assert.Equal("", Sprite("ui_stage/list_stage/Cell0/Star_reward2"));
    }
}
