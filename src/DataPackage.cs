/*
 * Loads one package row into fields, taken from the row the base class supplies for that table and
 * id: name, description, pay id, price with its currency kind, and reward id; Id keeps the number
 * it was built with.
 */
using SimpleFramework;

public class DataPackage : XlsDataBase
{
    public int Id;
    public string Name;
    public string Description;
    // -1 when it is not bought with real money.
    public int Payid;
    public int Price;
    // 1 diamonds, 2 coins.
    public int ValueType;
    public int RewardId;

    public DataPackage(int id) : base("package", id)
    {
        Id = id;
        Name = row["name"].ToString();
        Description = row["desc"].ToString();
        Payid = Util.Int(row["payid"]);
        Price = Util.Int(row["price"]);
        ValueType = Util.Int(row["valuetype"]);
        RewardId = Util.Int(row["reward"]);
    }
}
