/*
 * Shows the three star-count rewards (5, 10 and 15 stars) for one group of five stages and lets
 * the player claim them. Data[0] gives the 1-based group index. initData joins drop ids from the
 * Lua stardrop config with claim states from the LocalStarRewardData save table into RewardData,
 * which the TableView cells read. Claiming writes the state back through Lua, reloads both tables
 * and redraws the list; closing refreshes the matching cell on the UIStage screen before popping.
 * initData must run after data_starReward is loaded, because it reads m_StarRewards from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleFramework;
using LuaInterface;

public class UIStageStarReward : UIBase {

    public LuaTable data_starReward;
    public int Reward_index;

    public TableView script;
    public List<string> keys1;
    public List<string> keys2;

    protected int stageindex;
    protected List<StarRewardData> RewardData;

    void Start() {

        // Data[0] must hold the reward group index as an int; it is also the row key into
        // m_StarRewards and into the stardrop config.
        Reward_index = (int)(Data[0]);

        data_starReward = getStarRewardData();

        initData();
        initLayer();

        GameObject obj = GameObject.Find("list_reward");
        script = obj.GetComponent<TableView>();
        int count = RewardData.Count;
        script.setCellNumber(count);
        script.OnTouch = onTableViewClick;
        script.UpdateCell = UpdateCellDelegate;
        script.Reload();
    }

    public override void onButtonClick(GameObject button) {
        if(button.name == "Button_close") {

            GameObject anchor = GameObject.Find("ui_stage");
            UIStage uistage = anchor.transform.GetComponent<UIStage>();
            uistage.data_starReward = getStarRewardData();
            // Two reward groups share one stage list cell, counted from the end: integer division
            // maps groups 1 and 2 to listcount - 1, and groups 3 and 4 to listcount - 2.
            uistage.UpdateCellDelegate(uistage.listcount - ((Reward_index - 1) / 2 + 1));
            UIController.popUI();
        }
    }

    public void onTableViewClick(int cellIndex, string buttonName) {
        if(buttonName == "Button_reward") {
            // The reward is granted first, then the matching m_rewardN field is set to 1, the
            // state the cells show as claimed; cell indexes above 2 write nothing.
            UIRewardLayer.getReward(RewardData[cellIndex].DropId);
            switch(cellIndex) {
                case 0: {
                        LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.setValueByIndex",
                                                            Reward_index, "m_reward1", 1);
                         break;
                    }
                case 1: {
                        LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.setValueByIndex",
                                                            Reward_index, "m_reward2", 1);
                        break;
                    }
                case 2: {
                        LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.setValueByIndex",
                                                            Reward_index, "m_reward3", 1);
                        break;
                    }
                default: break;
            }
            // Reloading the save table and rebuilding RewardData before Reload lets the clicked
            // cell switch to the claimed state.
            data_starReward = getStarRewardData();
            
            initData();

            script.Reload();

        }
    }

    public void UpdateCellDelegate(int index) {
        Transform cell = script.getCellAtIndex(index);
        Transform bg = cell.FindChild("Sprite_bg");
        Transform label_desc = bg.FindChild("Sprite_title/Label_desc");
        Transform button_reward = bg.FindChild("Button_reward");
        Transform label_state = bg.FindChild("Label_state");


        label_desc.GetComponent<UILabel>().text = string.Format("{0}星奖励", RewardData[index].StarNeed.ToString());

        // GetState 0 shows the claim button, 1 the claimed text and 2 the in-progress text; any
        // other value leaves both objects as they were.
        switch(RewardData[index].GetState) {
            case 0: {
                    button_reward.gameObject.SetActive(true);
                    label_state.gameObject.SetActive(false);
                    break;
                }
            case 1: {
                    button_reward.gameObject.SetActive(false);
                    label_state.gameObject.SetActive(true);
                    label_state.GetComponent<UILabel>().text = "已领取";

                    break;
                }
            case 2: {
                    button_reward.gameObject.SetActive(false);
                    label_state.gameObject.SetActive(true);
                    label_state.GetComponent<UILabel>().text = "进行中";

                    break;
                }
        }

        UIGrid grid = bg.FindChild("Grid").GetComponent<UIGrid>();

        SetGridData(grid, index);

    }

    private void SetGridData(UIGrid grid, int cellindex) {
        // New slots are cloned from the Item object that sits beside the grid, not inside it.
        Transform original = grid.transform.parent.FindChild("Item");
        List<Transform> childlist = grid.GetChildList();


        DataDrops data = new DataDrops(RewardData[cellindex].DropId);

        int itemcount = data.getItemCount();

        // Only slots past the children already in the grid are created and filled; when the grid
        // already holds at least itemcount children, nothing changes.
        if(itemcount >= childlist.Count) {
            //添加缺少的 gridchild            

            for(int i = childlist.Count; i < itemcount; ++i) {
                GameObject newitem = (GameObject)Instantiate(original.gameObject);

                newitem.gameObject.SetActive(true);

                newitem.name = original.name;
                // The clone is parented to the grid first, so the copied localPosition and
                // localScale are taken in grid space.
                newitem.transform.parent = grid.transform;
                newitem.transform.localPosition = original.localPosition;
                grid.AddChild(newitem.transform, true);
                newitem.transform.localScale = original.localScale;

                Transform head = newitem.transform.FindChild("Sprite_icon");
                Transform label = newitem.transform.FindChild("Label_num");
                CardHead.setHead(head.gameObject, data.Items[i].Id, false);
                label.GetComponent<UILabel>().text =  "x" + data.Items[i].Number.ToString();
            }



        }
    }

    /// <summary>
    /// Reads the saved star-reward data when the LocalStarRewardData key exists, otherwise runs
    /// InitData to create it, and returns the module table.
    /// </summary>
    LuaTable getStarRewardData() {
        if(LocalDataManager.haveKey("LocalStarRewardData")) {
            LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.readData");//刷新数据
            LuaTable table = LuaManager.Instance["localdata/localstarrewarddata"].getTable("LocalStarRewardData");

            return table;
        } else {
            LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.InitData");
            LuaTable table = LuaManager.Instance["localdata/localstarrewarddata"].getTable("LocalStarRewardData");

            return table;
        }
    }

    void initData() {
        // This is the first stage of the group: Reward_index 3 gives (3 - 1) * 5 + 1 = 11, so the
        // title reads 11-15.
        stageindex = (Reward_index - 1) * 5 + 1;

        RewardData = new List<StarRewardData>();

            LuaTable stardrops = (LuaTable)LuaManager.callFunction("xlsdata/ld_stardrop", "LuaData_stardrop.getValueTable", Reward_index)[0];            

            keys1 = new List<string>(); keys1.Add("five"); keys1.Add("ten"); keys1.Add("fifteen");
            keys2 = new List<string>(); keys2.Add("m_reward1"); keys2.Add("m_reward2"); keys2.Add("m_reward3");

            LuaTable stardata = (LuaTable)(data_starReward["m_StarRewards"]);

        // keys1 and keys2 are paired by position, so entry i needs (i + 1) * 5 stars, takes its
        // drop id from stardrops[keys1[i]] and its state from
        // m_StarRewards[Reward_index][keys2[i]].
        for(int i = 0; i < keys1.Count; ++i) {
                StarRewardData data = new StarRewardData();
                
                data.StarNeed = (i + 1) * 5;

                data.DropId = Util.Int(stardrops[keys1[i]]);

                LuaTable reward = (LuaTable)(stardata[Reward_index]);

                data.GetState = Util.Int(reward[keys2[i]]);

                RewardData.Add(data);
            }
        }
    

    void initLayer() {
        Transform anchor = transform.FindChild("Anchor_center/Sprite_info/text_desc");


        anchor.GetComponent<UILabel>().text = string.Format("{0}-{1}关星星奖励", stageindex, stageindex + 4);


    }

}
