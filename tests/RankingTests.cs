using System;
using System.Text;
using Xunit;

public class RankingTests : GameTest
{
    const string Rows = "ui_highscore/list_rank";

    [Fact]
    public void NewPlayerRegistersAndSeesTheRanking()
    {
        StartServer();
        Open("endlessmode/ui_endless");
        Click("ui_endless/Button_highscore");
        Assert.Equal(1012, PlayerInt("m_userId"));
        Assert.Equal("ui_endless > ui_highscore", Screens);
        Assert.Equal("13", Label("ui_highscore/Anchor_center/Node/Label_myrank"));
        // Scores are shown with thousands separators.
        Assert.Equal("2,580,000", Label(Rows + "/Cell0/Sprite_bg/Label_score"));
        Assert.Equal("endless_stage_frame1", Sprite(Rows + "/Cell0/Sprite_bg"));
        Assert.Equal("4", Label(Rows + "/Cell3/Sprite_bg/Label_rank"));
        // Cell10 is the ellipsis row: its loading label shows and its background is hidden.
        Assert.True(Shown(Rows + "/Cell10/Label_loading"));
        Assert.False(Shown(Rows + "/Cell10/Sprite_bg"));
        // Cell11 is the player's own row, with the default name and its own frame.
        Assert.Equal("新玩家", Label(Rows + "/Cell11/Sprite_bg/Label_name"));
        Assert.Equal("endless_stage_frame5", Sprite(Rows + "/Cell11/Sprite_bg"));

        Click("ui_highscore/Button_desc");
        Assert.Equal("ui_endless > ui_highscore > ui_rule", Screens);
    }

    [Fact]
    public void RenamesOnceTheServerAccepts()
    {
        StartServer();
        Register();
        Open("endlessmode/ui_endless");
        Click("ui_endless/Button_highscore");
        Touch(Rows, 11, "Sprite_bg/Button_changename");
        Find("ui_inputname/Anchor_center/Input").GetComponent<UIInput>().value = "一二三四五六七八九";
        // Nine characters are refused before anything is sent, with a too-long message.
        Click("ui_inputname/Button_comit");
        Assert.Equal("名称太长，请重新输入", Label("ui_messagebox/Anchor_center/Label_text"));
        Click("ui_messagebox/Anchor_center/Button0");

        Find("ui_inputname/Anchor_center/Input").GetComponent<UIInput>().value = "跑神";
        Click("ui_inputname/Button_comit");
        Assert.Equal("角色姓名更改成功.", Label("ui_messagebox/Anchor_center/Label_text"));
        Assert.Equal("ui_endless > ui_highscore > ui_messagebox", Screens);
        // Once accepted, the own row takes the new name at once.
        Assert.Equal("跑神", Label(Rows + "/Cell11/Sprite_bg/Label_name"));
        Assert.Equal(-1, PlayerInt("m_changenameState"));
        // The state -1 leaves the rename button refusing a second touch.
        Assert.False(Touch(Rows, 11, "Sprite_bg/Button_changename"));
    }

    [Theory]
    [InlineData(0, "角色姓名更改失败,角色不存在.")]
    [InlineData(1, "角色姓名更改失败,角色名称过长.")]
    [InlineData(2, "角色姓名更改失败,与原角色名称相同.")]
    public void RenameRefusals(int extra, string message)
    {
        var dialog = (UIInputname)Open("endlessmode/ui_inputname");
        // Each extra code from the server's refusal picks its own message.
        dialog.NetworkCallback(103, Encoding.UTF8.GetBytes("{\"res\":{\"succeed\":false,\"extra\":" + extra + "}}"));
        Assert.Equal(message, Label("ui_messagebox/Anchor_center/Label_text"));
        // A refusal leaves the player's name at its default.
        Assert.Equal("新玩家", Player["m_name"]);
    }

    [Fact]
    public void WeeklyRewardOncePerWeek()
    {
        StartServer();
        // At rank 13 the weekly reward is 50 diamonds, bringing the starting 50 to 100.
        OpenRanking(13);
        Click("ui_highscore/Button_getreward");
        Assert.Equal(100, PlayerInt("m_Diamond"));
        Click("ui_rewardlayer/Button_close");
        Click("ui_highscore/Button_getreward");
        // A second claim in the same week only shows a tip.
        Assert.Equal("本周已经领取，下周再来吧", Label("ui_tiplayer/Label_tip"));
        Assert.Equal(100, PlayerInt("m_Diamond"));

        // Claimed before the last weekly boundary: claimable again.
        Player["m_rankrewardTime"] = DateTime.Now.AddDays(-8).ToString(DateManager.TimeFormat);
        Click("ui_highscore/Button_getreward");
        // Another 50 diamonds: 100 becomes 150.
        Assert.Equal(150, PlayerInt("m_Diamond"));
    }

    [Theory]
    [InlineData(10, 2, 100)]   // the top bound's drop
    [InlineData(6000, 1, 500)] // past every bound: drop 5000
    public void WeeklyRewardByRank(int rank, int itemId, int number)
    {
        StartServer();
        OpenRanking(rank);
        Click("ui_highscore/Button_getreward");
        // Item 1 is paid in coins on top of the starting 1000, item 2 in diamonds on top of the
        // starting 50; rank 6000 expects 1500 coins.
        Assert.Equal(number + (itemId == 1 ? 1000 : 50), PlayerInt(itemId == 1 ? "m_Coin" : "m_Diamond"));
    }

    [Fact]
    public void OneEllipsisRowAtTheFirstGapAndSeparators()
    {
        // Player at 57, with a gap after 3 and another after 58.
        OpenRanking(57, 1, 2, 3, 57, 58, 90);
        var screen = Find("ui_highscore").GetComponent<UIHighscore>();
        // A -1 marker is inserted at the first gap only: none goes between 58 and 90.
        Assert.Equal(new[] { 1, 2, 3, -1, 57, 58, 90 }, screen.data_highscore.RankList.ConvertAll(r => r.rank));
        Assert.True(Shown(Rows + "/Cell3/Label_loading"));
        // setText adds a comma every three digits and leaves numbers below 1000 bare.
        Assert.Equal(new[] { "0", "5,007", "1,000", "1,234,567" }, new[] { screen.setText(0), screen.setText(5007), screen.setText(1000), screen.setText(1234567) });
    }

    [Fact]
    public void NoServerNoRanking()
    {
        // Port 1 is not listened on, so the connection fails and a message box reports it.
        LuaManager.Instance["config/gameconfig"].getTable("GameConfig")["serverport"] = 1;
        Open("endlessmode/ui_endless");
        Click("ui_endless/Button_highscore");
        Assert.Equal("网络连接失败！", Label("ui_messagebox/Anchor_center/Label_text"));
    }

    // The ranking screen on a reply with the player at myRank and these ranks listed.
    static void OpenRanking(int myRank, params int[] ranks)
    {
        // Each row's score is 100000 minus its rank, so better ranks carry higher scores.
        string rows = string.Join(",", Array.ConvertAll(ranks, r => "{\"rank\":" + r + ",\"name\":\"p" + r + "\",\"value\":" + (100000 - r) + "}"));
        byte[] reply = Encoding.UTF8.GetBytes("{\"res\":{\"succeed\":true},\"myrank\":" + myRank + ",\"rank\":[" + rows + "]}");
        // The reply goes through the Lua decoder for a RankList, as a server reply would.
        Open("endlessmode/ui_highscore", LuaManager.getLuaReceiveData("RankList", reply));
    }
}
