/*
 * Drives the stage map screen through the GameTest helpers and checks labels, sprites, visibility,
 * touches and the screen stack. Saved stage progress is written as JSON before Open, so the map
 * builds its cells from it. Tests then check how star totals set each node's look, its lock and
 * the boss sprite, and how touches and drags are handled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    const string Map = "ui_stage/list_stage";

    // Stages 1-11 passed with these stars each; stage 12, next, needs 20 stars.
    void PassedEleven(int stars)
    {
        // Builds entries for ids 10001 to 10011; with 2 stars each the total is 22, as the star
        // count label later shows.
        string stages = string.Join(",", System.Linq.Enumerable.Range(1, 11).Select(i => "{\"m_stageId\":" + (10000 + i) + ",\"m_stageStar\":" + stars + "}"));
        // Must run before Open, which reads this save when it builds the map.
        Saved("LocalStageData", "{\"m_stages\":[" + stages + "]}");
    }

    [Fact]
    public void NewPlayersMapPlaysTheFirstStageOnly()
    {
        var map = (UIStage)Open("stage/ui_stage");
        Assert.Equal("获得星星数：0", Label("ui_stage/Anchor_rightbottom/Sprite/text_count"));
        Assert.Equal("1", Label(Map + "/Cell1/StageNode0/stagenum"));
        Assert.Equal("22", Label(Map + "/Cell0/StageNode10/stagenum"));
        Assert.Equal("state_starstate3", Sprite(Map + "/Cell1/StageNode0/Sprite_bg"));
        Assert.False(Shown(Map + "/Cell1/StageNode1/star1bg"));
        // With no saved progress this is the value the map reports.
        Assert.Equal(66, map.getRemainingStars());

        // Stage 2 is touched before stage 1 is passed, so a message box opens instead of the info
        // screen; it is closed before stage 1 is touched.
        Touch(Map, 1, "StageNode1/Button1");
        Assert.Equal("请先通关前面的关卡", Label("ui_messagebox/Anchor_center/Label_text"));
        Click("ui_messagebox/Anchor_center/Button0");
        Touch(Map, 1, "StageNode0/Button0");
        Assert.Equal("ui_stage > ui_stageinfo", Screens);
        Assert.Equal("第1关", Label("ui_stageinfo/Anchor_center/Sprite_bg2/text_stageinfo"));
    }

    [Fact]
    public void PassedStagesShowStarsAndBosses()
    {
        PassedEleven(2);
        Open("stage/ui_stage");
        Assert.Equal("获得星星数：22", Label("ui_stage/Anchor_rightbottom/Sprite/text_count"));
        Assert.Equal(11, UIStage.getPassStageNum());
        Assert.True(Shown(Map + "/Cell1/StageNode0/star2"));
        Assert.False(Shown(Map + "/Cell1/StageNode0/star3"));
        Assert.Equal("stateboss_1", Sprite(Map + "/Cell1/StageNode10/Sprite_bg"));
        Assert.False(Shown(Map + "/Cell1/StageNode10/stagenum"));
        // The stage marker is parented under the node that shows stage 12, the next stage to play.
        Assert.Equal(Find(Map + "/Cell0/StageNode0").transform, Find("stagesign").transform.parent);
        Touch(Map, 0, "StageNode0/Button0");
        Assert.Equal("ui_stage > ui_stageinfo", Screens);
    }

    [Fact]
    public void TooFewStarsLockTheNextStage()
    {
        // One star each gives 11 stars, below the 20 that stage 12 needs, so only that node shows
        // the lock with its star count.
        PassedEleven(1);
        Open("stage/ui_stage");
        Assert.Equal("state_starstate2", Sprite(Map + "/Cell0/StageNode0/Sprite_bg"));
        Assert.Equal("20", Label(Map + "/Cell0/StageNode0/Sprite_lock/Label_lockstar"));
        Assert.True(Shown(Map + "/Cell0/StageNode0/Sprite_lock"));
        Assert.False(Shown(Map + "/Cell0/StageNode1/Sprite_lock"));
        Assert.False(Shown(Map + "/Cell0/StageNode0/star1"));
        Touch(Map, 0, "StageNode0/Button0");
        Assert.Equal("请完成累计星数以解锁当前关卡", Label("ui_messagebox/Anchor_center/Label_text"));
    }

    [Fact]
    public void ChestsDragAndBack()
    {
        Open("stage/ui_stage");
        Touch(Map, 1, "Star_reward1/Reward_Button1");
        Assert.Equal(1, Find("ui_stagestar_reward").GetComponent<UIStageStarReward>().Reward_index);
        // Pops the reward screen so the next Find reaches the screen opened by the second chest.
        UIController.popUI();
        Touch(Map, 0, "Star_reward2/Reward_Button2");
        Assert.Equal(4, Find("ui_stagestar_reward").GetComponent<UIStageStarReward>().Reward_index);
        UIController.popUI();

        // A finger moving down 800000 pixels drags the background 400 down, held at -300.
        Host.Press(0, 500);
        Host.Frame();
        // The move is far past the range, so the background stops at the lower limit.
        Host.Move(0, -799500);
        Host.Frame();
        Assert.Equal(-300, Find("ui_stage/Sprite_bg").transform.localPosition.y);
        // While a stage button is pressed the background stays.
        UICamera.Notify(Find(Map + "/Cell0/StageNode0/Button0"), "OnPress", true);
        // The reverse move is recorded while the button is held but not yet applied.
        Host.Move(0, 1600500);
        Host.Frame();
        Assert.Equal(-300, Find("ui_stage/Sprite_bg").transform.localPosition.y);
        UICamera.Notify(Find(Map + "/Cell0/StageNode0/Button0"), "OnPress", false);
        // After release, one frame applies the upward move, which stops at the upper limit.
        Host.Frame();
        Assert.Equal(300, Find("ui_stage/Sprite_bg").transform.localPosition.y);

        Click("ui_stage/Button_back");
        Assert.Equal("ui_home", Screens);
    }
}
