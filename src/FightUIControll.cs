using System.Collections.Generic;

public class BossData
{
    public int id;
    public int level;
}

/// <summary>
/// The battle's results screen data, filled by the battle (not in this project).
/// </summary>
public class FightUIControll
{
    static FightUIControll instance = new FightUIControll();

    public int StarNum;
    public List<BossData> BossList = new List<BossData>();

    public static FightUIControll getInstance()
    {
        return instance;
    }

    public int GetStarNum()
    {
        return StarNum;
    }

    public List<BossData> GetBossList()
    {
        return BossList;
    }
}
