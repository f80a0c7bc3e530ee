/*
 * Shows one stage's name, description and up to three mission rewards, and starts the battle for
 * that stage. Start reads the stage id from the first data argument and fills the panel. The fight
 * button spends one power point from the Lua player table, stores the id in GameAttribute and
 * switches to the battle scene. When power is 0 or less, it instead shows a message box that can
 * lead to the shop.
 */
using UnityEngine;
using SimpleFramework;
using LuaInterface;

public class UIStageInfo : UIBase
{
    public int stageId = 0;
    // Use this for initialization
    void Start()
    {
        stageId = (int)Data[0];
        initData();
    }

    public override void onButtonClick(GameObject button)
    {
        if (button.name == "Button_enterfight")
        {
			LuaTable localPlayerInfoTb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
			int playerPower = Util.Int(localPlayerInfoTb["m_Power"]);
			// Power at or below 0 blocks the fight, and messageboxCallback handles the player's
			// choice.
			if (playerPower <= 0)
			{
				UIMessagebox.Show("体力不足，请去商城购买体力");
				UIMessagebox.setCallBack(messageboxCallback);
			}
			else
			{
                // Power drops by one, with false passed as the second Lua argument.
                // GameAttribute.StageId is set before the scene is replaced, so it holds this
                // stage when the battle scene starts.
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangePower", -1, false);
				GameAttribute.StageId = stageId;
				SceneController.replaceScene(SceneDefine.SCENE_BATTLE);
				PluginUmeng.Event("GKGoNum", stageId.ToString());
				PluginUmeng.Event("GKClickLayerNum", "关卡战斗界面");
			}
        }
        else if (button.name == "Button_close")
        {
            UIController.popUI();
		}
    }

	/// <summary>
	/// Button 0 switches to the buy shop and returns false, and every other button returns true.
	/// </summary>
	public bool messageboxCallback(int buttonIndex)
	{
		if (buttonIndex == 0)
		{
			UIController.runUI("shop/ui_buy");
			return false;
		}
		return true;
	}

    /// <summary>
    /// Each mission slot is filled only when its id is positive; otherwise the whole slot is
    /// hidden. The coin label shows the Number of the first item in that mission's drop list, and
    /// mission 2 is titled "2." followed by its name.
    /// </summary>
    public void initData()
    {
        DataStage dataStage = new DataStage(stageId);

        Transform root = GameObject.Find("ui_stageinfo/Anchor_center").transform;
        Transform title = root.FindChild("Sprite_bg2/text_stageinfo");
        Transform content = root.FindChild("Sprite/text_desc");
        Transform task_content1 = root.FindChild("Sprite_task1");
        Transform task_content2 = root.FindChild("Sprite_task2");
        Transform task_content3 = root.FindChild("Sprite_task3");
        Transform task1 = root.FindChild("Sprite_task1/desc1");
        Transform task2 = root.FindChild("Sprite_task2/desc2");
        Transform task3 = root.FindChild("Sprite_task3/desc3");
        Transform coin1 = root.FindChild("Sprite_task1/count1");
        Transform coin2 = root.FindChild("Sprite_task2/count2");
        Transform coin3 = root.FindChild("Sprite_task3/count3");
        title.GetComponent<UILabel>().text = dataStage.Name;
        content.GetComponent<UILabel>().text = dataStage.Description;

        if (dataStage.MissionId1 > 0)
        {
            DataStageMission dataStageMission1 = new DataStageMission(dataStage.MissionId1);
            task1.GetComponent<UILabel>().text = string.Format("1.{0}", dataStageMission1.Name);
            DataDrops dataDrops1 = new DataDrops(dataStageMission1.RewardId);
            coin1.GetComponent<UILabel>().text = dataDrops1.getItemAtIndex(0).Number.ToString();
        }
        else
        {
            task_content1.gameObject.SetActive(false);
        }

        if (dataStage.MissionId2 > 0)
        {
            DataStageMission dataStageMission2 = new DataStageMission(dataStage.MissionId2);
            task2.GetComponent<UILabel>().text = string.Format("2.{0}", dataStageMission2.Name);
            DataDrops dataDrops2 = new DataDrops(dataStageMission2.RewardId);
            coin2.GetComponent<UILabel>().text = dataDrops2.getItemAtIndex(0).Number.ToString();
        }
        else
        {
            task_content2.gameObject.SetActive(false);
        }

        if (dataStage.MissionId3 > 0)
        {
            DataStageMission dataStageMission3 = new DataStageMission(dataStage.MissionId3);
            task3.GetComponent<UILabel>().text = string.Format("3.{0}", dataStageMission3.Name);
            DataDrops dataDrops3 = new DataDrops(dataStageMission3.RewardId);
            coin3.GetComponent<UILabel>().text = dataDrops3.getItemAtIndex(0).Number.ToString();
        }
        else
        {
            task_content3.gameObject.SetActive(false);
        }


    }
}
