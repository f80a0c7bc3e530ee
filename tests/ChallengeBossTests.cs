/*
 * Checks the boss challenge screen: its count of free tries plus tickets, which of the two a
 * challenge spends, the daily reset kept across a new Lua state, and the paths to the purchase
 * tip.
 */
using Xunit;

public class ChallengeBossTests : GameTest
{
    [Fact]
    public void CountsFreeTriesAndTicketsSpendingFreeTriesFirst()
    {
        // One challenge ticket, item 70034.
        Saved("LocalItemList", "{\"m_items\":{\"70034\":1}}");
        Open("challengeboss/ui_challengeboss");
        // The count sums free tries and tickets: with the one ticket, 4 means 3 free tries.
        Assert.Equal("4", Label("ui_challengeboss/m_ChallengeCount"));
        // The boss sprite is one of three, matching the three stage ids checked below.
        Assert.Matches("^bossbattle_boss[234]$", Sprite("ui_challengeboss/m_Boss"));

        Click("ui_challengeboss/ButtonChallenge");
        Assert.Equal(SceneDefine.SCENE_BATTLE, SceneController.CurrentScene);
        Assert.InRange(GameAttribute.StageId, 150031, 150033);
        // The free tries drop from 3 to 2 while the ticket stays, so free tries are spent first.
        Assert.Equal(2, PlayerInt("m_ChallengeBossCount"));
        Assert.Equal(1, Item(70034));

        // Reopened the same day, in a new Lua state as in a new process: no second reset.
        LuaManager.Init();
        Open("challengeboss/ui_challengeboss");
        // 2 free tries plus the ticket; had the reset run again the count would be back at 4.
        Assert.Equal("3", Label("ui_challengeboss/m_ChallengeCount"));
    }

    [Fact]
    public void SpendsATicketWhenNoFreeTryIsLeftAndOffersThePurchaseWithNone()
    {
        // A reset already recorded for today, so no free tries are granted on opening.
        Saved("LocalPlayerInfo", "{\"m_ChallengeCountReset\":1,\"m_resetDay\":\"" + System.DateTime.Now.ToString("yyyy-MM-dd") + "\"}");
        Saved("LocalItemList", "{\"m_items\":{\"70034\":1}}");
        Open("challengeboss/ui_challengeboss");
        Click("ui_challengeboss/ButtonChallenge");
        // With no free try, the challenge spends the ticket.
        Assert.Equal(0, Item(70034));

        Open("challengeboss/ui_challengeboss");
        Assert.Equal("0", Label("ui_challengeboss/m_ChallengeCount"));
        Click("ui_challengeboss/ButtonChallenge");
        // With neither free tries nor tickets, the button opens the purchase tip instead of a
        // fight.
        Assert.Equal("ui_challengeboss > ui_buychallengebosstip", Screens);
    }

    [Fact]
    public void AboutExplainsTheBossInAOneButtonBox()
    {
        Open("challengeboss/ui_challengeboss");
        Click("ui_challengeboss/ButtonAbout");
        Assert.Contains("：", Label("ui_messagebox/Anchor_center/Label_text"));
        // The explanation box shows only its first button.
        Assert.False(Shown("ui_messagebox/Anchor_center/Button1"));
        Click("ui_messagebox/Anchor_center/Button0");
        Click("ui_challengeboss/ButtonBuy");
        Assert.Equal("ui_challengeboss > ui_buychallengebosstip", Screens);
    }
}
