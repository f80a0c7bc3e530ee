/*
 * Drives the endless-mode results screen. Start resets the time scale, loads the stage data, hides
 * the share button when the config lacks bShareScreen and may pop a gift package; it then fills
 * the score, coin, bonus and boss panels and updates the best score, daily-task counters and
 * achievements. Pressing Continue connects to the server, and the connection callback sends the
 * run's score in a RankList message; the rank in the reply is compared with the stored
 * GameAttribute rank. A better rank opens the rank-up panel, which credits coin and diamond
 * rewards worked out from rank bands and a Lua reward table and then stores the new rank; a
 * failure or no improvement returns to the home scene. initAdd fills the bonus fields before
 * initScoreAndCoin reads them, and NetworkCallback sets the rank fields that the reward methods
 * read.
 */
using UnityEngine;
using LuaInterface;
using SimpleFramework.Manager;
using System.Collections.Generic;
using SimpleFramework;
using PathologicalGames;


/// <summary>
/// Start builds the whole screen once; after that, work happens only through button clicks and the
/// network callbacks.
/// </summary>
public class SettlementEndless : UIBase
{
    /// <summary>
    /// Stage record for GameAttribute.StageId, created in Start; CheckShowRandomPackage reads its
    /// SType, so it must exist before that call.
    /// </summary>
    DataStage m_stage;

    /// <summary>
    /// Fractional bonuses applied on top of the run's score and coins: 0.25 shows as "+25%" and
    /// multiplies the displayed value by 1.25. initAdd fills them and initScoreAndCoin reads them.
    /// </summary>
    float m_ScoreAdd = 0.0f;
    float m_coinAdd = 0.0f;
    /// <summary>
    /// Bonus labels and their parent rows; for each bonus only one of the pair is set: the label
    /// when the bonus is positive, the row when it is hidden.
    /// </summary>
    GameObject m_scoreAddLabel = null;
    GameObject m_coinAddLabel = null;
    GameObject m_scoreAddNode = null;
    GameObject m_coinAddNode = null;

    /// <summary>
    /// Rank-up panel assigned in the scene; Awake hides it, and only ShowRankUpNode shows it.
    /// </summary>
    public GameObject m_rankUpNode;
    /// <summary>
    /// Result of the last rank comparison; every failure path sets it false, and NetworkCallback
    /// passes it to ShowRankUpNode.
    /// </summary>
    private bool isRankUp = false;
    /// <summary>
    /// m_rank is the server rank from the latest reply; m_rankUpNum is how many places it improved
    /// on the stored rank, e.g. a stored 120 and a new 50 give 70.
    /// </summary>
    private int m_rank;
    private int m_rankUpNum;

	void Awake()
	{
        // The panel starts hidden so that it appears only after a successful reply with a better
        // rank.
        m_rankUpNode.gameObject.SetActive(false);
	}

#region network
    private void connectNetwork()
    {
        // The outcome is reported later through connectCallback.
        NetworkManager.getInstance().ConnectNetwork(connectCallback);
    }

    /// <summary>
    /// Only the codes 1, -1 and -2 are handled; any other code leaves the screen as it is and makes
    /// no further call.
    /// </summary>
    void connectCallback(int ret)
    {
        // ret: succeed 1, failed -1
        if(ret == 1)
        {
            print("网络连接成功！");
            // The ranking request is sent only once the connection is reported up.
            SendData();
        }
        else if(ret == -1)
        {
            isRankUp = false;
            ReturnToHomepage();
        }
        else if(ret == -2)
        {
            isRankUp = false;
            ReturnToHomepage();
        }
    }

    /// <summary>
    /// Builds the RankList request from the stored user id and this run's score and sends it; the
    /// reply arrives in NetworkCallback.
    /// </summary>
    void SendData()
    {
        LuaTable luaTable = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        int uuid = Util.Int(luaTable["m_userId"]);

        string msg = string.Empty;
        byte[] cb = null;
        // With no account the connection is closed and the player goes home, as on the other
        // failure paths.
        if(uuid <= 0)
        {
            isRankUp = false;
            NetworkManager.getInstance().CloseNetwork();
            ReturnToHomepage();
            return;
        }
        else
        {
            msg = "RankList";
            // The raw run score, RunScore plus OtherScore, without the percentage bonus that
            // initScoreAndCoin applies to the displayed value.
            int score = GameAttribute.gameAttribute.RunScore + GameAttribute.gameAttribute.OtherScore;
            cb = LuaManager.getLuaSendData(msg, new object[]{uuid, score});
        }
        // The protocol id is looked up by the same message name that built the payload.
        int protoId = LuaManager.getProtoId(msg);
            
        NetworkManager.getInstance().SendMessage(protoId, cb, NetworkCallback);
    }

