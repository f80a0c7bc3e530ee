/*
 * Lets the player enter a new name and sends it to the server. Names longer than 8 characters are
 * rejected before any network call. On success it stores the name locally, marks the name as
 * changed, closes itself and reloads the high-score list so the player's row shows the new name.
 * On failure it shows a message chosen by the server's extra code. The connection is closed after
 * any reply.
 */
using UnityEngine;
using System;
using LuaInterface;
using SimpleFramework.Manager;
using SimpleFramework;

public class UIInputname : UIBase {
    /// <summary>
    /// Holds the name last read from the input field; NetworkCallback stores it when the server
    /// accepts the change.
    /// </summary>
    protected String newName = String.Empty;
	
	public override void onButtonClick(GameObject button)  
	{
        if (button.name == "Button_comit")
        {
            Transform input = transform.FindChild("Anchor_center/Input");
            newName = input.GetComponent<UIInput>().value;
            // The check counts string characters, so 8 is the most allowed; empty input passes it.
            if (newName.Length > 8)                             //角色名长度设定8个字符
            {
                UIMessagebox.Show("名称太长，请重新输入", String.Empty, String.Empty);
                UIMessagebox.setButtonNum(1);
                return;
            }
            else
            {
                NetworkManager.getInstance().ConnectNetwork(connectCallback);
            }

        }
        else if (button.name == "Button_close")
        {
            UIController.popUI();
        }
	}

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
    /// Reads the input field again here, so the name sent is whatever the field holds when the
    /// connection is made, not only what was checked on click.
    /// </summary>
    void SendData()
    {
        LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 playerId = SimpleFramework.Util.Int(tb["m_userId"]);
        string protoName = String.Empty;
        byte[] buffer = null;
        Transform input = transform.FindChild("Anchor_center/Input");
        newName = input.GetComponent<UIInput>().value;

        protoName = "ChangeName";
        buffer = LuaManager.getLuaSendData(protoName, playerId, newName);
        
        Int32 protoId = LuaManager.getProtoId(protoName);
        NetworkManager.getInstance().SendMessage(protoId, buffer, NetworkCallback);
    }

    public void NetworkCallback(Int32 protoNum, Byte[] data)
    {
        String protoName = LuaManager.getProtoName(protoNum);
        LuaTable receiveData = LuaManager.getLuaReceiveData(protoName, data);
        LuaTable res = (LuaTable)receiveData["res"];
        Boolean succeed = SimpleFramework.Util.Bool(res["succeed"]);
        if (succeed)
        {
            LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
            tb["m_name"] = newName;
            // Setting -1 hides the change-name button, because UIHighscore shows it only while
            // this state is 0.
            tb["m_changenameState"] = -1;
            LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");

            UIController.popUI();
            UIMessagebox.Show("角色姓名更改成功.", String.Empty, String.Empty);
            UIMessagebox.setButtonNum(1);

            // Finds the high-score screen by object name and reloads its table, so its cell
            // renderer reads the new m_name.
            GameObject goTop_ui = GameObject.Find("ui_highscore");
            goTop_ui.GetComponent<UIHighscore>().script.Reload();
        }
        else
        {
            Int32 extra = SimpleFramework.Util.Int(res["extra"]);
            // Only extra codes 0, 1 and 2 have a message; any other code shows nothing.
            switch (extra)
            { 
                case 0:
                    UIMessagebox.Show("角色姓名更改失败,角色不存在.", String.Empty, String.Empty);
                    UIMessagebox.setButtonNum(1);
                    break;
                case 1:
                    UIMessagebox.Show("角色姓名更改失败,角色名称过长.", String.Empty, String.Empty);
                    UIMessagebox.setButtonNum(1);
                    break;
                case 2:
                    UIMessagebox.Show("角色姓名更改失败,与原角色名称相同.", String.Empty, String.Empty);
                    UIMessagebox.setButtonNum(1);
                    break;
            }
        }

        NetworkManager.getInstance().CloseNetwork();
    }
}
