/*
 * Holds one Lua state that Init must create before any other call. Modules are loaded through
 * require, their tables are read by global name and their functions are called with results
 * wrapped. The config and protocol lookups read the GameConfig and Protocol tables of their
 * modules. Messages and saved data both pass through writeJson and readJson, which turn Lua values
 * into JSON and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using NLua;
using UnityEngine;
using LuaTable = LuaInterface.LuaTable;

/// <summary>
/// The game's Lua state: the modules under lua/ load with require; their functions are called and their
/// tables read from here, and Lua tables reach C# as LuaInterface.LuaTable. The messages to the game
/// server and the saved data share one encoding, JSON: a table whose keys are 1..n is an array, any
/// other an object, whose integer keys come back as integers.
/// </summary>
public class LuaManager
{
    /// <summary>
    /// The indexer is an instance member, so this shared object serves chains like
    /// Instance["module"].getTable(...); all state sits in the static Lua state.
    /// </summary>
    public static LuaManager Instance = new LuaManager();
    /// <summary>
    /// Null until Init; every other method uses it.
    /// </summary>
    static Lua lua;
    // Chinese text stays readable in the saved files.
    static JsonWriterOptions jsonOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // Starts a new Lua state; the game does this once as it starts.
    public static void Init()
    {
        // A second Init drops the old state, so every module is required afresh in the new one.
        if (lua != null)
        {
            lua.Dispose();
        }
        lua = new Lua();
        lua.State.Encoding = Encoding.UTF8;
        // require searches only lua/ under the data folder, with ? replaced by the module name, so
        // "config/protocol" loads lua/config/protocol.lua.
        lua["package.path"] = Path.Combine(Application.dataPath, "lua", "?.lua");
        // A global LocalDataManager table lets Lua code call LocalDataManager.save(key, table) and
        // LocalDataManager.read(key).
        lua.NewTable("LocalDataManager");
        lua.RegisterFunction("LocalDataManager.save", typeof(LocalDataManager).GetMethod("save"));
        lua.RegisterFunction("LocalDataManager.read", typeof(LocalDataManager).GetMethod("read"));
    }

    // The module, loaded.
    public LuaManager this[string module]
    {
        get
        {
            // Lua's require loads a module once per state and returns at once after that;
            // returning this lets getTable follow.
            require(module);
            return this;
        }
    }

    public LuaTable getTable(string name)
    {
        // A global that is not a table makes the cast throw.
        return new LuaTable((NLua.LuaTable)lua[name]);
    }

    // Calls "fn" or "Table.fn" of the module and gives all its results.
    public static object[] callFunction(string module, string fn, params object[] args)
    {
        require(module);
        object[] results = lua.GetFunction(fn).Call(args);
        for (int i = 0; i < results.Length; i++)
        {
            // Tables come back in the LuaInterface form, so callers read them like other wrapped
            // tables.
            results[i] = LuaTable.wrap(results[i]);
        }
        return results;
    }

    public static object callFunctionWithOneParam(string module, string fn)
    {
        return callFunction(module, fn)[0];
    }

    public static object getConfigData(string key)
    {
        return LuaTable.wrap(Instance["config/gameconfig"].getTable("GameConfig").table[key]);
    }

    public static bool ConfigHaveKey(string key)
    {
        // Relies on getConfigData giving null for a key GameConfig lacks.
        return getConfigData(key) != null;
    }

    public static int getTableArrayCount(LuaTable table)
    {
        return table.Count;
    }

    public static int getProtoId(string name)
    {
        return SimpleFramework.Util.Int(protocol(name)["id"]);
    }

    public static string getProtoName(int id)
    {
        // A linear search of every message; the first name whose id matches is returned, and an
        // empty string when none does.
        foreach (KeyValuePair<object, object> message in Instance["config/protocol"].getTable("Protocol").table)
        {
            if (SimpleFramework.Util.Int(((NLua.LuaTable)message.Value)["id"]) == id)
            {
                return message.Key.ToString();
            }
        }
        return string.Empty;
    }

    // The message's fields, named in the protocol table, with these values.
    public static byte[] getLuaSendData(string name, params object[] args)
    {
        // "send" lists the field names in order, and args[i] pairs with fields[i + 1] because Lua
        // arrays start at 1: send {"uid", "name"} with (7, "a") gives {"uid":7,"name":"a"}. With
        // fewer args, the trailing fields are left out.
        LuaTable fields = (LuaTable)protocol(name)["send"];
        MemoryStream buffer = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, jsonOptions))
        {
            writer.WriteStartObject();
            for (int i = 0; i < args.Length; i++)
            {
                writer.WritePropertyName(fields[i + 1].ToString());
                writeJson(writer, args[i]);
            }
            writer.WriteEndObject();
        }
        // Disposing the writer flushes it into the buffer, so ToArray must come after the using
        // block.
        return buffer.ToArray();
    }

    public static LuaTable getLuaReceiveData(string name, byte[] data)
    {
        // The top JSON value must be an object or an array for the cast to hold.
        return (LuaTable)LuaTable.wrap(fromJson(Encoding.UTF8.GetString(data)));
    }

    public static string toJson(object value)
    {
        MemoryStream buffer = new MemoryStream();
        using (Utf8JsonWriter writer = new Utf8JsonWriter(buffer, jsonOptions))
        {
            writeJson(writer, value);
        }
        return Encoding.UTF8.GetString(buffer.ToArray());
    }

    public static object fromJson(string json)
    {
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            return readJson(document.RootElement);
        }
    }

    static void require(string module)
    {
        lua.GetFunction("require").Call(module);
    }

    static LuaTable protocol(string name)
    {
        return (LuaTable)Instance["config/protocol"].getTable("Protocol")[name];
    }

    // Functions and other values with no data are left out.
    static void writeJson(Utf8JsonWriter writer, object value)
    {
        if (value is string text)
        {
            writer.WriteStringValue(text);
        }
        else if (value is bool flag)
        {
            writer.WriteBooleanValue(flag);
        }
        else if (value is long || value is int)
        {
            writer.WriteNumberValue(Convert.ToInt64(value));
        }
        else if (value is double || value is float)
        {
            writer.WriteNumberValue(Convert.ToDouble(value));
        }
        else if (value is NLua.LuaTable table)
        {
            List<KeyValuePair<object, object>> entries = new List<KeyValuePair<object, object>>();
            foreach (KeyValuePair<object, object> entry in table)
            {
                // Values that derive from LuaBase are dropped unless they are tables; strings,
                // numbers and booleans are kept.
                if (!(entry.Value is LuaBase) || entry.Value is NLua.LuaTable)
                {
                    entries.Add(entry);
                }
            }
            // Keys are distinct, so this holds only for exactly 1..n. {10, 20, 30} gives
            // [10,20,30]; {[1]=10, [3]=30} has 2 entries and key 3 > 2, so it gives
            // {"1":10,"3":30}. An empty table gives [].
            bool array = entries.TrueForAll(entry => entry.Key is long key && key >= 1 && key <= entries.Count);
            if (array)
            {
                // Enumeration of a Lua table need not follow key order, so array entries are
                // sorted first.
                entries.Sort((a, b) => ((long)a.Key).CompareTo((long)b.Key));
                writer.WriteStartArray();
            }
            else
            {
                writer.WriteStartObject();
            }
            foreach (KeyValuePair<object, object> entry in entries)
            {
                if (!array)
                {
                    // Keys are written as text, so key 3 becomes "3", which readJson turns back
                    // into the integer 3.
                    writer.WritePropertyName(entry.Key.ToString());
                }
                writeJson(writer, entry.Value);
            }
            if (array)
            {
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteEndObject();
            }
        }
        else
        {
            // A top-level value of any other kind, such as null or a function, becomes JSON null.
            writer.WriteNullValue();
        }
    }

    static object readJson(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
            case JsonValueKind.Array:
                // The new table is made inside the current Lua state, so Init must have run.
                NLua.LuaTable table = (NLua.LuaTable)lua.DoString("return {}")[0];
                // Serves both as the array counter and as the out value of the key and number
                // parses.
                long index = 1;
                if (element.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        // Array items go to keys 1, 2, 3, ..., the Lua array form that writeJson
                        // turns back into an array.
                        table[(object)index++] = readJson(item);
                    }
                }
                else
                {
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // A name that parses as a long becomes an integer key ("3" gives 3, "-1"
                        // gives -1); any other name stays a string key.
                        table[long.TryParse(property.Name, out index) ? (object)index : property.Name] = readJson(property.Value);
                    }
                }
                return table;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                // Numbers that fit a long come back as long, the rest as double: 5 gives 5, 2.5
                // gives 2.5.
                return element.TryGetInt64(out index) ? (object)index : element.GetDouble();
            case JsonValueKind.True:
            case JsonValueKind.False:
                return element.GetBoolean();
            default:
                // JSON null comes back as null, that is, nil on the Lua side.
                return null;
        }
    }
}