    /// <summary>
    /// Decodes the reply by mapping protoNum back to a message name and parsing the bytes through
    /// Lua; a false res.succeed is treated as no rank-up.
    /// </summary>
    public void NetworkCallback(int protoNum, byte[] data)
    {
        string msgReceive = LuaManager.getProtoName(protoNum);
        LuaTable response = LuaManager.getLuaReceiveData(msgReceive, data);
        LuaTable table1 = (LuaTable)response["res"];
        bool succeed = Util.Bool(table1["succeed"]);
        if(succeed == true)
        {
            m_rank = Util.Int(response["myrank"]);
            // GameAttribute.gameAttribute.Rank is the rank before this run until the rank-up
            // rewards are credited. The reward calculation depends on it still holding the old value.
            m_rankUpNum = GameAttribute.gameAttribute.Rank - m_rank;
            // Only a strictly smaller rank number counts as an improvement; an equal or worse rank
            // gives no rewards, and so does a stored rank of 0 with any positive new rank.
            if(m_rankUpNum > 0)
            {
                isRankUp = true;
            }
            else
            {
                isRankUp = false;
            }
        }
        else
        {
            isRankUp = false;
        }
        // Every reply ends here, so the screen either shows the rank-up panel or goes home.
        ShowRankUpNode(isRankUp);
    }
#endregion

    void SetRank(int rank, int up)
    {
        m_rank = rank;
        m_rankUpNum = up;
    }

    // Use this for initialization
    void Start () {
        // Restores normal game speed for this screen, whatever time scale the run ended with.
        Time.timeScale = 1.0f;
        m_stage = new DataStage(GameAttribute.StageId);
        ShowShareButton();
        CheckShowRandomPackage();
        // initUI runs last; it and ShowShareButton both find their objects by name among this
        // object's active children.
        initUI();
	}

    /// <summary>
    /// Either opens the panel and credits the rewards, or hides it and leaves for the home scene;
    /// with show true the screen stays until CloseRankUp is pressed.
    /// </summary>
    void ShowRankUpNode(bool show)
    {
        if(show)
        {
            // Activation has to come first: GetGameObjectByName skips inactive objects, so labels
            // under a hidden panel would not be found.
            m_rankUpNode.SetActive(true);
            // The rewards are credited as soon as the panel opens, with no separate claim step.
            // The stored rank then becomes the new one, so another reply grants nothing again.
            InitRankUpNode();
        }
        else
        {
            m_rankUpNode.SetActive(false);
            ReturnToHomepage();
        }
    }

    /// <summary>
    /// Fills the rank, gain, coin and diamond labels and credits each reward through
    /// LocalPlayerInfo as it is shown; both reward methods read the stored rank, so they must run
    /// before that rank is replaced at the end of this method.
    /// </summary>
    void InitRankUpNode()
    {
        GameObject tmpLabel = GetGameObjectByName("CurrentRankLabel");
        UILabel label1 = tmpLabel.GetComponent<UILabel>();
        label1.text = m_rank.ToString();

        tmpLabel = GetGameObjectByName("RankUpLabel");
        UILabel label2 = tmpLabel.GetComponent<UILabel>();
        // Shows the gain in parentheses, e.g. 70 becomes "(      70)".
        label2.text = "(      " + m_rankUpNum.ToString() + ")";

        tmpLabel = GetGameObjectByName("RankCoinReward");
        UILabel label3 = tmpLabel.GetComponent<UILabel>();
        int rCoin = GetRankUpCoinReward();
        label3.text = rCoin.ToString();
        LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeCoin", new object[]{rCoin, true});

        tmpLabel = GetGameObjectByName("RankDiamondReward");
        UILabel label4 = tmpLabel.GetComponent<UILabel>();
        int rDiamaond = GetRankUpDiamondReward();
        label4.text = rDiamaond.ToString();
        LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeDiamond", new object[]{rDiamaond, true});
        GameAttribute.gameAttribute.Rank = m_rank;
    }

    /// <summary>
    /// Coins are paid only when the new rank is below 5000; GetCoinByStageGap computes the total
    /// from the old band and the number of bands crossed.
    /// </summary>
    int GetRankUpCoinReward()
    {
        if(m_rank >= 5000)
        {
            return 0;
        }

        // 刷榜前的关区
        int oldRank = GameAttribute.gameAttribute.Rank;
        int oldStage = GetStageByRank(oldRank);
        int newStage = GetStageByRank(m_rank);

        // 刷榜关区差值
        int stageGap = (oldStage - newStage);

        // The new rank is the better one, so newStage is never above oldStage and the gap is 0 or
        // more; e.g. old 120 (band 3) to new 50 (band 2) gives a gap of 1.
        int reward = GetCoinByStageGap(stageGap, oldStage, oldRank);

        return reward;
    }

