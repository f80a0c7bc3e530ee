using LuaInterface;

/// <summary>
/// Base of the classes that read one row of an exported game table, xlsdata/ld_&lt;name&gt;.
/// </summary>
public class XlsDataBase
{
    // Kinds of reward: the numbers are ld_item's "type" column; roles are the ld_role rows.
    public enum ObjectType
    {
        E_Role = 0,
        E_Coin = 1,
        E_Diamond = 2,
        E_Item = 3,
    }

    protected LuaTable row;

    protected XlsDataBase(string name, int id)
    {
        row = getRow(name, id);
    }

    // The row as a table keyed by column, or null when there is none.
    public static LuaTable getRow(string name, int id)
    {
        return (LuaTable)LuaManager.callFunction("xlsdata/ld_" + name, "LuaData_" + name + ".getValueTable", id)[0];
    }
}
