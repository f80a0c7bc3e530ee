/*
 * Lists supply items from the ld_supple data in a TableView and lets the player buy them with
 * coins or diamonds, enter an endless battle, or open the high-score ranking. Start loads the item
 * ids first, because the cell-update and click callbacks index into Ids by cell position. The
 * ranking goes through a network chain: connectNetwork, then connectCallback, then SendData, then
 * NetworkCallback. If the player has no server id yet, the chain registers one first, saves it and
 * resends, which now asks for the rank list. The rank list response is handed to the endless-mode
 * high-score UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LuaInterface;
using SimpleFramework.Manager;
using SimpleFramework;

public class UIEndless : UIBase {

	/// <summary>
	/// Item ids in the order returned by LuaData_supple.getIds; cell index i shows the item Ids[i].
	/// </summary>
	public List<Int32> Ids;
    public TableView script;

	void Start () 
	{
		// Ids must be filled before setCellNumber and Reload, since the cell count comes from
		// Ids.Count and UpdateCellDelegate reads Ids[index].
		Ids = initDataIds();

        GameObject goTableView = GameObject.Find("list_item");
        script = goTableView.GetComponent<TableView>();
        script.setCellNumber(Ids.Count);
        script.OnTouch = onTableViewClick;
        script.UpdateCell = UpdateCellDelegate;
        script.Reload();
	}

    /// <summary>
    /// Buys the item in the touched cell. Type 2 is priced in coins and Type 1 in diamonds, and
    /// "mom" holds the price. Any other Type buys nothing but still refreshes the cell.
    /// </summary>
    public void onTableViewClick(Int32 cellIndex, String buttonName)
    {
        LuaTable selectData = getDataById(Ids[cellIndex]);

        LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 player_Coin = SimpleFramework.Util.Int(tb["m_Coin"]);
        Int32 player_Diamond = SimpleFramework.Util.Int(tb["m_Diamond"]);
        if (SimpleFramework.Util.Int(selectData["Type"]) == 2)      //银币购买
        {
            // With too few coins the coin notice opens, and its callback gotoshop leads to the
            // shop. Otherwise the item amount "num" is added, the price is subtracted, and the
            // daily item-buy counter is set.
            if (player_Coin < SimpleFramework.Util.Int(selectData["mom"]))
            {
                UINoticeCoin noticeui = (UINoticeCoin)UIController.pushUI("homepage/ui_noticecoin");
                noticeui.setCallBack(gotoshop);
            }
            else
            {
                Int32 selectItemid = SimpleFramework.Util.Int(selectData["itemid"]);
                Int32 selectNum = SimpleFramework.Util.Int(selectData["num"]);
                LuaManager.callFunction("localdata/localitemlist", "LocalItemList.ItemChange", selectItemid, selectNum);
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeCoin", - SimpleFramework.Util.Int(selectData["mom"]));
                LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue", "m_itemBuyCount", 1);
                UITiplayer.Show("购买成功");
                PluginUmeng.Event("WJbujiNum", selectData["name"].ToString());
            }
        }
        else if (SimpleFramework.Util.Int(selectData["Type"]) == 1) //钻石购买
        {
            // The diamond path mirrors the coin path, except a shortfall opens a message box whose
            // callback can go to the pay UI.
            if (player_Diamond < SimpleFramework.Util.Int(selectData["mom"]))
            {
                UIMessagebox.Show("钻石不足,请充值", string.Empty, string.Empty);
                UIMessagebox.setCallBack(messageboxCallback1);
            }
            else
            {
                Int32 selectItemid = SimpleFramework.Util.Int(selectData["itemid"]);
                Int32 selectNum = SimpleFramework.Util.Int(selectData["num"]);
                LuaManager.callFunction("localdata/localitemlist", "LocalItemList.ItemChange", selectItemid, selectNum);
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeDiamond", -SimpleFramework.Util.Int(selectData["mom"]));
                LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue", "m_itemBuyCount", 1);
                UITiplayer.Show("购买成功");

                PluginUmeng.Event("WJbujiNum", selectData["name"].ToString());

                PluginUmeng.Buy(selectData["name"].ToString(), 1);
            }
        }

        // Redraws only this cell, so its owned-amount label shows the new item count.
        script.UpdateCellAtIndex(cellIndex);
    }

    /// <summary>
    /// Button 0 pops the current UI and runs the pay UI, then returns false; any other button
    /// returns true.
    /// </summary>
    public bool messageboxCallback1(int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            UIController.popUI();
            UIController.runUI("shop/ui_pay");

            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Ignores which button was pressed: it always pops the current UI, pushes the buy shop and
    /// returns false.
    /// </summary>
    public bool gotoshop(int buttonIndex)
    {
        UIController.popUI();
        UIController.pushUI("shop/ui_buy");

        return false;
    }

	public override void onButtonClick(GameObject button)  
	{
        if (button.name == "Button_fight")
        {
            LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
            Int32 playerpower = SimpleFramework.Util.Int(tb["m_Power"]);
            // A power of 0 or less blocks the battle. Otherwise one power point is spent, the
            // daily endless counter is set, and a random endless stage is stored in
            // GameAttribute.StageId before the battle scene loads.
            if (playerpower <= 0)
            {
                UIMessagebox.Show("体力不足，请去商城购买体力", string.Empty, string.Empty);
                UIMessagebox.setCallBack(messageboxCallback2);
            }
            else
            {
                LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue", "m_endlessCount", 1);
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangePower", -1, false);

                GameAttribute.StageId = DataStage.RandomEndlessId();
                SceneController.replaceScene(SceneDefine.SCENE_BATTLE);

                PluginUmeng.Event("WJopenNum");
                PluginUmeng.Event("GKClickLayerNum", "无尽战斗界面");
            }
        }
        else if (button.name == "Button_highscore")
        {
            // Only starts connecting; the request itself is sent from connectCallback once the
            // connection result arrives.
            connectNetwork();
            PluginUmeng.Event("GKClickLayerNum", "无尽最高积分排行榜界面");
        }
        else if (button.name == "Button_close")
        {
            UIController.popUI();
        }
	}

    private void connectNetwork()
    {
        NetworkManager.getInstance().ConnectNetwork(connectCallback);
    }

    /// <summary>
    /// Result 1 means connected and sends the request; -1 and -2 show a one-button timeout or
    /// failure box. Any other value is ignored.
    /// </summary>
    private void connectCallback(Int32 ret)
    {
        if (ret == 1)
        {
            print("网络连接成功！");
            SendData();
        }
        else if (ret == -1)
        {
            UIMessagebox.Show("网络连接超时！", String.Empty, String.Empty);
            UIMessagebox.setButtonNum(1);
            print("网络连接超时！");
        }
        else if (ret == -2)
        {
            UIMessagebox.Show("网络连接失败！", String.Empty, String.Empty);
            UIMessagebox.setButtonNum(1);
            print("网络连接失败！");
        }
    }

    /// <summary>
    /// Chooses the request from the stored id. An id of 0 or less sends Register with the player
    /// name, and a positive id sends RankList with the id and m_MaxScore. Both requests go through
    /// the same proto-id lookup and SendMessage.
    /// </summary>
    void SendData()
    { 
        LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 playerId = SimpleFramework.Util.Int(tb["m_userId"]);
        string protoName = String.Empty;
        byte[] buffer = null;
        if (playerId <= 0) {
            string playerName = tb["m_name"].ToString();
            protoName = "Register";
            buffer = LuaManager.getLuaSendData(protoName, playerName);
        }
        else {
            protoName = "RankList";
            Int32 playerMaxScore = SimpleFramework.Util.Int(tb["m_MaxScore"]);
            buffer = LuaManager.getLuaSendData(protoName, playerId, playerMaxScore);
        }

        Int32 protoId = LuaManager.getProtoId(protoName);
        NetworkManager.getInstance().SendMessage(protoId, buffer, NetworkCallback);
    }

    /// <summary>
    /// Decodes the reply by the name of its proto number and reads res.succeed before branching on
    /// that name.
    /// </summary>
    public void NetworkCallback(Int32 protoNum, Byte[] data)
    {
        String protoName = LuaManager.getProtoName(protoNum);
        LuaTable receiveData = LuaManager.getLuaReceiveData(protoName, data);
        LuaTable res = (LuaTable)receiveData["res"];
        Boolean succeed = SimpleFramework.Util.Bool(res["succeed"]);
        switch (protoName)
        {
            case "Register":
                if (succeed)
                {
                    // The new id is saved before SendData is called again. With m_userId now
                    // positive, that second call sends RankList instead of registering again.
                    Int32 playerId = SimpleFramework.Util.Int(receiveData["userid"]);
                    LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
                    tb["m_userId"] = playerId;
                    LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");
                    SendData();
                }
                else
                {
                    NetworkManager.getInstance().CloseNetwork();
                    UIMessagebox.Show("角色名创建失败.", String.Empty, String.Empty);
                }
                break;
            case "RankList":
                // The connection is closed on both outcomes of RankList. A failed Register closes
                // it too, so only a successful Register keeps it open, for the follow-up RankList.
                NetworkManager.getInstance().CloseNetwork();
                if (succeed)
                {
                    // The whole decoded reply is passed on. UIHighscore.getData reads its myrank
                    // and rank fields from Data[0].
                    UIController.pushUI("endlessmode/ui_highscore", receiveData);
                }
                else
                {
                    UIMessagebox.Show("排行榜获取失败.", String.Empty, String.Empty);
                }
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Unlike messageboxCallback1, this does not pop the current UI before running the buy shop.
    /// </summary>
    public bool messageboxCallback2(int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            UIController.runUI("shop/ui_buy");
            return false;
        }
        else
        {
            return true;
        }
    }

	/// <summary>
	/// Fills one cell from the item's data row and the player's owned amount of that item.
	/// </summary>
	public void UpdateCellDelegate(Int32 index) 
	{
        Transform cell = script.getCellAtIndex(index);
        Transform anchor_item = cell.FindChild("Sprite_bg");
        Transform sp_icon = anchor_item.FindChild("Sprite/cardhead");
        Transform sp_numbg = anchor_item.FindChild("Sprite/Sprite_num");
        Transform txt_numb = anchor_item.FindChild("Sprite/Sprite_num/Label_num");
        Transform txt_title = anchor_item.FindChild("text1");
        Transform txt_desc = anchor_item.FindChild("text2");
        Transform sp_funicon = null;
        Transform txt_funb = null;
        string appName = SimpleFramework.AppConst.AppName;
        // The price icon and price label sit at different child paths depending on AppName, so
        // they are looked up per app.
        if (appName == "happyrun")
        {
            sp_funicon = anchor_item.FindChild("Button/Sprite/Sprite_icon");
            txt_funb = anchor_item.FindChild("Button/Sprite/Label_count");
        }
        else if (appName == "doulong")
        {
            sp_funicon = anchor_item.FindChild("Button/Sprite_icon");
            txt_funb = anchor_item.FindChild("Button/Label_count");
        }

        LuaTable data = getDataById(Ids[index]);


        Int32 itemid = SimpleFramework.Util.Int(data["itemid"]);
        Int32 mynumb = SimpleFramework.Util.Int(LuaManager.callFunction("localdata/localitemlist", "LocalItemList.getItemNum", itemid)[0]);
        txt_numb.GetComponent<UILabel>().text = mynumb.ToString();
        // The title joins name and amount. For example, name "Shield" with num 3 gives "Shieldx3".
        txt_title.GetComponent<UILabel>().text = data["name"].ToString() + "x" + data["num"].ToString();
        txt_desc.GetComponent<UILabel>().text = data["explain"].ToString();
        txt_funb.GetComponent<UILabel>().text = data["mom"].ToString();
        // The price icon matches the currency: Type 1 shows the diamond sprite and Type 2 the coin
        // sprite.
        if (SimpleFramework.Util.Int(data["Type"]) == 1)
        {
            UISprite Sp_fun = sp_funicon.GetComponent<UISprite>();
            Sp_fun.spriteName = "common_diamond";
        }
        else if (SimpleFramework.Util.Int(data["Type"]) == 2)
        {
            UISprite Sp_fun = sp_funicon.GetComponent<UISprite>();
            Sp_fun.spriteName = "common_coin";
        }

        CardHead.setHead(sp_icon.gameObject, SimpleFramework.Util.Int(data["itemid"]), false);
	}

    /// <summary>
    /// Parses each value returned by getIds through its string form, so a Lua number such as 3.0
    /// would fail int.Parse.
    /// </summary>
    List<Int32> initDataIds()
    {
        List<Int32> ids = new List<Int32>();

        object[] id = LuaManager.callFunction("xlsdata/ld_supple", "LuaData_supple.getIds");
        foreach (var num in id)
        {
            ids.Add(int.Parse(num.ToString()));
        }

        return ids;
    }

    /// <summary>
    /// Returns the first value returned by the Lua getter, cast to a table.
    /// </summary>
    LuaTable getDataById(Int32 id)
    {
        object[] arr = LuaManager.callFunction("xlsdata/ld_supple", "LuaData_supple.getValueTable", id);

        LuaTable data = (LuaTable)arr[0];
        return data;
    }
}