    /// <summary>
    /// Diamonds need a new rank below 500, which is band 3 or better, so diamond totals count only
    /// places below rank 500.
    /// </summary>
    int GetRankUpDiamondReward()
    {
        if(m_rank >= 500)
        {
            return 0;
        }

        // 刷榜前的关区
        int oldRank = GameAttribute.gameAttribute.Rank;
        int oldStage = GetStageByRank(oldRank);
        int newStage = GetStageByRank(m_rank);

        // 刷榜关区差值
        int stageGap = (oldStage - newStage);

        int reward = GetDiamondByStageGap(stageGap, oldStage, oldRank);

        return reward;
    }

    /// <summary>
    /// Reads rewardgold from the ld_rankingup row with this id. The ids used are 10, 100, 500, 2000
    /// and 5000, each the upper bound of a band in GetStageByRank, so each value is the per-place
    /// rate inside that band.
    /// </summary>
    int GetCoinFromLuaTable(int id)
    {
        object [] table = LuaManager.callFunction("xlsdata/ld_rankingup", "LuaData_rankingup.getValueTable", new object[]{id});
        LuaTable luaTable = (LuaTable)table[0];
        int reward = Util.Int(luaTable["rewardgold"]);
        return reward;
    }

    /// <summary>
    /// Same row lookup as GetCoinFromLuaTable but returns rewarddiamond as a float, so fractional
    /// rates are summed before the final int cast.
    /// </summary>
    float GetDiamondFromLuaTable(int id)
    {
        object [] table = LuaManager.callFunction("xlsdata/ld_rankingup", "LuaData_rankingup.getValueTable", new object[]{id});
        LuaTable luaTable = (LuaTable)table[0];
        float reward = Util.Float(luaTable["rewarddiamond"]);
        return reward;
    }

    /// <summary>
    /// Adds up diamonds band by band: the places gained inside each crossed band times that band's
    /// rate. For old 120 and new 50 with a gap of 1: (120 - 100) places at the row-500 rate plus
    /// (100 - 50) at the row-100 rate, truncated to int. Combinations not listed fall through to 0.
    /// </summary>
    int GetDiamondByStageGap(int gap, int oldStage, int oldRank)
    {
        switch(oldStage)
        {
            case 1:  // 1
                {
                    // In band 1 both the old and the new rank are below 10, so every place gained
                    // uses row 10.
                    float diamond = GetDiamondFromLuaTable(10);
                    return (int)((oldRank - m_rank) * diamond);
                }    
            case 2:  // 2
                if(gap == 0)  // 2
                {
                    float diamond = GetDiamondFromLuaTable(100);
                    return (int)((oldRank - m_rank) * diamond);
                }
                else if(gap == 1)  // 1
                {
                    float diamond = GetDiamondFromLuaTable(100);
                    float dia1 = (oldRank - 10) * diamond;
                    float diatmp = GetDiamondFromLuaTable(10);
                    float dia2 = (10 - m_rank) * diatmp;
                    return (int)(dia1 + dia2);
                }
                break;
            case 3:  // 3
                if(gap == 0)  // 3
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    return (int)((oldRank - m_rank) * diamond);
                }
                else if(gap == 1)  // 2
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    float dia1 = (oldRank - 100) * diamond;
                    float diatmp = GetDiamondFromLuaTable(100);
                    float dia2 = (100 - m_rank) * diatmp;
                    return (int)(dia1 + dia2);
                }
                else if(gap == 2)  // 1
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    float dia1 = (oldRank - 100) * diamond;
                    float diatmp1 = GetDiamondFromLuaTable(100);
                    // 90 is the full width of band 2 (100 - 10), paid when the rank passes all the
                    // way through it.
                    float dia2 = 90 * diatmp1;
                    float diatmp2 = GetDiamondFromLuaTable(10);
                    float dia3 = (10 - m_rank) * diatmp2;

