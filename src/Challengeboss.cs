/*
 * Runs the boss-challenge screen: on Start it resets the player's challenge count once, shows the
 * attempts left and picks a random boss stage whose boss image it displays. The attempts left are
 * the player's challenge count (m_ChallengeBossCount) plus the amount held of item 70034. Both are
 * read from the Lua player and item tables on every display or click rather than cached. The stage
 * picked in intiUI is kept in m_bossStageID, which the Challenge and About buttons then use. A
 * challenge spends one attempt and hands that stage to the battle scene.
 */
using LuaInterface;
using SimpleFramework;
using SimpleFramework.Manager;
using System;
using UnityEngine;

public class Challengeboss : UIBase {

    public GameObject m_ChallengeCount;
    public GameObject m_Boss;

    /// <summary>
    /// Set once in intiUI and read by the Challenge and About buttons, so it stays the same stage
    /// for the life of this screen.
    /// </summary>
    private Int32 m_bossStageID;
    /// <summary>
    /// Assigned in Start, so it stays null until the first instance has started and then points at
    /// the latest one.
    /// </summary>
    public static Challengeboss Instance;

    void Start() {
        Instance = this;
        intiUI();
    }

   /// <summary>
   /// Recomputes the same total that intiUI shows, so other code can refresh the label after the
   /// count or item amount changes.
   /// </summary>
   public void ResetChallengeCount() {
        LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 playerChallengeCount = SimpleFramework.Util.Int(tb["m_ChallengeBossCount"]);
        Int32 playerBossItem = SimpleFramework.Util.Int(LuaManager.callFunction("localdata/localitemlist", "LocalItemList.getItemNum", 70034)[0]);
        Int32 TotalCount = playerChallengeCount + playerBossItem;
        UILabel chalabel = m_ChallengeCount.GetComponent<UILabel>();
        chalabel.text = TotalCount.ToString();
    }

    /// <summary>
    /// Must run before any button click, since the click handlers depend on m_bossStageID being set
    /// here.
    /// </summary>
    void intiUI() {
        LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 CountReset = SimpleFramework.Util.Int(tb["m_ChallengeCountReset"]);
        // A zero flag means the count has not been reset yet. The count is set from the value of
        // const row 4, the flag is set to 1 and the table is saved, so the reset does not repeat
        // on the next open.
        if (CountReset == 0) {
            LuaTable Table_Const = (LuaTable)LuaManager.callFunction("xlsdata/ld_const", "LuaData_const.getValueTable", 4)[0];
            Int32 NorResetCount = SimpleFramework.Util.Int(Table_Const["value"]);
            LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ResetChallengeCount", NorResetCount);
            tb["m_ChallengeCountReset"] = 1;
            LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.Save");
        }

        // The table is fetched again so the count written by the Lua reset call above is read
        // back.
        tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
        Int32 playerChallengeCount = SimpleFramework.Util.Int(tb["m_ChallengeBossCount"]);
        Int32 playerBossItem = SimpleFramework.Util.Int(LuaManager.callFunction("localdata/localitemlist", "LocalItemList.getItemNum", 70034)[0]);
        Int32 TotalCount = playerChallengeCount + playerBossItem;
        UILabel chalabel = m_ChallengeCount.GetComponent<UILabel>();
        chalabel.text = TotalCount.ToString();

        m_bossStageID = RandBossStage();

        LuaTable stagetb = (LuaTable)LuaManager.callFunction("xlsdata/ld_stage", "LuaData_stage.getValueTable", m_bossStageID)[0];
        Int32 bossmonsterId = SimpleFramework.Util.Int(stagetb["BOSS"]);
        // The boss sprite name is built from the monster's image id. For example, image id 12
        // gives "bossbattle_boss12".
        Int32 bossmonsterImageID = new DataMonster(bossmonsterId).ImageId;
        UISprite bossSprite = m_Boss.GetComponent<UISprite>();
        bossSprite.spriteName = "bossbattle_boss" + bossmonsterImageID.ToString();
    }

    Int32 RandBossStage() {
        // Range with ints excludes the upper bound, so rand is 0..89: each stage gets 30 values, and
        // the final return is never reached.
        Int32 rand = UnityEngine.Random.Range(0, 90);
        if (rand < 30)
            return 150031;
        else if (rand < 60)
            return 150032;
        else if (rand < 90)
            return 150033;

        return 0;
    }

    public override void onButtonClick(GameObject button) {
         if (button.name == "ButtonClose") {
            UIController.popUI();
        }
        else if (button.name == "ButtonChallenge") {
            LuaTable tb = LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");
            Int32 playerChallengeCount = SimpleFramework.Util.Int(tb["m_ChallengeBossCount"]);
            Int32 playerBossItem = SimpleFramework.Util.Int(LuaManager.callFunction("localdata/localitemlist", "LocalItemList.getItemNum", 70034)[0]);
            Int32 TotalCount = playerChallengeCount + playerBossItem;

            // With no attempts left, the purchase tip is opened instead and nothing is spent.
            if (TotalCount <= 0) {
                UIController.pushUI("challengeboss/ui_buychallengebosstip");
            }
            else {
                // The free challenge count is spent before the item, so item 70034 is only used
                // once the count is 0.
                if (playerChallengeCount > 0) {
                    LuaManager.callFunction("localdata/localplayerinfo", "LocalPlayerInfo.ChangeChallengeCount", -1);
                }
                else {
                    LuaManager.callFunction("localdata/localitemlist", "LocalItemList.ItemChange", 70034, -1);
                }

                GameAttribute.StageId = m_bossStageID;
                SceneController.replaceScene(SceneDefine.SCENE_BATTLE);
            }
        }
        else if (button.name == "ButtonAbout") {

            // Shows the explain text of the randomly chosen stage in a one-button message box.
            LuaTable stagetb = (LuaTable)LuaManager.callFunction("xlsdata/ld_stage", "LuaData_stage.getValueTable", m_bossStageID)[0];
            String explain = stagetb["explain"].ToString();
            UIMessagebox.Show(explain, String.Empty, String.Empty);
            UIMessagebox.setButtonNum(1);
        }
        else if (button.name == "ButtonBuy") {
            UIController.pushUI("challengeboss/ui_buychallengebosstip");
        }

    }
}
