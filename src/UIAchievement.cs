/*
 * Shows the achievement list as a TableView whose rows come from the Lua table
 * LocalAchievementData.m_achieves, and handles claiming rewards from it. Start loads that table
 * through getAchieveData, sizes the view to the row count and hooks UpdateCellDelegate and
 * onTableViewClick before Reload. Each row pairs its saved progress (m_id, m_value, m_state) with
 * the DataAchievement config for m_id. Claiming either moves m_id to the next achievement in the
 * chain or sets m_state to 1, then saves through Lua and redraws that one cell. getHongbiaoNum
 * reads the same data to count the rows that are ready to claim.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using SimpleFramework;
using LuaInterface;

public class UIAchievement : UIBase {

    /// <summary>
    /// Lua-side achievement save table; rows are edited in place here and then persisted by
    /// LocalAchievementData.Save.
    /// </summary>
    public LuaTable data_achieve;
    public TableView script;

    void Start() {
        isShow();

        data_achieve = getAchieveData();

        GameObject obj = GameObject.Find("list_achievement");
        script = obj.GetComponent<TableView>();
        script.setCellNumber(((LuaTable)data_achieve["m_achieves"]).Count);
        script.OnTouch = onTableViewClick;
        script.UpdateCell = UpdateCellDelegate;
        script.Reload();

    }

    /// <summary>
    /// When Data is given, Data[0] must be a bool, and it switches the Anchor_center animator on or
    /// off; with no Data the animator stays enabled.
    /// </summary>
    void isShow() {
        bool value = true;
        if (Data != null) {
            value = (bool)Data[0];
        }

        Transform anchor = transform.FindChild("Anchor_center");
        Animator animator = anchor.GetComponent<Animator>();

        animator.enabled = value;
    }

    public void onTableViewClick(int cellIndex, string buttonName) {
        print(string.Format("cell button touch = {0},{1}", cellIndex, buttonName));

        LuaTable table = (LuaTable)data_achieve["m_achieves"];

        // Lua arrays start at 1, so TableView cell 0 maps to row 1.
        LuaTable data = (LuaTable)table[cellIndex + 1];

        // The config is built from the old m_id, so RewardId below is the reward of the
        // achievement just claimed, even after m_id moves on.
        DataAchievement achxsl = new DataAchievement(Util.Int(data["m_id"]));

        int nextid = achxsl.NextId;
        // m_value is kept, so the next achievement in the chain starts with the progress already
        // earned; m_id is written back as a string.
        if (nextid != -1) {
            data["m_id"] = nextid.ToString();
        } else {
            data["m_state"] = "1";
        }

        LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.Save");

        script.UpdateCellAtIndex(cellIndex);

        // This random roll of the drop group only feeds the analytics attribute; the reward itself
        // is handed out separately by getReward.
        List<DataDrop> rewarditem = new DataDrops(achxsl.RewardId).Random();

        PluginUmeng.EventWithAttributes("JBchengjiuNum", "coin", rewarditem[0].Number.ToString());

        UIRewardLayer.getReward(achxsl.RewardId);
    }

    public override void onButtonClick(GameObject button) {
        if (button.name == "Button_task") {
            //显示任务界面
            UIController.runUI("task/ui_task", false);
        } else if (button.name == "Button_close") {
            UIController.popUI();
        }

    }

    public void UpdateCellDelegate(int index) {
        Transform cell = script.getCellAtIndex(index);

        Transform bg = cell.FindChild("Sprite");

        Transform headicon = bg.FindChild("Sprite/cardhead");

        Transform achieve_name = bg.FindChild("Label_desc");
        Transform achive_reward = bg.FindChild("Sprite/Label_reward");

        Transform label_per = bg.FindChild("Progress Bar/Label_pro");

        Transform progress_bar = bg.FindChild("Progress Bar");

        LuaTable table = (LuaTable)data_achieve["m_achieves"];

        LuaTable data = (LuaTable)table[index + 1];

        DataAchievement achievexsl = new DataAchievement(Util.Int(data["m_id"]));

        DataDrops drops = new DataDrops(achievexsl.RewardId);

        achieve_name.GetComponent<UILabel>().text = achievexsl.Name;

        CardHead.setHead(headicon.gameObject, drops.getItemAtIndex(0).Id, false);
        achive_reward.GetComponent<UILabel>().text = "x" + drops.getItemAtIndex(0).Number.ToString();

        label_per.GetComponent<UILabel>().text = data["m_value"].ToString() + "/" + achievexsl.Value.ToString();

        // Multiplying by 1.0f forces float division: m_value 30 against Value 50 gives 0.6, and
        // the label reads 30/50.
        progress_bar.GetComponent<UIProgressBar>().value = 1.0f * Util.Int(data["m_value"]) / achievexsl.Value;

        if(progress_bar.GetComponent<UIProgressBar>().value >= 1.0f) {

            // An m_state of at most 0 (not yet claimed) lets the reward be claimed even at the end
            // of a chain, as the red badge counts it.
            if(Util.Int(data["m_state"]) <= 0){
                bg.FindChild("Button").gameObject.SetActive(true);
                bg.FindChild("Label_ing").gameObject.SetActive(false);
            }else if(achievexsl.NextId != -1) {
                bg.FindChild("Button").gameObject.SetActive(true);
                bg.FindChild("Label_ing").gameObject.SetActive(false);
            } else {
                bg.FindChild("Button").gameObject.SetActive(false);
                bg.FindChild("Label_ing").gameObject.SetActive(true);

                bg.FindChild("Label_ing").GetComponent<UILabel>().text = "已达成";
            }
        } else {
            bg.FindChild("Button").gameObject.SetActive(false);
            bg.FindChild("Label_ing").gameObject.SetActive(true);

            bg.FindChild("Label_ing").GetComponent<UILabel>().text = "进行中";
        }

    }

    /// <summary>
    /// Reloads the saved data when the LocalAchievementData key exists, otherwise runs InitData to
    /// create defaults; either way it returns the module's LocalAchievementData table.
    /// </summary>
    public LuaTable getAchieveData() {
        if (LocalDataManager.haveKey("LocalAchievementData")) {
            LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.readData");//刷新数据
            LuaTable table = LuaManager.Instance["localdata/localachievementdata"].getTable("LocalAchievementData");

            return table;
        } else {
            LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.InitData");
            LuaTable table = LuaManager.Instance["localdata/localachievementdata"].getTable("LocalAchievementData");

            return table;
        }
    }

    /// <summary>
    /// Counts rows at full progress with m_state at most 0, the same test as the first button
    /// branch in UpdateCellDelegate; as a side effect it also refreshes data_achieve.
    /// </summary>
    public int getHongbiaoNum() {
        int num = 0;
        data_achieve = getAchieveData();
        LuaTable achID = (LuaTable)data_achieve["m_achieves"];
        for (int i = 0;i < achID.Count;i++) {
            LuaTable data = (LuaTable)achID[i + 1];
            DataAchievement achxsl = new DataAchievement(Util.Int(data["m_id"]));
            float progress = 1.0f * Util.Int(data["m_value"]) / achxsl.Value;
            int achState = Util.Int(data["m_state"]);
            if (progress >= 1.0f && achState <= 0) {
                num ++;
            }
        }
        return num;
    }
}
