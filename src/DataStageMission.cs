/*
 * Loads a stage mission row: its name and its reward id.
 */
using SimpleFramework;

public class DataStageMission : XlsDataBase
{
    public string Name;
    public int RewardId;

    public DataStageMission(int id) : base("stagemission", id)
    {
        Name = row["name"].ToString();
        RewardId = Util.Int(row["reward"]);
    }
}
