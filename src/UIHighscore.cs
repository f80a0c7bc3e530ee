/*
 * Shows the endless-mode ranking and lets the player claim a weekly rank reward. Start first turns
 * the rank table passed in Data[0] into a HighscoreData, then fills the header labels, then sets
 * up a TableView with one cell per entry. getData adds a placeholder row at the first gap in the
 * ranks, and the cell renderer shows that row as a loading label. Claiming the reward connects,
 * asks the server for its time, and compares it with the stored time of the last claim. The
 * network is closed after each reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LuaInterface;
using SimpleFramework.Manager;
using SimpleFramework;

/// <summary>
/// One row of the list. A rank of -1 marks the placeholder row that getData inserts between
/// non-consecutive ranks.
/// </summary>
public class RankData
{
    public Int32 rank;
    public string name;
    public Int32 score;
}

/// <summary>
/// Ranked rows in server order plus the player's own rank and best score; myScore comes from the
/// local m_MaxScore, not from the server.
/// </summary>
public class HighscoreData
{
    public List<RankData> RankList;
    public Int32 myRank;
    public Int32 myScore;
   
    public HighscoreData()
    {
        this.RankList = new List<RankData>();
    }
}

public class UIHighscore : UIBase {

    public HighscoreData data_highscore;
    public TableView script;

    void Start()
    {
        // getData must run before initLayer and before the TableView is set up, because both read
        // data_highscore.
        data_highscore = getData();
        initLayer();

        GameObject goTableView = GameObject.Find("list_rank");
        script = goTableView.GetComponent<TableView>();
        Int32 cellNum = data_highscore.RankList.Count;
        script.setCellNumber(cellNum);
        script.OnTouch = onTableViewClick;
        script.UpdateCell = UpdateCellDelegate;
        script.Reload();
        
    }

    public override void onButtonClick(GameObject button)
    {
        if (button.name == "Button_getreward")
        {
            NetworkManager.getInstance().ConnectNetwork(connectCallback);
        }
        else if (button.name == "Button_desc")
        {
            UIController.pushUI("endlessmode/ui_rule");

        }
        else if (button.name == "Button_close")
        {
            UIController.popUI();
        }
    }


    /// <summary>
    /// Only the change-name button in a cell does anything: it opens the name-input UI.
    /// </summary>
    public void onTableViewClick(Int32 cellIndex, String buttonName)
    {
        if (buttonName == "Button_changename")
        {
            UIController.pushUI("endlessmode/ui_inputname");
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Renders one row. Indices 0 to 2 get a top-three frame and hide the rank number, and later
    /// rows show their rank number. The placeholder row then hides its contents and shows its
    /// loading label. The player's own row shows the local name and a change-name button while
    /// m_changenameState is 0.
    /// </summary>
    public void UpdateCellDelegate(Int32 index)
    {
        GameObject goTableView = GameObject.Find("list_rank");
        GameObject goTop_ui = GameObject.Find("ui_highscore/Anchor_center");
        Transform SpListBg = goTop_ui.transform.FindChild("Sprite_replace");
        Transform cell = script.getCellAtIndex(index);
        Transform anchor_item = cell.FindChild("Sprite_bg");
        Transform Sp_ranktop = null;
        Transform txt_rank = anchor_item.FindChild("Label_rank");
        Transform txt_name = anchor_item.FindChild("Label_name");
        Transform txt_score = anchor_item.FindChild("Label_score");
      
        string appName = SimpleFramework.AppConst.AppName;
        if (appName == "happyrun")
        {
            Sp_ranktop = anchor_item.FindChild("Sprite_rank");
        }
        else if (appName == "doulong")
        {
            Sp_ranktop = null;
        }

        RankData data = data_highscore.RankList[index];
        txt_name.GetComponent<UILabel>().text = data.name;
        txt_score.GetComponent<UILabel>().text = setText(data.score);

        if (index <= 2) //top3
        {
            if (appName == "happyrun")
            {
                Sp_ranktop.gameObject.SetActive(true);
                Sp_ranktop.GetComponent<UISprite>().spriteName = "endless_stage_icon" + (index + 1).ToString();
            }
            
            txt_rank.gameObject.SetActive(false);
            UISprite Sp_anchor = anchor_item.GetComponent<UISprite>();
            // The frame sprite is named after the position. For example, index 0 uses
            // "endless_stage_frame1", taken from the atlas of the Sprite_replace node.
            Sp_anchor.atlas = SpListBg.GetComponent<UISprite>().atlas;
            Sp_anchor.spriteName = "endless_stage_frame" + (index + 1).ToString();
        }
        else if (index > 2) //top3以下
        {
            txt_rank.GetComponent<UILabel>().text = data.rank.ToString();
        }

        if (data.rank <= -1) //省略符
        {
            anchor_item.gameObject.SetActive(false);
            cell.FindChild("Label_loading").gameObject.SetActive(true);
        }
        else if (data.rank == data_highscore.myRank) //自身
        {
            LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
            Int32 changename = SimpleFramework.Util.Int(tb["m_changenameState"]);

            txt_name.GetComponent<UILabel>().text = tb["m_name"].ToString();
            if (changename == 0)
            {
                anchor_item.FindChild("Button_changename").gameObject.SetActive(true);
            }
            else
            {
                anchor_item.FindChild("Button_changename").gameObject.SetActive(false);
            }

            if (appName == "doulong" && data_highscore.myRank > 3)
            {
                UISprite Sp_anchor = anchor_item.GetComponent<UISprite>();
                Sp_anchor.atlas = SpListBg.GetComponent<UISprite>().atlas;
                Sp_anchor.spriteName = "endless_stage_frame5";
                txt_name.GetComponent<UILabel>().color = new Color(31f / 255f, 74f / 255f, 115f / 255f);
                txt_score.GetComponent<UILabel>().color = new Color(0, 45f / 255f, 100f / 255f);
            }
        }
    }

    public HighscoreData getData()
    {
        // Data[0] is expected to be a table with "myrank" and a 1-based "rank" array whose rows
        // hold rank, name and value.
        LuaTable rankTable = (LuaTable)Data[0];
        HighscoreData temp_Data = new HighscoreData();

        LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 playerMaxScore = SimpleFramework.Util.Int(tb["m_MaxScore"]);
        
        temp_Data.myRank = SimpleFramework.Util.Int(rankTable["myrank"]);
        temp_Data.myScore = playerMaxScore;
        LuaTable listTable = (LuaTable)rankTable["rank"];
        Int32 countLength = LuaManager.getTableArrayCount(listTable);
        for (Int32 i = 1; i <= countLength; ++i)
        {
            RankData data = new RankData();
            LuaTable rowTable = (LuaTable)listTable[i];
            data.rank = SimpleFramework.Util.Int(rowTable["rank"]);
            data.name = rowTable["name"].ToString();
            data.score = SimpleFramework.Util.Int(rowTable["value"]);

            temp_Data.RankList.Add(data);
        }

        // Inserts at most one placeholder, at the first gap, because of the break. For example,
        // ranks 1, 2, 3, 57 become 1, 2, 3, -1, 57.
        for (int i = 0; i < temp_Data.RankList.Count - 1; ++i)
        {
            Int32 top = temp_Data.RankList[i].rank;
            Int32 bottom = temp_Data.RankList[i + 1].rank;
            if (bottom - top > 1)
            {
                RankData data = new RankData();
                data.rank = -1;
                data.name = String.Empty;
                data.score = -1;
                temp_Data.RankList.Insert(i + 1, data);
                break;
            }
        }

        return temp_Data;
    }

    /// <summary>
    /// Depends on data_highscore already being set, so it must follow getData.
    /// </summary>
    public void initLayer()
    {
        GameObject goTop_ui = GameObject.Find("ui_highscore/Anchor_center");
        Transform NodeTransform = goTop_ui.transform.FindChild("Node");
        
        Transform txt_rank = NodeTransform.transform.FindChild("Label_myrank");
        Transform txt_score = NodeTransform.transform.FindChild("Label_myscore");
        txt_rank.GetComponent<UILabel>().text = data_highscore.myRank.ToString();
        txt_score.GetComponent<UILabel>().text = data_highscore.myScore.ToString();
    }

    /// <summary>
    /// Formats a score with thousands separators. For example, 1234567 builds "567,", then
    /// "234,567,", then "1,234,567,", and the trailing comma is cut off. Inner groups are padded to
    /// three digits and the leading group is not; a score of 0 or less gives "0".
    /// </summary>
    public String setText(Int32 score)
    {
        if (score <= 0)
        {
            return "0";
        }

        string scoreStr = String.Empty;
        Int32 num = score;
        do
        {
            string scoreStrtemp = String.Empty;
            Int32 tempNum = 0;
            tempNum = num % 1000;
            num = num / 1000;
            if (tempNum == 0)
            {
                scoreStrtemp = "000";
            }
            else if(num > 0)
            {
                scoreStrtemp = string.Format("{0:D3}", tempNum);
            }
            else
            {
                scoreStrtemp = tempNum.ToString();
            }
            scoreStr = string.Format("{0},{1}", scoreStrtemp, scoreStr);
        }while (num>0);

        scoreStr = scoreStr.Substring(0, scoreStr.Length - 1);
        return scoreStr;
    }

    /// <summary>
    /// Unlike the other screens, a failed connection here only prints and shows no message box.
    /// </summary>
    private void connectCallback(Int32 ret)
    {
        if (ret == 1)
        {
            sendData();
        }
        else if (ret == -1)
        {
            print("网络连接超时！");
        }
        else if (ret == -2)
        {
            print("网络连接失败！");
        }
    }

    void sendData()
    {
        string protoName = "ServerTime";
        Int32 protoId = LuaManager.getProtoId(protoName);
        byte[] buffer = LuaManager.getLuaSendData(protoName);
        NetworkManager.getInstance().SendMessage(protoId, buffer, NetworkCallback);
    }

    /// <summary>
    /// The network is closed after any reply, whether or not it was ServerTime.
    /// </summary>
    public void NetworkCallback(Int32 protoNum, Byte[] data)
    {
        String protoName = LuaManager.getProtoName(protoNum);
        LuaTable receiveData = LuaManager.getLuaReceiveData(protoName, data);
        switch (protoName)
        {
            case "ServerTime":
                LuaTable res = (LuaTable)receiveData["res"];
                Boolean succeed = SimpleFramework.Util.Bool(res["succeed"]);
                if (succeed)
                {
                    Int32 time = SimpleFramework.Util.Int(receiveData["time"]);
                    getReward(time);
                }
                else
                {
                    UIMessagebox.Show("获取服务器时间失败.", String.Empty, String.Empty);
                }
                break;
            default:
                break;
        }

        NetworkManager.getInstance().CloseNetwork();
    }

    /// <summary>
    /// Walks the ranking ids in pairs. A rank of at most the current id uses that id's drop, and a
    /// rank up to the next id uses the next id's drop; the drop is the second value returned by
    /// getValue. If no pair matches, the last pass leaves 5000. With fewer than two ids the loop
    /// does not run and 0 is returned.
    /// </summary>
    Int32 getDropidByRank()
    {
        Int32 dropId = 0;
        Int32 myRank = data_highscore.myRank;
        object[] ids = LuaManager.callFunction("xlsdata/ld_ranking", "LuaData_ranking.getIds");
        for (int i = 0; i < ids.Length - 1; ++i)
        {
            Int32 topId = SimpleFramework.Util.Int(ids[i].ToString());
            Int32 bottomId = SimpleFramework.Util.Int(ids[i + 1].ToString());
            if (myRank <= topId)
            {
                dropId= SimpleFramework.Util.Int(LuaManager.callFunction("xlsdata/ld_ranking", "LuaData_ranking.getValue", topId)[1]);
                break;
            }
            else if (myRank > topId && myRank <= bottomId)
            {
                 dropId = SimpleFramework.Util.Int(LuaManager.callFunction("xlsdata/ld_ranking", "LuaData_ranking.getValue", bottomId)[1]);
                 break;
            }
            else //最后一条数据
            {
                dropId = 5000;
            }
        }
        return dropId;
    }

    /// <summary>
    /// State 0 lets the reward be claimed at once. Any other state allows a claim only when the
    /// server time has passed the week boundary after the stored last-claim time. Both claim paths
    /// grant the drop, set the state to -1, store the local time in DateManager.TimeFormat and
    /// save.
    /// </summary>
    void getReward(Int32 severTime)
    {
        LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 state = SimpleFramework.Util.Int(tb["m_rankrewardState"]);
        if (state == 0)
        {
            Int32 dropId = getDropidByRank();

            UIRewardLayer.getReward(dropId);
            tb["m_rankrewardState"] = -1;

            DateTime localTime = DateManager.getInstance().getDateTime();
            tb["m_rankrewardTime"] = localTime.ToString(DateManager.TimeFormat, System.Globalization.CultureInfo.CurrentCulture);

            LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");
        }
        else
        {
            string lasttime = tb["m_rankrewardTime"].ToString();
            DateTime oldDateTime = DateTime.ParseExact(lasttime, DateManager.TimeFormat, System.Globalization.CultureInfo.CurrentCulture);
            TimeSpan oldTimeSpan = oldDateTime - new DateTime(1970, 1, 2, 10, 0, 0);
            Int64 oldSeconds = (Int64)oldTimeSpan.TotalSeconds;                                     //上次领取周积分奖励距离初始时间的秒数

            System.TimeZone local = System.TimeZone.CurrentTimeZone;
            // Builds the 1970-01-01 00:00:00 moment by formatting and parsing it, adds the
            // server's seconds, and converts the result to local time, so both times are measured
            // from the same reference moment.
            DateTime now_Server = System.DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00")).AddSeconds(severTime);
            now_Server = local.ToLocalTime(now_Server);
            TimeSpan nowTimeSpan = now_Server - new DateTime(1970, 1, 2, 10, 0, 0);
            Int64 nowServerSecond = (Int64)nowTimeSpan.TotalSeconds;                              //现在时间距离初始时间的秒数

            Int32 canGetNum = 0;
            Int32 oneWeekSeconds = 7 * 24 * 3600;                                                   //一周的秒数值

            // s is the time from the last claim to the next week boundary. For example, if
            // oldSeconds % oneWeekSeconds is 100, s is oneWeekSeconds - 100, which puts the
            // boundary exactly on a multiple of a week.
            int   s = oneWeekSeconds - (int)(oldSeconds % oneWeekSeconds);                          //返回到下周0点的timespan
            if (oldSeconds + s > nowServerSecond)                                                   //如果返回下周0点比服务器现在时间晚，则不可领取
            {
                
            }
            else
            {
                oldSeconds += s;                                                                     //可领取次数，每一周领取记为一次，这里为oldTimes加一周等于设置为下周0点领取 
                canGetNum = 1;
                // Counts the boundary just passed plus each full week after it, so one and a half
                // weeks past the boundary gives 2. A value of 1 or more is enough to claim, and
                // the count itself is not used further.
                canGetNum += (Int32)(nowServerSecond - oldSeconds) / oneWeekSeconds;                 //可领取次数 = 上次领取周时间到下周领取时间的秒数除以一周的秒数
                if (canGetNum < 0)
                {
                    canGetNum = 0;
                }
            }

            if (canGetNum > 0)
            {
                Int32 dropId = getDropidByRank();

                UIRewardLayer.getReward(dropId);
                tb["m_rankrewardState"] = -1;

                DateTime localTime = DateManager.getInstance().getDateTime();
                tb["m_rankrewardTime"] = localTime.ToString(DateManager.TimeFormat, System.Globalization.CultureInfo.CurrentCulture);

                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");
            }
            else
            {
                UITiplayer.Show("本周已经领取，下周再来吧");
            }
        }
    }
}
