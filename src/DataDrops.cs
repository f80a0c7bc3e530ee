using System.Collections.Generic;
using LuaInterface;
using SimpleFramework;

public class DataDrop
{
    public int Id;
    public int Number;
    // Percent chance of dropping.
    public int Odds;
}

/// <summary>
/// A drop: its items, each with a number and a percent chance.
/// </summary>
public class DataDrops : XlsDataBase
{
    public List<DataDrop> Items = new List<DataDrop>();

    public DataDrops(int id) : base("drop", id)
    {
        LuaTable items = (LuaTable)row["items"];
        for (int i = 1; i <= items.Count; i++)
        {
            LuaTable item = (LuaTable)items[i];
            DataDrop drop = new DataDrop();
            drop.Id = Util.Int(item[1]);
            drop.Number = Util.Int(item[2]);
            drop.Odds = Util.Int(item[3]);
            Items.Add(drop);
        }
    }

    public DataDrop getItemAtIndex(int index)
    {
        return Items[index];
    }

    public int getItemCount()
    {
        return Items.Count;
    }

    // Each item drops by its own chance.
    public List<DataDrop> Random()
    {
        return Items.FindAll(item => GamePlugin.Random(0, 100) < item.Odds);
    }
}
