/*
 * Exercises the super-team purchase screen in bundle mode and in hero package mode, where Open
 * also takes a package id. Tests click buy, close and toggle buttons, then check labels, the
 * screen stack, player fields, diamonds and the saved guide index. Real-money payment fails unless
 * IAPPayment is given a Success answer first. A last class checks that saved Lua tables read back
 * the same after the Lua state is rebuilt.
 */
using Xunit;

public class SuperTeamTests : GameTest
{
    const string Anchor = "ui_superteam/Anchor_center";

    [Fact]
    public void RealMoneyBundleIsUnpaidByDefault()
    {
        Open("superteam/ui_superteam", 1);
        Assert.Equal("斗龙全家桶", Label(Anchor + "/Sprite/Label"));
        Assert.Equal("30元购买", Label(Anchor + "/Button_buy/Label"));
        Assert.True(Shown(Anchor + "/role_10005"));

        Click(Anchor + "/Button_buy");
        // A failed payment grants nothing: the flag stays 0 and diamonds stay at the starting 50.
        Assert.Equal("付费失败", Label("ui_tiplayer/Label_tip"));
        Assert.Equal("ui_superteam", Screens);
        Assert.Equal(0, PlayerInt("m_chaorenzhandui"));
        Assert.Equal(50, PlayerInt("m_Diamond"));

        // Button_all toggles between the two bundles; a second click restores the full one.
        Click(Anchor + "/Button_all");
        Assert.Equal("斗龙小队", Label(Anchor + "/Sprite/Label"));
        Assert.Equal("10元购买", Label(Anchor + "/Button_buy/Label"));
        Assert.False(Shown(Anchor + "/role_10005"));
        Click(Anchor + "/Button_all");
        Assert.Equal("斗龙全家桶", Label(Anchor + "/Sprite/Label"));
    }

    [Fact]
    public void PaidBundleIsGrantedAndTheGuideMovesOnWhenTheRoleIsShown()
    {
        // Must be set before the buy click, which takes the payment result from here.
        IAPPayment.getInstance().SetAnswerForTest(IAPPayment.PayRes.Success);
        Open("superteam/ui_superteam", 1);
        Click(Anchor + "/Button_buy");
        Assert.Equal(1, PlayerInt("m_chaorenzhandui"));
        // Starting from 50, the bundle adds 300 diamonds.
        Assert.Equal(350, PlayerInt("m_Diamond"));
        Assert.Equal("ui_rewardlayer > ui_rolereward", Screens);
        Click("ui_rolereward/Button_close");
        Assert.Contains("\"m_guideIndex\":6", SavedText("LocalGuideInfo"));

        // Owned: the full bundle's screen shows the squad alone.
        Open("superteam/ui_superteam", 1);
        Assert.Equal("斗龙小队", Label(Anchor + "/Sprite/Label"));
        Assert.False(Shown(Anchor + "/Button_all"));
    }

    [Fact]
    public void HeroPackageForDiamondsOrCoins()
    {
        // With 250 diamonds, the 200 price leaves 50, too few for a second purchase.
        Saved("LocalPlayerInfo", "{\"m_Diamond\":250}");
        Open("superteam/ui_superteam", 3, 10100);
        Assert.Equal("仅售200钻石", Label(Anchor + "/Button_buy/Label"));
        Assert.Equal("common_diamond", Sprite(Anchor + "/Button_buy/Sprite_price/icon2"));
        Click(Anchor + "/Button_buy");
        Assert.Equal(50, PlayerInt("m_Diamond"));
        Assert.Equal("1", Player["m_shouchonglibao"]);
        Assert.Equal("ui_rewardlayer > ui_rolereward", Screens);

        // Clears the screen stack so the next Open starts fresh.
        SceneController.replaceScene(0);
        Open("superteam/ui_superteam", 3, 10100);
        Click(Anchor + "/Button_buy");
        Assert.Equal("钻石不足,请充值", Label("ui_messagebox/Anchor_center/Label_text"));
        Click("ui_messagebox/Anchor_center/Button0");
        Assert.Equal("ui_pay", Screens);

        SceneController.replaceScene(0);
        // Package 10101 takes the coin path, whose notice leads to the buy screen.
        Open("superteam/ui_superteam", 3, 10101);
        Click(Anchor + "/Button_buy");
        Click("ui_noticecoin/Button0");
        Assert.Equal("ui_buy", Screens);
    }

    [Fact]
    public void CloseMovesTheGuideOnAtTheBundleStep()
    {
        Saved("LocalGuideInfo", "{\"m_guideIndex\":5}");
        Open("superteam/ui_superteam", 2);
        Click("ui_superteam/Button_close");
        // An empty stack shows that closing pushes no other screen.
        Assert.Equal("", Screens);
        Assert.Contains("\"m_guideIndex\":6", SavedText("LocalGuideInfo"));
    }
}

public class SavedDataTests : GameTest
{
    [Fact]
    public void ATableReadsBackTheSameInANewLuaState()
    {
        // Item ids are integer keys; "1" is a string; the coins an integer.
        LuaManager.callFunction("localdata/localitemlist", "LocalItemList.ItemChange", 70034, 2);
        Player["m_autoShowLibao"] = "1";
        LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");
        // Rebuilds the Lua state, so the checks below read values loaded back from the saved data.
        LuaManager.Init();
        Assert.Equal(2, Item(70034));
        Assert.Equal("1", Player["m_autoShowLibao"]);
        Assert.Equal(1000L, Player["m_Coin"]);
    }
}
