/*
 * Loads one stage row into fields, and lists stages of one kind. Every listing asks the Lua module
 * for the stage ids, builds a DataStage for each and keeps those of the wanted type, so each call
 * reads all the rows afresh.
 */
using System.Collections.Generic;
using SimpleFramework;

public class DataStage : XlsDataBase
{
    public enum StageType
    {
        E_Stage = 1,
        E_Endless = 2,
        E_Boss = 3,
    }

    public int Id;
    public string Name;
    public string Description;
    public int MissionId1;
    public int MissionId2;
    public int MissionId3;
    public int LockStar;
    public int BossSign;
    public StageType SType;

    public DataStage(int id) : base("stage", id)
    {
        Id = id;
        Name = row["name"].ToString();
        Description = row["desc"].ToString();
        MissionId1 = Util.Int(row["mission1"]);
        MissionId2 = Util.Int(row["mission2"]);
        MissionId3 = Util.Int(row["mission3"]);
        LockStar = Util.Int(row["lockstar"]);
        BossSign = Util.Int(row["bosssign"]);
        SType = (StageType)Util.Int(row["type"]);
    }

    static List<DataStage> getByType(StageType type)
    {
        List<DataStage> stages = new List<DataStage>();
        // Each value the Lua function returns is taken as one stage id, and the ids keep the order
        // it gives them in.
        foreach (object id in LuaManager.callFunction("xlsdata/ld_stage", "LuaData_stage.getIds"))
        {
            DataStage stage = new DataStage(Util.Int(id));
            if (stage.SType == type)
            {
                stages.Add(stage);
            }
        }
        return stages;
    }

    // The map stages, in table order.
    public static List<DataStage> initData()
    {
        return getByType(StageType.E_Stage);
    }

    public static int getCountByType(StageType type)
    {
        return getByType(type).Count;
    }

    public static int RandomEndlessId()
    {
        List<DataStage> stages = getByType(StageType.E_Endless);
        // The upper bound of GamePlugin.Random is excluded, so with 3 endless stages the index is
        // 0, 1 or 2.
        return stages[GamePlugin.Random(0, stages.Count)].Id;
    }
}