                    return (int)(dia1 + dia2 + dia3);
                }
                break;
            case 4:  // 4
                if(gap == 1)  // 3
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    // Places gained above rank 500 earn no diamonds; only the stretch from 500
                    // down to the new rank is paid, at the row-500 rate.
                    return (int)((500 - m_rank) * diamond);

                }
                else if(gap == 2)  // 2
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    // 400 is the full width of band 3 (500 - 100).
                    float dia1 = 400 * diamond;
                    float diatmp  = GetDiamondFromLuaTable(100);
                    float dia2 = (100 - m_rank) * diatmp;

                    return (int)(dia1 + dia2);
                }
                else if(gap == 3)  // 1
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    float dia1 = 400 * diamond;
                    float diatmp1 = GetDiamondFromLuaTable(100);
                    float dia2 = 90 * diatmp1;
                    float diatmp2 = GetDiamondFromLuaTable(10);
                    float dia3 = (10 - m_rank) * diatmp2;

                    return (int)(dia1 + dia2 + dia3);
                }
                break;
            case 5:  // 5
                // From bands 5 and 6 the gap values shift up, but the paid stretches are the same
                // as from band 4, because diamonds count only ranks below 500.
                if(gap == 2)  // 3
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    return (int)((500 - m_rank) * diamond);
                }
                else if(gap == 3)  // 2
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    float dia1 = 400 * diamond;
                    float diatmp = GetDiamondFromLuaTable(100);
                    float dia2 = (100 - m_rank) * diatmp;

                    return (int)(dia1 + dia2);
                }
                else if(gap == 4)  // 1
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    float dia1 = 400 * diamond;
                    float diatmp1 = GetDiamondFromLuaTable(100);
                    float dia2 = 90 * diatmp1;
                    float diatmp2 = GetDiamondFromLuaTable(10);
                    float dia3 = (10 - m_rank) * diatmp2;

                    return (int)(dia1 + dia2 + dia3);
                }
                break;
            case 6:  // 6
                if(gap == 3)  // 3
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    return (int)((500 - m_rank) * diamond);
                }
                else if(gap == 4)  // 2
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    float dia1 = 400 * diamond;
                    float diatmp = GetDiamondFromLuaTable(100);
                    float dia2 = (100 - m_rank) * diatmp;

                    return (int)(dia1 + dia2);
                }
                else if(gap == 5)  // 1
                {
                    float diamond = GetDiamondFromLuaTable(500);
                    float dia1 = 400 * diamond;
                    float diatmp1 = GetDiamondFromLuaTable(100);
                    float dia2 = 90 * diatmp1;
                    float diatmp2 = GetDiamondFromLuaTable(10);
                    float dia3 = (10 - m_rank) * diatmp2;

                    return (int)(dia1 + dia2 + dia3);
                }
                break;
            // GetStageByRank returns only 1 to 6, so the shown callers never reach this default.
            default:
                return 0;
        }
        return 0;
    }

    /// <summary>
    /// Coin version of the same band sum, with int rates and five bands below 5000. Example: old
    /// 600 (band 4), new 80 (band 2), gap 2 gives (600 - 500) places at the row-2000 rate, 400 at
    /// the row-500 rate and (100 - 80) at the row-100 rate.
    /// </summary>
    int GetCoinByStageGap(int gap, int oldStage, int oldRank)
    {
        switch(oldStage)
        {
            case 1:  // 1
                {
                    int coin = GetCoinFromLuaTable(10);
                    return (oldRank - m_rank) * coin;
                }
            case 2:  // 2
                if(gap == 0)  // 2
                {
					int coin = GetCoinFromLuaTable(100);
                    return (oldRank - m_rank) * coin;
                }
                else if(gap == 1)  // 1
                {
					int coin = GetCoinFromLuaTable(100);
                    int coin1 = (oldRank - 10) * coin;
					int coin2 = GetCoinFromLuaTable(10);
                    int coin3 = (10 - m_rank) * coin2;
                    return coin1 + coin3;
                }
                break;
            case 3:  // 3
                if(gap == 0)  // 3
                {
					int coin = GetCoinFromLuaTable(500);
                    return (oldRank - m_rank) * coin;
                }
                else if(gap == 1)  // 2
                {
					int coin1 = GetCoinFromLuaTable(500);
                    int coin_1 = (oldRank - 100) * coin1;
					int coin2 = GetCoinFromLuaTable(100);
                    int coin_2 = (100 - m_rank) * coin2;
                    return coin_1 + coin_2;
                }
                else if(gap == 2)  // 1
                {
					int coin1 = GetCoinFromLuaTable(500);
                    int coin_1 = (oldRank - 100) * coin1;
					int coin2 = GetCoinFromLuaTable(100);
                    int coin3 = 90 * coin2;
					int coin4 = GetCoinFromLuaTable(10);
                    int coin_2 = (10 - m_rank) * coin4;
                    return coin_1 + coin3 + coin_2;
                }
                break;
            case 4:  // 4
                if(gap == 0)   // 4
                {
					int coin = GetCoinFromLuaTable(2000);
                    return (oldRank - m_rank) * coin;
                }
                else if(gap == 1)  // 3
                {
					int coin1 = GetCoinFromLuaTable(2000);
                    int coin2 = (oldRank - 500) * coin1;
					int coin3 = GetCoinFromLuaTable(500);
                    int coin4 = (500 - m_rank) * coin3;
                    return coin2 + coin4;
                }
                else if(gap == 2)  // 2
                {
					int coin1 = GetCoinFromLuaTable(2000);
                    int coin2 = (oldRank - 500) * coin1;
					int coin3 = GetCoinFromLuaTable(500);
                    int coin4 =  400 * coin3;
					int coin5 = GetCoinFromLuaTable(100);
                    int coin6 = (100 - m_rank) * coin5;
                    return coin2 + coin4 + coin6;
                }
                else if(gap == 3)  // 1
                {
					int coin1 = GetCoinFromLuaTable(2000);
                    int coin2 = (oldRank - 500) * coin1;
					int coin3 = GetCoinFromLuaTable(500);
                    int coin4 = 400 * coin3;
					int coin5 = GetCoinFromLuaTable(100);
                    int coin6 = 90 * coin5;
					int coin7 = GetCoinFromLuaTable(10);
                    int coin8 = (10 - m_rank) * coin7;
                    return coin2 + coin4 + coin6 + coin8;
                }
                break;
            case 5:  // 5
                if(gap == 0)   // 5
                {
					int coin = GetCoinFromLuaTable(5000);
                    return (oldRank - m_rank) * coin;
                }
                else if(gap == 1)   // 4
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 = (oldRank - 2000) * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    int coin4 = (2000 - m_rank) * coin3;

                    return coin2 + coin4;
                }
                else if(gap == 2)  // 3
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 = (oldRank - 2000) * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    // 1500 is the full width of band 4 (2000 - 500).
                    int coin4 = 1500 * coin3;
					int coin5 = GetCoinFromLuaTable(500);
                    int coin6 = (500 - m_rank) * coin5;
                    return coin2 + coin4 + coin6;
                }
                else if(gap == 3)  // 2
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 = (oldRank - 2000) * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    int coin4 = 1500 * coin3;
					int coin5 = GetCoinFromLuaTable(500);
                    int coin6 =  400 * coin5;
					int coin7 = GetCoinFromLuaTable(100);
                    int coin8 = (100 - m_rank) * coin7;

                    return coin2 + coin4 + coin6 + coin8;
                }
                else if(gap == 4)  // 1
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 = (oldRank - 2000) * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    int coin4 = 1500 * coin3;
					int coin5 = GetCoinFromLuaTable(500);
                    int coin6 = 400 * coin5;
					int coin7 = GetCoinFromLuaTable(100);
                    int coin8 = 90 * coin7;
					int coin9 = GetCoinFromLuaTable(10);
                    int coin10 = (10 - m_rank) * coin9;

                    return coin2 + coin4 + coin6 + coin8 + coin10;
                }
                break;
            case 6:  // 6
                // From an old rank of 5000 or more, places above 5000 are not paid and counting
                // starts at 5000; the 3000 used below is the full width of band 5 (5000 - 2000).
                if(gap == 1)  // 5
                {
					int coin1= GetCoinFromLuaTable(5000);
                    return (5000 - m_rank) * coin1;
                }
                else if(gap == 2)  // 4
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 = 3000 * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    int coin4 = (2000 - m_rank) * coin3;
                    return coin2 + coin4;
                }
                else if(gap == 3)  // 3
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 = 3000 * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    int coin4 = 1500 * coin3;
					int coin5 = GetCoinFromLuaTable(500);
                    int coin6 = (500 - m_rank) * coin5;
                    return coin2 + coin4 + coin6;
                }
                else if(gap == 4)  // 2
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 = 3000 * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    int coin4 = 1500 * coin3;
					int coin5 = GetCoinFromLuaTable(500);
                    int coin6 = 400 * coin5;
					int coin7 = GetCoinFromLuaTable(100);
                    int coin8 = (100 - m_rank) * coin7;
                    return coin2 + coin4 + coin6 + coin8;
                }
                else if(gap == 5)  // 1
                {
					int coin1 = GetCoinFromLuaTable(5000);
                    int coin2 =  3000 * coin1;
					int coin3 = GetCoinFromLuaTable(2000);
                    int coin4 =  1500 * coin3;
					int coin5 = GetCoinFromLuaTable(500);
                    int coin6 =  400 * coin5;
					int coin7 = GetCoinFromLuaTable(100);
                    int coin8 =  90 * coin7;
					int coin9 = GetCoinFromLuaTable(10);
                    int coin10 = (10 - m_rank) * coin9;
                    return coin2 + coin4 + coin6 + coin8 + coin10;
                }
                break;
            default:
                return 0;
        }
        return 0;
    }

    /// <summary>
    /// Maps a rank to a band: below 10 is 1, 10–99 is 2, 100–499 is 3, 500–1999 is 4, 2000–4999 is
    /// 5, and 5000 or more is 6; e.g. 120 gives 3. Zero and negative ranks fall into band 1.
    /// </summary>
    int GetStageByRank(int rank)
    {
        if(rank < 10)
        {
            return 1;
        }
        else if(rank >= 10 && rank < 100)
        {
            return 2;
        }
        else if(rank >= 100 && rank < 500)
        {
            return 3;
        }
        else if(rank >= 500 && rank < 2000)
        {
            return 4;
        }
        else if(rank >= 2000 && rank < 5000)
        {
            return 5;
        }
        else
        {
            return 6;
        }
    }

    //检查今日是否显示礼包
    void CheckShowRandomPackage()
    {
        LuaTable luaTable = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        int firstPass = Util.Int(luaTable["m_firstPassStage3"]);
        int autoShow = Util.Int(luaTable["m_autoShowLibao"]);

        if(firstPass == 1 && autoShow == 0)  // 这是第一次通关3关群魔乱舞，而且之前一直没有自动弹出过
        {
            // 这次是爬塔模式或者没通过 或者没得三星  就弹出礼包
            if(m_stage.SType == DataStage.StageType.E_Endless || !GameAttribute.gameAttribute.isStageWin || FightUIControll.getInstance().GetStarNum() < 3)  // 爬塔模式
            {
                // Setting the flag and saving it means the automatic popup happens at most once,
                // because the outer check needs the flag to read 0.
                luaTable["m_autoShowLibao"] = "1";
                LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save", new object[] {});
                UILibao.ShowRandomPackage();
            }
        }
    }

    /// <summary>
    /// Without the bShareScreen config key, the share button is hidden and Continue moves to local
    /// position (0, -405, 0); this runs only once, in Start.
    /// </summary>
    void ShowShareButton()
    {
        if(!LuaManager.ConfigHaveKey("bShareScreen"))
        {
            GameObject shareButton = GetGameObjectByName("ButtonShare");
            shareButton.SetActive(false);

            GameObject backButton = GetGameObjectByName("ButtonContinue");
            backButton.transform.localPosition = new Vector3(0, -405, 0);
        }
    }


    /// <summary>
    /// Shows the stored best score, records a new best when this run reaches it, sends analytics
    /// events, then fills the boss, bonus and score panels and saves daily-task data.
    /// </summary>
    void initUI()
    {
        //最高纪录
        LuaTable luaTable = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        int max = Util.Int(luaTable["m_MaxScore"]);
        int bestscore = max;

        GameObject tempLabel = GetGameObjectByName("MaxScore");
        UILabel label = tempLabel.GetComponent<UILabel>();
        // The label is set before SetMaxScore runs, so it shows the best score from before this
        // run.
        label.text = bestscore.ToString();

        // A tie with the stored best counts as a new best and takes the else branch.
        if((GameAttribute.gameAttribute.RunScore + GameAttribute.gameAttribute.OtherScore) < bestscore)
        {
            GameObject best = GetGameObjectByName("BestScore");
            best.SetActive(false);
        }
        else
        {
            int curScore = GameAttribute.gameAttribute.RunScore + GameAttribute.gameAttribute.OtherScore;
            //这里只做数据存储，不做服务器连接处理，更新最高记录
            LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.SetMaxScore", new object[]{curScore, true});
            PluginUmeng.EventWithAttributes("WJbestNum", new string[] { "score", curScore.ToString() });
        }
        PluginUmeng.EventWithAttributes("JBwujinNum", new string[] { "coin", GameAttribute.gameAttribute.Coin.ToString() });

        //Boss
        initBoss();
        
        // initAdd must run before initScoreAndCoin, which multiplies by the bonuses it computes.
        initAdd();
        
        initScoreAndCoin();

        SaveDailytask();
    }

    //UI
    public override void onButtonClick(GameObject button)
    {
        // Dispatches on the clicked object's name; a name not listed does nothing.
        if(button.name == "ButtonBeStrong")
        {
            UIHome.bRandRole = false;
            // Loads the home scene with the character level-up UI instead of going through
            // ReturnToHomepage.
            SceneController.replaceScene(1, "homepage/ui_home","CharacterLevelUp/ui_CharacterLevelUp");
        }
        else if(button.name == "ButtonContinue")
        {
            bool isConnected = SystemManager.isNetworkAvailable();
            // The server is tried when the device reports a network or the player already has a
            // stored rank; otherwise the screen goes home with no ranking request.
            if(isConnected || GameAttribute.gameAttribute.Rank != 0)
            {
                connectNetwork();
            }
            else
            {
                isRankUp = false;
                ReturnToHomepage();
            }
        }
        else if(button.name == "ButtonShare")
        {
            //截图分享
            IAPPayment.getInstance().ShareScreen();
        }
        else if(button.name == "ButtonClose")
        {
        }
        else if(button.name == "CloseRankUp")
        {
            // The rank-up panel does not close by itself, so this button is its way out.
            ReturnToHomepage();
        }
    }

    /// <summary>
    /// Most exits from this screen come here; bRandRole ends false on both branches of the config
    /// check, and then scene 1 is loaded.
    /// </summary>
    void ReturnToHomepage()
    {
       
        bool bGift = LuaManager.ConfigHaveKey("bGiftUI");
        if (bGift)
        {
            UIHome.bRandRole = false;
        }
        else
        {
            UIHome.bRandRole = false;
        }
            
        SceneController.replaceScene(1);
    }

    /// <summary>
    /// Shows score and coins with the bonus multipliers applied and truncated to int, with a comma
    /// every three digits.
    /// </summary>
    void initScoreAndCoin()
    {
        GameObject score = GetGameObjectByName ("Integral");
		UILabel label1 = score.GetComponent<UILabel>();
        string tmpStr1 = ((int)((GameAttribute.gameAttribute.RunScore + GameAttribute.gameAttribute.OtherScore)*(1+m_ScoreAdd))).ToString();
        // Example: 1234567 has 7 digits, so a comma goes in at index 1 ("1,234567") and then 3
        // from the new end ("1,234,567"). An int has at most 10 digits, so three commas cover
        // every non-negative value.
        if(tmpStr1.Length > 9)
        {
            tmpStr1 = tmpStr1.Insert(tmpStr1.Length - 9, ",");
            tmpStr1 = tmpStr1.Insert(tmpStr1.Length - 6, ",");
            tmpStr1 = tmpStr1.Insert(tmpStr1.Length - 3, ",");
        }
        else if(tmpStr1.Length > 6)
        {
            tmpStr1 = tmpStr1.Insert(tmpStr1.Length - 6, ",");
            tmpStr1 = tmpStr1.Insert(tmpStr1.Length - 3, ",");
        }
        else if(tmpStr1.Length > 3)
        {
            tmpStr1 = tmpStr1.Insert(tmpStr1.Length - 3, ",");
        }
        label1.text = tmpStr1;

        GameObject coin = GetGameObjectByName ("Coin");
        UILabel label2 = coin.GetComponent<UILabel>();
        string tmpStr2 = ((int)(GameAttribute.gameAttribute.Coin*(1+m_coinAdd))).ToString();
        if(tmpStr2.Length > 9)
        {
            tmpStr2 = tmpStr2.Insert(tmpStr2.Length - 9, ",");
            tmpStr2 = tmpStr2.Insert(tmpStr2.Length - 6, ",");
            tmpStr2 = tmpStr2.Insert(tmpStr2.Length - 3, ",");
        }
        else if(tmpStr2.Length > 6)
        {
            tmpStr2 = tmpStr2.Insert(tmpStr2.Length - 6, ",");
            tmpStr2 = tmpStr2.Insert(tmpStr2.Length - 3, ",");
        }
        else if(tmpStr2.Length > 3)
        {
            tmpStr2 = tmpStr2.Insert(tmpStr2.Length - 3, ",");
        }
        label2.text = tmpStr2;
    }

    /// <summary>
    /// Searches this object and its active descendants and returns the first object with this name,
    /// or null; callers use the result directly, so every name looked up must exist and be active.
    /// </summary>
    GameObject GetGameObjectByName(string name)
    {
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        foreach(Transform temp in transforms)
        {
            if(temp.name == name)
            {
                return temp.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Sums percentage bonuses from the current role's skill and from two stocked items into
    /// m_ScoreAdd and m_coinAdd, then shows or hides the bonus rows.
    /// </summary>
    void initAdd()
    {
        int bufferId = 0;
        // In teach mode the skill comes from the role table's skill_1; otherwise it comes from
        // m_Skill2 of the current role in the local role list.
        if (GameAttribute.gameAttribute.isTeachMode == true)
        {
            LuaTable luaTable = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");

            int curRole = Util.Int(luaTable["m_CurRoleId"]);

            LuaTable tmpDB = (LuaTable)LuaManager.callFunction("xlsdata/ld_role", "LuaData_role.getValueTable", new object[]{curRole})[0];
            
            bufferId = Util.Int(tmpDB["skill_1"]);
        }
        else
        {
            LuaTable tmpData = (LuaTable)LuaManager.callFunction("localdata/localrolelist", "LocalRoleList.getCurRole", new object[]{})[0];
            bufferId = Util.Int(tmpData["m_Skill2"]);
        }

        DataSkill currentBufferData = new DataSkill(bufferId);
        // Only score and coin skills add anything; other skill types leave both bonuses unchanged.
        if (currentBufferData.SType == DataSkill.SkillType.E_Score)
        {
            m_ScoreAdd += currentBufferData.Value;
        }
        else if (currentBufferData.SType == DataSkill.SkillType.E_Coin)
        {
            m_coinAdd += currentBufferData.Value;
        }

        //gold add
        int itemNum = Util.Int(LuaManager.callFunction("localdata/localitemlist", "LocalItemList.getItemNum", new object[]{70030})[0]);
        if (itemNum > 0)
        {
            LuaTable item4 = (LuaTable)LuaManager.callFunction("xlsdata/ld_item", "LuaData_item.getValueTable", new object[]{70030})[0];
            int itemValue = Util.Int(item4["value"]);
            // Each item adds value/100, e.g. a value of 10 with 3 items gives 0.3, shown as
            // "+30%".
            m_coinAdd += (itemValue / 100.0f) * itemNum;
        }

        //score add
        int itemNum1 = Util.Int(LuaManager.callFunction("localdata/localitemlist", "LocalItemList.getItemNum", new object[]{70031})[0]);
        if (itemNum1 > 0)
        {
            LuaTable item5 = (LuaTable)LuaManager.callFunction("xlsdata/ld_item", "LuaData_item.getValueTable", new object[]{70031})[0];
            int itemValue = Util.Int(item5["value"]);
            m_ScoreAdd += (itemValue / 100.0f) * itemNum1;
        }



        // Rows with no positive bonus are hidden instead of showing "+0%".
        if(m_ScoreAdd > 0)
        {
            m_scoreAddLabel = GetGameObjectByName("ScoreAddNum");
            UILabel label1 = m_scoreAddLabel.GetComponent<UILabel>();
            label1.text = "+" + (m_ScoreAdd * 100).ToString() + "%";
        }
        else
        {
            m_scoreAddNode = GetGameObjectByName("ScoreAdditional");
            m_scoreAddNode.SetActive(false);
        }
        if(m_coinAdd > 0)
        {
            m_coinAddLabel = GetGameObjectByName("CoinAddNum");
            UILabel label2 = m_coinAddLabel.GetComponent<UILabel>();
            label2.text = "+" + (m_coinAdd * 100).ToString() + "%";
        }
        else
        {
            m_coinAddNode = GetGameObjectByName("CoinAdditionnal");
            m_coinAddNode.SetActive(false);
        }

       
    }

    /// <summary>
    /// Fills the boss list; UpdateCell is wired and Reload called only when there is at least one
    /// boss.
    /// </summary>
    void initBoss()
    {
        GameObject list2 = GetGameObjectByName("BossList");
        TableView tableView2 = list2.GetComponent<TableView>();
        int cellNum = FightUIControll.getInstance().GetBossList().Count;
        tableView2.setCellNumber(cellNum);
        if(cellNum > 0)
        {
            tableView2.UpdateCell = initBossItem;
            tableView2.Reload();
        }
    }

    /// <summary>
    /// Per-cell callback from the TableView: takes the boss at this index from FightUIControll's
    /// list and fills the level label and icon.
    /// </summary>
    void initBossItem(int index)
    {
        GameObject list1 = GetGameObjectByName ("BossList");
        TableView tableView1 = list1.GetComponent<TableView>();
        Transform tempNode1 = tableView1.getCellAtIndex(index);

        System.Collections.Generic.List<BossData> list = FightUIControll.getInstance().GetBossList();

        DataMonster monsterData = new DataMonster(list[index].id);

        Transform level = tempNode1.FindChild("Boss1Level");
        UILabel labelLevel = level.GetComponent<UILabel>();
        // The label's own text is used as the format string, so its authored text must hold a {0}
        // placeholder for the level.
        labelLevel.text = string.Format(labelLevel.text, list[index].level);

        Transform icon = tempNode1.FindChild("Boss1Icon");
        UISprite spriteIcon = icon.GetComponent<UISprite>();
        // The icon sprite name is "card" followed by the monster's image id.
        spriteIcon.spriteName = "card"+monsterData.ImageId.ToString();
    }

    /// <summary>
    /// Writes this run's totals into the daily-task store and adds the monster and boss counts to
    /// achievements; each achievement id is looked up by type name first.
    /// </summary>
    void SaveDailytask()
    {
			LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue",new object[]{"m_endlessScore",GameAttribute.gameAttribute.RunScore + GameAttribute.gameAttribute.OtherScore});
			LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue",new object[]{"m_endlessDistance",GameAttribute.Distance});
			LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue",new object[]{"m_endlessCount",1});
			LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue",new object[]{"m_coin",GameAttribute.gameAttribute.Coin});
			LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue",new object[]{"m_monsterNum",GameAttribute.gameAttribute.MonsterNum});
			LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue",new object[]{"m_bossNum",GameAttribute.gameAttribute.BossNum});
			if (GameAttribute.gameAttribute.isIntact == true){
				// The no-harm counter is written only when isIntact is set.
				LuaManager.callFunction("localdata/localdailytask", "LocalDailyTask.setValue",new object[]{"m_noharmStageNum",1});
			}
			
			int id = Util.Int(LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.AchieveType", new object[]{"E_MonsterNum"})[0]);
			LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.addValue",new object[]{id, GameAttribute.gameAttribute.MonsterNum});
			
			id = Util.Int(LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.AchieveType",  new object[]{"E_BossNum"})[0]);
			LuaManager.callFunction("localdata/localachievementdata", "LocalAchievementData.addValue",new object[]{id, GameAttribute.gameAttribute.BossNum});
			
    }
}
