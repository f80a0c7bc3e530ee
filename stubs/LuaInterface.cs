// Stand-in for ulua's LuaInterface.LuaTable, handing on to NLua's table. Nested tables come back as
// LuaTable; Lua integers come back as long, other numbers as double.
namespace LuaInterface
{
    public class LuaTable
    {
        public readonly NLua.LuaTable table;

        public LuaTable(NLua.LuaTable table) { this.table = table; }

        public object this[string field]
        {
            get => wrap(table[field]);
            set => table[field] = value is LuaTable t ? t.table : value;
        }

        public object this[int index]
        {
            get => wrap(table[(object)(long)index]);
            set => table[(object)(long)index] = value is LuaTable t ? t.table : value;
        }

        public int Count => table.Keys.Count;

        public static object wrap(object value) => value is NLua.LuaTable t ? new LuaTable(t) : value;
    }
}

