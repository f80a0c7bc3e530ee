/*
 * Checks the settings screen: sound and vibration toggles, the user id label, and the bill query
 * against a paying server, a server that closes unanswered and no server at all.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SettingTests : GameTest
{
    [Fact]
    public void TogglesSoundAndVibrationAndShowsTheUserId()
    {
        Open("setting/ui_setting");
        Assert.Equal("setting_frame2", Sprite("ui_setting/mSoundBg"));
        // An unregistered player has no id after the label.
        Assert.Equal("用户ID：", Label("ui_setting/Anchor_center/Sprite_bg1/Label_userid"));
        // With no bill, the more-games button alone is centred.
        Assert.False(Shown("ui_setting/Anchor_center/Sprite_bg1/Button_dingdan"));
        Click("ui_setting/Button_sound");
        Assert.Equal("setting_frame1", Sprite("ui_setting/mSoundBg"));
        // The sound frame and the sound flag change together.
        Assert.False(SoundManager.SoundEnable);
        Click("ui_setting/Button_shake");
        Assert.Equal("setting_frame1", Sprite("ui_setting/mShakeBg"));
        Click("ui_setting/Button_sound");
        Assert.True(SoundManager.SoundEnable);
        // The more-games button only has to take the click without error.
        Click("ui_setting/Anchor_center/Sprite_bg1/Button_more");
        Click("ui_setting/Button_close");
        // Closing leaves no screen open.
        Assert.Equal("", Screens);
    }

    [Fact]
    public void BillQueryCreditsAPaidBill()
    {
        StartServer();
        long now = DateManager.getInstance().getTotalSeconds();
        // A fresh bill and one saved eight days before, both for drop 5019.
        Saved("LocalBillInfo", "{\"m_bills\":[{\"m_billId\":\"B7\",\"m_dropId\":5019,\"m_time\":" + now + "},"
            + "{\"m_billId\":\"OLD\",\"m_dropId\":5019,\"m_time\":" + (now - 8 * 86400) + "}]}");
        Open("setting/ui_setting");
        Click("ui_setting/Anchor_center/Sprite_bg1/Button_dingdan");
        // While the server has not marked the bill paid, the query fails with a tip and no
        // diamonds are added.
        Assert.Equal("请求支付结果失败，请稍后重试", Label("ui_tiplayer/Label_tip"));
        Assert.Equal(50, PlayerInt("m_Diamond"));

        server.MarkBillPaid("B7");
        Click("ui_setting/Anchor_center/Sprite_bg1/Button_dingdan");
        // The paid bill's drop adds 10 diamonds to the starting 50.
        Assert.Equal(60, PlayerInt("m_Diamond"));
        // Both bills are gone from the saved list, the unpaid old one with the paid one.
        Assert.Equal("{\"m_bills\":[]}", SavedText("LocalBillInfo"));
        // With no bill left the bill button is hidden.
        Assert.False(Shown("ui_setting/Anchor_center/Sprite_bg1/Button_dingdan"));
        Assert.Equal("ui_setting > ui_rewardlayer", Screens);
    }

    // One bill, saved just now.
    void SavedFreshBill()
    {
        Saved("LocalBillInfo", "{\"m_bills\":[{\"m_billId\":\"B7\",\"m_dropId\":5019,\"m_time\":" + DateManager.getInstance().getTotalSeconds() + "}]}");
    }

    [Fact]
    public void BillQueryTimesOutWhenTheServerClosesUnanswered()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Accepts one connection, reads up to 64 bytes and closes without replying.
        Task.Run(() => { using (TcpClient c = listener.AcceptTcpClient()) c.GetStream().Read(new byte[64], 0, 64); });
        LuaManager.Instance["config/gameconfig"].getTable("GameConfig")["serverport"] = ((IPEndPoint)listener.LocalEndpoint).Port;
        SavedFreshBill();
        Open("setting/ui_setting");
        // The failure reaches the screen on the next frame, with the request pending and the loading layer up.
        UICamera.Notify(Find("ui_setting/Anchor_center/Sprite_bg1/Button_dingdan"), "OnClick", null);
        Assert.Contains(Host.Roots, r => r.name == "ui_loadinglayer");
        Host.Frame();
        // The closed connection is reported as a timeout, and the loading layer is taken down.
        Assert.Equal("请求支付结果超时，请稍后重试", Label("ui_tiplayer/Label_tip"));
        Assert.DoesNotContain(Host.Roots, r => r.name == "ui_loadinglayer");
        listener.Stop();
    }

    [Fact]
    public void BillQueryWithNoServer()
    {
        LuaManager.Instance["config/gameconfig"].getTable("GameConfig")["serverport"] = 1;
        SavedFreshBill();
        Open("setting/ui_setting");
        Click("ui_setting/Anchor_center/Sprite_bg1/Button_dingdan");
        Assert.Equal("网络连接失败，请稍后重试", Label("ui_tiplayer/Label_tip"));
        // With the connection refused at once, no loading layer is left behind.
        Assert.DoesNotContain("ui_loadinglayer", string.Join(",", System.Linq.Enumerable.Select(UnityEngine.Host.Roots, r => r.name)));
    }
}
