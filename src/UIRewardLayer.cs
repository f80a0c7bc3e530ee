using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reward screen ("common/ui_rewardlayer"). getReward rolls a drop, credits every item to the saved
/// data and lists them; a role also opens the role reward screen.
/// </summary>
public class UIRewardLayer : UIBase
{
    public static void getReward(int dropId)
    {
        // The drop is rolled once, and the same list is both credited and shown.
        List<DataDrop> items = new DataDrops(dropId).Random();
        // Pushed first, so its cells exist while the items are filled in.
        UIRewardLayer layer = (UIRewardLayer)UIController.pushUI("common/ui_rewardlayer");
        int role = 0;
        for (int i = 0; i < items.Count; i++)
        {
            DataDrop item = items[i];
            XlsDataBase.ObjectType type = CardHead.getCardType(item.Id);
            if (type == XlsDataBase.ObjectType.E_Coin)
            {
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeCoin", item.Number);
            }
            else if (type == XlsDataBase.ObjectType.E_Diamond)
            {
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeDiamond", item.Number);
            }
            else if (type == XlsDataBase.ObjectType.E_Role)
            {
                LuaManager.callFunction("localdata/localrolelist", "LocalRoleList.AddRole", item.Id);
                // If several roles drop, only the last one gets the role screen.
                role = item.Id;
            }
            else
            {
                LuaManager.callFunction("localdata/localitemlist", "LocalItemList.ItemChange", item.Id, item.Number);
            }

            // Cells are named Item0, Item1, and so on. The layout needs one per dropped item, or
            // FindChild gives null.
            Transform cell = layer.transform.FindChild("Anchor_center/Grid/Item" + i);
            CardHead.setHead(cell.FindChild("cardhead").gameObject, item.Id, type == XlsDataBase.ObjectType.E_Role);
            cell.FindChild("Label_num").GetComponent<UILabel>().text = "x" + item.Number.ToString();
        }

        // The role screen opens over the reward layer.
        if (role != 0)
        {
            UIBase roleReward = UIController.pushUI("common/ui_rolereward");
            CardHead.setHead(roleReward.transform.FindChild("Anchor_center/cardhead").gameObject, role, true);
        }
    }

    public override void onButtonClick(GameObject button)
    {
        if (button.name == "Button_close")
        {
            UIController.popUI();
        }
    }
}
