/*
 * Loads a skill row: its kind from "type" and its bonus from "value". An unlisted type number
 * still casts, as an unnamed SkillType.
 */
using SimpleFramework;

public class DataSkill : XlsDataBase
{
    public enum SkillType
    {
        E_Score = 1,
        E_Coin = 2,
    }

    public SkillType SType;
    // A fraction: 0.1 adds 10%.
    public float Value;

    public DataSkill(int id) : base("skill", id)
    {
        SType = (SkillType)Util.Int(row["type"]);
        Value = Util.Float(row["value"]);
    }
}
