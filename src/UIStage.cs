/*
 * Shows the stage map as a scrolling table of rows, eleven stages per row, and each row carries
 * two star-reward chests. Start loads saved stage progress and star rewards from Lua, builds the
 * row list with getCellData and sorts it so the latest row comes first. It then gives TableView a
 * row count plus callbacks: TableView calls UpdateCellDelegate for each row and onTableViewClick
 * on taps. Progress is the count of entries in m_stages: stages before that count are passed, the
 * next one is current and the rest are unreached. Update drags the background only while this UI
 * is on top and no table button drag is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleFramework;
using LuaInterface;


/// <summary>
/// Per-stage view state. state is 1 for passed, 0 for the current stage and -1 for unreached, and
/// lockStar is filled only for the current stage.
/// </summary>
public class StageInfo
{
    public int Id = -1;
    public int Star;
    public int state;
    public int lockStar ;
    public int IsBoss ;
    public string name;
}

public class CellInfo
{
    /// <summary>
    /// The stages of one row in display order, boxed as StageInfo.
    /// </summary>
    public ArrayList info = new ArrayList();
}

public class UIStage : UIBase
{
	//每一行的关卡数目
    public int UIItemcount = 11;
    /// <summary>
    /// Lua table of saved stage progress. Its m_stages list holds one entry per passed stage and is
    /// read 1-based.
    /// </summary>
    public LuaTable data_stage = null;
    public LuaTable data_starReward = null;
    public TableView script = null;
    /// <summary>
    /// After Start this holds the number of rows, not the number of stages.
    /// </summary>
    public int listcount = 0;
    public Transform stagesign;
    protected List<CellInfo> m_cellInfo = null;
    /// <summary>
    /// Cleared while a table button is being dragged, so Update does not also move the background.
    /// </summary>
    protected bool m_isDrag = true;
    /// <summary>
    /// False while another UI is on top, as reported through Msg_UIChange.
    /// </summary>
    protected bool m_isSelf = true;
    protected bool dragged = false;
    /// <summary>
    /// dragged and lastTouch carry pointer state between Update frames.
    /// </summary>
    protected float lastTouch;
    protected int blackdoor1 = 0;
    protected int blackdoor2 = 0;

    // Use this for initialization
    void Start()
    {
        // data_stage must be loaded before getCellData runs, because getCellData reads its
        // m_stages.
        data_stage = getStageData();
        data_starReward = getStarRewardData();
        m_cellInfo = getCellData();
        
        stagesign =  GameObject.Find("stagesign").transform;
        GameObject list_stage = GameObject.Find("list_stage");
        script = list_stage.GetComponent<TableView>();
        listcount = DataStage.getCountByType(DataStage.StageType.E_Stage);
        // Ceiling division: 25 stages give 25 / 11 + 1 = 3 rows, while 22 stages give exactly 2.
        if (listcount % UIItemcount != 0)
        {
            listcount = (listcount / UIItemcount) + 1;
        }
        else
        {
            listcount = listcount / UIItemcount;
        }


        script.setCellNumber(listcount);
        // Rows are sorted newest first, so the earliest stages sit at the far end of the table
        // that this index points to.
        script.ScrollAtIndex(listcount);
        script.OnTouch = onTableViewClick;
        script.OnDragStart = onButtonDragStart;
        script.OnDragEnd = onButtonDragEnd;
        script.UpdateCell = UpdateCellDelegate;
        script.Reload();
        script.registerButtonDrag();
        Transform txt = GameObject.Find("ui_stage").transform.FindChild("Anchor_rightbottom/Sprite/text_count");
        txt.GetComponent<UILabel>().text = "获得星星数："+getStars().ToString();
        // The observer is registered here and removed in OnDestroy. Its callback toggles m_isSelf.
        UNotificationCenter.sharedNotificationCenter().addObserver("Msg_UIChange", MsgCallback);
    }
    //处理滑屏冲突
    public void MsgCallback(string msg, params object[] param)
    {
        switch (msg)
        {
            case "Msg_UIChange":
                string oldui = param[0].ToString();
                string newui = param[1].ToString();
                // Only the second parameter, the UI being switched to, matters. Input is handled
                // only when that UI is ui_stage.
                if (newui!="ui_stage")
                {
                    m_isSelf = false;
                }else{
                    m_isSelf = true;
                }
                break;
            default:
                break;
        }
    }
    void Update()
    {
        if (!m_isSelf)
        {
            return;
        }
        // A press starts a drag only when it is more than 40 pixels above the screen bottom.
        if (Input.GetMouseButtonDown(0))
        {
            lastTouch = Input.mousePosition.y;
            if (lastTouch>40)
            {
                dragged = true;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            dragged = false;
        }
        if (dragged&&m_isDrag)
        {
            float current = Input.mousePosition.y;
            // Pointer movement in pixels is scaled down by 2000. Moving the pointer up 100 pixels
            // gives dir -0.05, and SetPosition then raises the background by 0.05 world units.
            float dir = (lastTouch - current) / 2000;
            lastTouch = current;
            SetPosition(dir);
        }
    }
    private void SetPosition(float y)
    {
        // Moves the Sprite_bg child, not this object, in world space, then clamps its local y.
        Transform transform = this.transform.FindChild("Sprite_bg");
        transform.position -= new Vector3(0, y, 0);
        //防止移动出视口
        float height = transform.GetComponent<UISprite>().height/2;
        
        float viewheight = this.transform.GetComponent<UIRoot>().manualHeight/2;

        // Local y is kept between -300 and 300, so a position of 320 snaps back to 300.
        float listheigth = 300;
        if (transform.localPosition.y > listheigth)
        {
            transform.localPosition = new Vector3(0, listheigth, 0);
        }
        else if (transform.localPosition.y < -listheigth)
        {
            transform.localPosition = new Vector3(0, -listheigth, 0);
        }
    }
    /// <summary>
    /// TableView reports button drags here. Clearing m_isDrag keeps the background still until
    /// onButtonDragEnd sets it again.
    /// </summary>
    public void onButtonDragStart(int cellIndex, string buttonName)
    {
        m_isDrag = false;
    }
    public void onButtonDragEnd(int cellIndex, string buttonName)
    {
        m_isDrag = true;
    }


    public void onTableViewClick(int cellIndex, string buttonName)
    {

        print(string.Format("cell button touch = {0},{1}", cellIndex, buttonName));
        int index = 0;
        int rewardindex = 0;
        // ButtonN maps to node N in the row. Any other unmatched name falls through with index 0.
        switch (buttonName)
        {
            case "Button0":
                index = 0;
                break;
            case "Button1":
                index = 1;
                break;
            case "Button2":
                index = 2;
                break;
            case "Button3":
                index = 3;
                break;
            case "Button4":
                index = 4;
                break;
            case "Button5":
                index = 5;
                break;
            case "Button6":
                index = 6;
                break;
            case "Button7":
                index = 7;
                break;
            case "Button8":
                index = 8;
                break;
            case "Button9":
                index = 9;
                break;
            case "Button10":
                index = 10;
                break;
            case "Reward_Button1":
                // Table index counts from the top of the reversed list, so Count - cellIndex - 1
                // is the row number counted from the first stages. With 3 rows, cellIndex 0 is row
                // 2, and its chests are rewards 5 and 6.
                rewardindex = (m_cellInfo.Count - cellIndex - 1) * 2 + 1;
                UIController.pushUI("stage/ui_stagestar_reward", rewardindex);
                return;
            case "Reward_Button2":
                rewardindex = (m_cellInfo.Count - cellIndex - 1) * 2 + 2;
                UIController.pushUI("stage/ui_stagestar_reward", rewardindex);
                return;
            default:
                break;
        }
        StageInfo stageinfo = (StageInfo)(m_cellInfo[cellIndex].info[index]);
        // The star lock is checked first. A current stage still short of stars shows the star
        // message. An unreached stage, whose lockStar stays 0, fails this check and gets the
        // pass-earlier message instead.
        if (stageinfo.lockStar > getStars())
        {
            UIMessagebox.Show("请完成累计星数以解锁当前关卡");
            UIMessagebox.setButtonNum(1);
            return;
        }
        else if(stageinfo.state <= -1)
        {
            UIMessagebox.Show("请先通关前面的关卡");
            UIMessagebox.setButtonNum(1);
            return;
        }

        // Passed stages and the current stage push the stage info panel, with the stage Id as its
        // data.
        UIController.pushUI("stage/ui_stageinfo", stageinfo.Id);
    }

    public override void onButtonClick(GameObject button)
    {
        if (button.name == "Button_back")
        {
            if (blackdoor1 >= 5 && blackdoor2 >= 5)
            {
                if (blackdoor2 >= 5)
                {
                    LuaManager.callFunction("localdata/localstagedata", "BlackDoor_Stage");
                    Start();
                }
                blackdoor1 = 0;
                blackdoor2 = 0;
                return;
            }
            UIController.runUI("homepage/ui_home");
        }
        else if (button.name == "Button_blackdoor1")
        {
            return;
        }
        else if (button.name == "Button_blackdoor2"  && blackdoor1 >= 5)
        {
            blackdoor2 += 1;
        }
    }

    /// <summary>
    /// Fills one table row: masks, chest labels and sprites, then each stage node. index is
    /// TableView's row index, which follows m_cellInfo order, newest row first.
    /// </summary>
    public void UpdateCellDelegate(int index)
    {
        Transform cell = script.getCellAtIndex(index);

        UISprite sprite_bg1 = cell.FindChild("bg1").GetComponent<UISprite>();
        UISprite sprite_bg2 = cell.FindChild("bg2").GetComponent<UISprite>();
        Transform name1 = cell.FindChild("bg1/Label_name");
        Transform name2 = cell.FindChild("bg2/Label_name");
        Transform mask1 = cell.FindChild("mask1");
        Transform mask2 = cell.FindChild("mask2");
        Transform reward1 = cell.FindChild("Star_reward1");
        Transform reward2 = cell.FindChild("Star_reward2");
        Transform numLabel1 = reward1.FindChild("Label_Star");
        Transform numLabel2 = reward2.FindChild("Label_Star");

        LuaTable rewardT1;
        LuaTable rewardT2;
        //根据已完成的关卡数设置已完成行的遮罩
        LuaTable stages = (LuaTable)data_stage["m_stages"];
        // There is one m_stages entry per passed stage. Here the value is raised to at least 20,
        // so the masks of rows reaching up to stage 20 are lifted even with less progress.
        int passedStageNum = stages.Count;
        //临时方案，让策划至少有20关进度反馈
        if (passedStageNum <= 20)
        {
            passedStageNum = 20;
        }
        // cellIndex is the row number counted from the first stages. mask1 lifts when
        // passedStageNum reaches 11 × row and mask2 at 11 × row + 5; for row 2 those thresholds
        // are 22 and 27.
        int cellIndex = m_cellInfo.Count - index - 1;
        //设置一行5个关卡的遮罩
        if (passedStageNum >= UIItemcount * cellIndex)
        {
            mask1.gameObject.SetActive(false);
        }
        if (passedStageNum >= UIItemcount * cellIndex + 5)
        {
            mask2.gameObject.SetActive(false);
        }

        // Background sprites cycle through state_star1 to state_star4 across rows. Row 0 uses 1
        // and 2, row 1 uses 3 and 4, and row 2 wraps back to 1 and 2.
        int num1 = ((m_cellInfo.Count - index - 1) * 2 + 1) % 4;
        int num2 = ((m_cellInfo.Count - index - 1) * 2 + 2) % 4;
        if (num1 == 0)
        {
            num1 = 4;
        }
        if (num2 == 0)
        {
            num2 = 4;
        }
        sprite_bg1.spriteName = "state_star" + num1;
        sprite_bg2.spriteName = "state_star" + num2;
        LuaTable rewards = (LuaTable)data_starReward["m_StarRewards"];

        // Picks this row's two chest entries from the 1-based reward list, reversed like the rows.
        // With 6 rewards, index 0 gives entries 5 and 6, and index 2 gives entries 1 and 2.
        int index1 = ((rewards.Count + 1) / 2 - index - 1) * 2 + 1;
        int index2 = index1 + 1;
        rewardT1 = (LuaTable)rewards[index1];
        rewardT2 = (LuaTable)rewards[index2];
        int curstar1 = Util.Int(rewardT1["m_CurStars"]);
        int curstar2 = Util.Int(rewardT2["m_CurStars"]);
        int maxstar1 = Util.Int(rewardT1["m_MaxStars"]);
        int maxstar2 = Util.Int(rewardT2["m_MaxStars"]);
        int rs1 = Util.Int(rewardT1["m_reward1"]);
        int rs2 = Util.Int(rewardT1["m_reward2"]);
        int rs3 = Util.Int(rewardT1["m_reward3"]);
        int rs4 = Util.Int(rewardT2["m_reward1"]);
        int rs5 = Util.Int(rewardT2["m_reward2"]);
        int rs6 = Util.Int(rewardT2["m_reward3"]);

        numLabel1.GetComponent<UILabel>().text = curstar1.ToString() + "/" + maxstar1.ToString();
        numLabel2.GetComponent<UILabel>().text = curstar2.ToString() + "/" + maxstar2.ToString();

        // A chest switches to the opened sprite only when all three of its m_reward flags are 1.
        if (rs1 == 1 && rs2 == 1 && rs3 == 1)
        {
            UISprite chest1 = reward1.GetComponent<UISprite>();
            chest1.spriteName = "renwu_baoxiang2";
        }
        if (rs4 == 1 && rs5 == 1 && rs6 == 1)
        {
            UISprite chest2 = reward2.GetComponent<UISprite>();
            chest2.spriteName = "renwu_baoxiang2";
        }
        List<Transform> TransList = new List<Transform>();
        // A short last row fills fewer than 11 stage nodes, and the leftover nodes are hidden
        // after the loop.
        int ntypecount = m_cellInfo[index].info.Count;
        for (int i = 0; i < ntypecount; i++)
        {
            TransList.Add(cell.FindChild("StageNode" + i));
            StageInfo info = (StageInfo)(m_cellInfo[index].info[i]);
            Transform spritebg = TransList[i].FindChild("Sprite_bg");
            UISprite sprite = spritebg.GetComponent<UISprite>();
            Transform star1bg = TransList[i].FindChild("star1bg");
            Transform star2bg = TransList[i].FindChild("star2bg");
            Transform star3bg = TransList[i].FindChild("star3bg");
            Transform star1 = TransList[i].FindChild("star1");
            Transform star2 = TransList[i].FindChild("star2");
            Transform star3 = TransList[i].FindChild("star3");
            Transform number = TransList[i].FindChild("stagenum");
            Transform lockSprite = TransList[i].FindChild("Sprite_lock");
            Transform lockStar = lockSprite.FindChild("Label_lockstar");
            // Unreached stages lose their star backgrounds and keep the default node sprite.
            if (info.state < 0)
            {
                star1bg.gameObject.SetActive(false);
                star2bg.gameObject.SetActive(false);
                star3bg.gameObject.SetActive(false);
            }
            else
            {
                string appName = AppConst.AppName;
                if (appName == "doulong")
                {
                    number.GetComponent<UILabel>().color = new Color(1f, (float)252 / 255, 0);
                    number.GetComponent<UILabel>().effectColor = new Color((float)89 / 255, (float)40 / 255, (float)7 / 255);
                }

                // Boss stages swap to a per-boss sprite, move up 10 units and hide their number.
                if (info.IsBoss >= 1)
                {
                    string spritename = "stateboss_" + info.IsBoss;
                    sprite.spriteName = spritename;
                    sprite.MakePixelPerfect();
                    spritebg.transform.localPosition += new Vector3(0, 10, 0);
                    number.gameObject.SetActive(false); 
                }
                else
                {
                    
                    sprite.spriteName = "state_starstate3";
                }
                //根据关卡状态设置背景
                if (info.state == 0)
                {
                    // The current stage hosts the stagesign marker, placed 60 units above it. If
                    // the stage is still star-locked, its number is replaced by the lock showing
                    // the star count needed.
                    star1bg.gameObject.SetActive(false);
                    star2bg.gameObject.SetActive(false);
                    star3bg.gameObject.SetActive(false);
                    stagesign.parent = TransList[i].transform;
                    stagesign.localPosition = new Vector3(0, 60, 0);
                    if (info.lockStar > getStars())
                    {
                        sprite.spriteName = "state_starstate2";
                        number.gameObject.SetActive(false);
                        lockSprite.gameObject.SetActive(true);
                        lockStar.GetComponent<UILabel>().text = info.lockStar.ToString();
                    }
                }
                else if (info.state == 1)
                {
                    // Once progress covers every stage there is no current stage to carry the
                    // marker, so the marker is hidden.
                    List<DataStage> ListTable = DataStage.initData();
                    int count = ListTable.Count;
                    if (passedStageNum >= count)
                    {
                        stagesign.gameObject.SetActive(false);
                    }
                }
            }
            int s = info.Star;
            // Activates as many star icons as Star holds, from 1 to 3. Any other value activates
            // none.
            switch (s)
            {
                case 1:
                    star1.gameObject.SetActive(true);
                    break;
                case 2:
                    star1.gameObject.SetActive(true);
                    star2.gameObject.SetActive(true);
                    break;
                case 3:
                    star1.gameObject.SetActive(true);
                    star2.gameObject.SetActive(true);
                    star3.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
            UILabel txt = number.GetComponent<UILabel>();
            // Displayed stage number: row 2, node 3 shows 2 × 11 + 3 + 1 = 26.
            s = (m_cellInfo.Count - index - 1) * UIItemcount + i + 1;
            txt.text = s.ToString();
        }
        if (ntypecount < UIItemcount)
        {
            // Hides nodes from StageNode10 down to the first unused one.
            for (int i = 10; i >= ntypecount; i--)
            {
                cell.FindChild("StageNode" + i).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Stars still missing: three per stage in the table minus the stars earned in saved progress.
    /// For example, 30 stages with 40 stars earned leaves 50.
    /// </summary>
    public int getRemainingStars()
    {
        List<DataStage> ListTable = DataStage.initData();
        int totalStar = ListTable.Count*3;
        if (data_stage!=null)
        {
            // Lua tables are 1-based, hence Index + 1.
            for (int Index = 0; Index < ((LuaTable)data_stage["m_stages"]).Count; Index += 1)
            {
                LuaTable starLuaTable = ((LuaTable)(((LuaTable)data_stage["m_stages"])[Index + 1]));
                totalStar -= Util.Int(starLuaTable["m_stageStar"]);
            }
        }
        
        return totalStar;
    }
    /// <summary>
    /// Sum of m_stageStar over the saved progress entries, or 0 when data_stage is null.
    /// </summary>
    public int getStars()
    {
        int totalStar = 0;
        if (data_stage != null)
        {
            for (int Index = 0; Index < ((LuaTable)data_stage["m_stages"]).Count; Index += 1)
            {
                LuaTable starLuaTable = ((LuaTable)(((LuaTable)data_stage["m_stages"])[Index + 1]));
                totalStar += Util.Int(starLuaTable["m_stageStar"]);
            }
        }
        
        return totalStar;
    }
    /// <summary>
    /// Reads saved progress when the LocalStageData key exists, and otherwise has Lua initialise
    /// it. Both paths return the same Lua table.
    /// </summary>
    private static LuaTable getStageData()
    {
        if (LocalDataManager.haveKey("LocalStageData"))
        {
            LuaManager.callFunction("localdata/localstagedata", "LocalStageData.readData");
            LuaTable localStageDataTable = LuaManager.Instance["localdata/localstagedata"].getTable("LocalStageData");
            
            return localStageDataTable;
        }
        LuaManager.callFunction("localdata/localstagedata", "LocalStageData.InitData");
        LuaTable localStageDataTable2 = LuaManager.Instance["localdata/localstagedata"].getTable("LocalStageData");
        return localStageDataTable2;
    }
    private static LuaTable getStarRewardData()
    {
        if (LocalDataManager.haveKey("LocalStarRewardData"))
        {
            LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.readData");
            LuaTable localStarRewardDataTable = LuaManager.Instance["localdata/localstarrewarddata"].getTable("LocalStarRewardData");
            return localStarRewardDataTable;
        }
        LuaManager.callFunction("localdata/localstarrewarddata", "LocalStarRewardData.InitData");
        LuaTable localStarRewardDataTable2 = LuaManager.Instance["localdata/localstarrewarddata"].getTable("LocalStarRewardData");
        return localStarRewardDataTable2;
    }
    /// <summary>
    /// Counts the m_stages entries, without the check that getCellData applies for a first entry
    /// whose id is -1.
    /// </summary>
    public static int getPassStageNum()
    {
        LuaTable data_stage = getStageData();
        LuaTable stages = (LuaTable)data_stage["m_stages"];
        int passedStageNum = stages.Count;
        return passedStageNum;
    }
    public List<CellInfo> getCellData()
    {
        List<CellInfo> cell_data = new List<CellInfo>();
        List<DataStage> ListTable = DataStage.initData();

        LuaTable stages = (LuaTable)data_stage["m_stages"];
        int passedStageNum = stages.Count;
        // A first entry with m_stageId -1 means nothing has been passed yet.
        if (Util.Int(((LuaTable)stages[1])["m_stageId"]) == -1)
        {
            passedStageNum = 0;
        }
        for (int i = 0; i < ListTable.Count; i++)
        {
            StageInfo info = new StageInfo();
            // With 12 passed stages, indexes 0 to 11 are passed, index 12 is current and the rest
            // are unreached.
            if (i < passedStageNum)
            {
                info.state = 1;
                info.Star = Util.Int(((LuaTable)stages[i + 1])["m_stageStar"]);
            }
            else if (i == passedStageNum)
            {
                info.state = 0;
                info.Star = 0;
                info.lockStar = ListTable[i].LockStar;
            }
            else
            {
                info.state = -1;
                info.Star = 0;
            }
            info.Id = ListTable[i].Id;
            info.name = ListTable[i].Name;
            info.IsBoss = ListTable[i].BossSign;
            // Stages are grouped in order into rows of 11, so index 12 lands in row 1.
            int index = i / UIItemcount;
            if (cell_data.Count <= index)
            {
                cell_data.Add(new CellInfo());
            }
            CellInfo info2 = cell_data[index];
            info2.info.Add(info);
        }
        //倒序排列
        cell_data.Sort((CellInfo cell1, CellInfo cell2) =>
        {
            // Sorts rows descending by each row's first stage Id, putting the latest row first.
            // States were assigned before the sort, so they stay tied to their stages.
            return ((StageInfo)cell2.info[0]).Id - ((StageInfo)cell1.info[0]).Id;
        });
        
        return cell_data;
    }
    void OnDestroy()
    {
        blackdoor1 = 0;
        blackdoor2 = 0;
        // Pairs with the addObserver call in Start.
        UNotificationCenter.sharedNotificationCenter().removeObserver("Msg_UIChange", MsgCallback);
    }
}
