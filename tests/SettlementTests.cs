/*
 * Checks the endless settlement screen: the run's totals and bonuses, saving the best score and
 * task progress, the one-time package, and the rank-climb rewards paid once by band.
 */
using Xunit;

public class SettlementTests : GameTest
{
    [Fact]
    public void ContinueWithNoAccountGoesHomeAndSendsNothing()
    {
        StartServer();
        GameAttribute.StageId = 20001;
        Open("settlement/settlementendless");
        Click("settlementendless/ButtonContinue");
        Assert.Equal(1, SceneController.CurrentScene);
        Assert.Equal("ui_home", Screens);
        // With no registered account, continuing sends nothing to the server.
        Assert.Empty(server.Received);
    }

    [Fact]
    public void ShowsTheRunSavesProgressAndPaysTheRankClimb()
    {
        StartServer();
        Saved("LocalItemList", "{\"m_items\":{\"70031\":2}}");
        // A best score of 900000 and the flag that lets the one-time package open.
        Saved("LocalPlayerInfo", "{\"m_MaxScore\":900000,\"m_firstPassStage3\":1}");
        Register();
        GameAttribute.StageId = 20001;
        // Run 990000 plus other 10000 makes 1,000,000, above the saved best.
        GameAttribute.gameAttribute.RunScore = 990000;
        GameAttribute.gameAttribute.OtherScore = 10000;
        GameAttribute.gameAttribute.Coin = 2500;
        GameAttribute.gameAttribute.MonsterNum = 12;
        // The rank before this run is 120.
        GameAttribute.gameAttribute.Rank = 120;
        FightUIControll.getInstance().BossList.Add(new BossData { id = 30002, level = 5 });
        Open("settlement/settlementendless");

        // The label shows the old best, and the best-score mark shows because the run beat it.
        Assert.Equal("900000", Label("settlementendless/MaxScore"));
        Assert.True(Shown("settlementendless/BestScore"));
        Assert.Equal(1000000, PlayerInt("m_MaxScore"));
        // The default role's second skill adds 20% coins; two score cards add 10% each.
        Assert.Equal("+20%", Label("settlementendless/CoinAdditionnal/CoinAddNum"));
        Assert.Equal("+20%", Label("settlementendless/ScoreAdditional/ScoreAddNum"));
        // 1,000,000 with 20% added gives 1,200,000.
        Assert.Equal("1,200,000", Label("settlementendless/Integral"));
        // 2500 coins with 20% added gives 3,000.
        Assert.Equal("3,000", Label("settlementendless/Coin"));
        Assert.Equal("card2", Sprite("settlementendless/BossList/Cell0/Boss1Icon"));
        Assert.Equal("Lv.5", Label("settlementendless/BossList/Cell0/Boss1Level"));
        // The 12 monsters are added to both the daily task and the achievement data.
        Assert.Contains("\"m_monsterNum\":12", SavedText("LocalDailyTask"));
        Assert.Contains("\"m_value\":12", SavedText("LocalAchievementData"));
        // The one-time package opens over the results, once.
        Assert.Equal("settlementendless > ui_superteam", Screens);
        Assert.Equal("1", Player["m_autoShowLibao"]);
        // Closes the package so the results screen takes the click.
        UIController.popUI();

        Click("settlementendless/ButtonContinue");
        Assert.True(Shown("settlementendless/m_rankUpNode"));
        // The run moves the player from 120 to rank 4.
        Assert.Equal("4", Label("settlementendless/m_rankUpNode/CurrentRankLabel"));
        Assert.Equal("5500", Label("settlementendless/m_rankUpNode/RankCoinReward"));
        // Only the climb's 5500 coins reach the player on top of the starting 1000.
        Assert.Equal(1000 + 5500, PlayerInt("m_Coin"));
        // The climb also pays 112 diamonds on top of the starting 50.
        Assert.Equal(50 + 112, PlayerInt("m_Diamond"));
        Click("settlementendless/m_rankUpNode/CloseRankUp");
        Assert.Equal("ui_home", Screens);
    }

    // The rank-up rewards, band by band: the coins and diamonds of ld_rankingup for each place climbed.
    [Theory]
    [InlineData(8, 1000000, 400, 8)]        // within the top band, to rank 4
    [InlineData(3000, 20000, 32450, 289)]   // from rank 3000 to 11, three bands up
    [InlineData(6000, 1000000, 43100, 302)] // from past 5000 to rank 4: the places past 5000 earn nothing
    [InlineData(3, 1000000, 0, 0)]          // a worse rank: no panel, home
    public void RankClimbRewards(int oldRank, int score, int coins, int diamonds)
    {
        StartServer();
        Register();
        GameAttribute.StageId = 20001;
        GameAttribute.gameAttribute.RunScore = score;
        GameAttribute.gameAttribute.Rank = oldRank;
        Open("settlement/settlementendless");
        Click("settlementendless/ButtonContinue");
        Assert.Equal(1000 + coins, PlayerInt("m_Coin"));
        Assert.Equal(50 + diamonds, PlayerInt("m_Diamond"));
        // A paid climb keeps the results screen open with the panel; no climb goes straight home.
        Assert.Equal(coins == 0 ? "ui_home" : "settlementendless", Screens);
        // Continue again on the open panel: the climb is paid once, then home.
        if (coins > 0) Click("settlementendless/ButtonContinue");
        // The second continue pays nothing more.
        Assert.Equal(1000 + coins, PlayerInt("m_Coin"));
        Assert.Equal(50 + diamonds, PlayerInt("m_Diamond"));
        Assert.Equal("ui_home", Screens);
    }

    [Fact]
    public void NoBestScoreNoBonusesAndTheOtherButtons()
    {
        GameAttribute.StageId = 20001;
        // A best of 500, and role 10003 whose second skill level is 3.
        Saved("LocalPlayerInfo", "{\"m_MaxScore\":500,\"m_CurRoleId\":10003}");
        Saved("LocalRoleList", "{\"m_roles\":[{\"m_id\":10003,\"m_Skill2\":3}]}");
        Open("settlement/settlementendless");
        // The fresh run scores 0, so the best score is not beaten and stays 500.
        Assert.False(Shown("settlementendless/BestScore"));
        Assert.False(Shown("settlementendless/ScoreAdditional"));
        // No score cards and this role's skill give no shown bonus.
        Assert.False(Shown("settlementendless/CoinAdditionnal"));
        Assert.Equal(500, PlayerInt("m_MaxScore"));

        Click("settlementendless/ButtonShare");
        // Share leaves the stack as it was.
        Assert.Equal("settlementendless", Screens);
        Click("settlementendless/ButtonBeStrong");
        Assert.Equal("ui_home > ui_CharacterLevelUp", Screens);
    }
}
