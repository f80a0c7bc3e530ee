/*
 * Loads one achievement row into fields: its name, the target to reach, its reward id and the id
 * that follows it.
 */
using SimpleFramework;

public class DataAchievement : XlsDataBase
{
    public string Name;
    // The target.
    public int Value;
    public int RewardId;
    // -1 at a chain's end.
    public int NextId;

    public DataAchievement(int id) : base("achievement", id)
    {
        Name = row["name"].ToString();
        Value = Util.Int(row["value"]);
        RewardId = Util.Int(row["reward"]);
        NextId = Util.Int(row["nextid"]);
    }
}
