using System.IO;
using UnityEngine;

/// <summary>
/// The player's saved data: one JSON file a key in the data folder. The Lua modules of localdata save and
/// read their tables through it.
/// </summary>
public class LocalDataManager
{
    public static bool haveKey(string key)
    {
        return File.Exists(path(key));
    }

    public static void save(string key, NLua.LuaTable table)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(path(key), LuaManager.toJson(table));
    }

    // The saved table, or nil when there is none.
    public static object read(string key)
    {
        return haveKey(key) ? LuaManager.fromJson(File.ReadAllText(path(key))) : null;
    }

    static string path(string key)
    {
        return Path.Combine(Application.persistentDataPath, key + ".json");
    }
}
