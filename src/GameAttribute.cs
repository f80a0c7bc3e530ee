/// <summary>
/// What a battle (not in this project) leaves for the screens after it.
/// </summary>
public class GameAttribute
{
    public static int StageId;
    public static int Distance;
    public static GameAttribute gameAttribute = new GameAttribute();

    public int RunScore;
    public int OtherScore;
    public int Coin;
    // The player's rank before the run.
    public int Rank;
    public int MonsterNum;
    public int BossNum;
    public bool isStageWin;
    public bool isTeachMode;
    public bool isIntact;
}
