/*
 * Checks the endless mode screen: buying supplies for coins or diamonds, the shortage paths to the
 * shops, and starting a run for stamina.
 */
using Xunit;

public class EndlessTests : GameTest
{
    const string List = "ui_endless/list_item";

    [Fact]
    public void SupplyShopSellsForCoinsAndDiamonds()
    {
        // Two shields, item 70001, so the first row's count starts at 2.
        Saved("LocalItemList", "{\"m_items\":{\"70001\":2}}");
        Open("endlessmode/ui_endless");
        Assert.Equal("2", Label(List + "/Cell0/Sprite_bg/Sprite/Sprite_num/Label_num"));
        Assert.Equal("护盾x1", Label(List + "/Cell0/Sprite_bg/text1"));
        Assert.Equal("500", Label(List + "/Cell0/Sprite_bg/Button/Label_count"));
        Assert.Equal("common_diamond", Sprite(List + "/Cell2/Sprite_bg/Button/Sprite_icon"));

        Touch(List, 0, "Sprite_bg/Button");
        Assert.Equal("3", Label(List + "/Cell0/Sprite_bg/Sprite/Sprite_num/Label_num"));
        // The shield costs 500 of the starting 1000 coins.
        Assert.Equal(500, PlayerInt("m_Coin"));
        Assert.Equal("购买成功", Label("ui_tiplayer/Label_tip"));
        Touch(List, 2, "Sprite_bg/Button");
        // The third row is priced in diamonds: 20 of the starting 50 buy one item 70030.
        Assert.Equal(30, PlayerInt("m_Diamond"));
        Assert.Equal(1, Item(70030));
        // Both purchases count toward the daily task's buy count.
        Assert.Contains("\"m_itemBuyCount\":2", SavedText("LocalDailyTask"));
    }

    [Fact]
    public void ShortagesSendThePlayerToTheShops()
    {
        // 100 coins and 5 diamonds are below the prices of the rows touched here.
        Saved("LocalPlayerInfo", "{\"m_Coin\":100,\"m_Diamond\":5}");
        Open("endlessmode/ui_endless");
        Touch(List, 0, "Sprite_bg/Button");
        // A coin shortage opens the coin notice first; its first button leads on to the shop.
        Assert.Equal("ui_endless > ui_noticecoin", Screens);
        Click("ui_noticecoin/Button0");
        Assert.Equal("ui_endless > ui_buy", Screens);
        // Nothing was bought on the way.
        Assert.Equal(0, Item(70001));

        // Closes the shop, leaving the endless screen on top.
        UIController.popUI();
        Touch(List, 3, "Sprite_bg/Button");
        Assert.Equal("钻石不足,请充值", Label("ui_messagebox/Anchor_center/Label_text"));
        Click("ui_messagebox/Anchor_center/Button0");
        // The first button of the diamond message replaces the stack with the pay screen alone.
        Assert.Equal("ui_pay", Screens);
    }

    [Fact]
    public void FightSpendsStaminaOrAsksToBuySome()
    {
        Open("endlessmode/ui_endless");
        Click("ui_endless/Button_fight");
        Assert.Equal(SceneDefine.SCENE_BATTLE, SceneController.CurrentScene);
        Assert.Equal(DataStage.StageType.E_Endless, new DataStage(GameAttribute.StageId).SType);
        // One stamina is spent on entering, leaving 4.
        Assert.Equal(4, PlayerInt("m_Power"));

        // With no stamina the fight is refused with a message whose first button opens the shop.
        Player["m_Power"] = 0;
        Open("endlessmode/ui_endless");
        Click("ui_endless/Button_fight");
        Assert.Equal("体力不足，请去商城购买体力", Label("ui_messagebox/Anchor_center/Label_text"));
        Click("ui_messagebox/Anchor_center/Button0");
        Assert.Equal("ui_endless > ui_buy", Screens);
    }
}
