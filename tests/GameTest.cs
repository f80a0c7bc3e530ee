using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's state is static (Lua state, screens, scene): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts the game on a fresh data folder, with no screen open.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected GameServer server;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        SceneController.replaceScene(0);
        foreach (GameObject root in Host.Roots) UnityEngine.Object.Destroy(root);
        LuaManager.Init();
        IAPPayment.getInstance().SetAnswerForTest(IAPPayment.PayRes.Fail);
        GameAttribute.gameAttribute = new GameAttribute();
        GameAttribute.StageId = 0;
        FightUIControll.getInstance().BossList.Clear();
    }

    public void Dispose()
    {
        server?.Stop();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }

    // Saved data as the game would have written it, before the game reads it.
    protected void Saved(string key, string json)
    {
        Directory.CreateDirectory(dataDir);
        File.WriteAllText(Path.Combine(dataDir, key + ".json"), json);
    }

    protected string SavedText(string key) => File.ReadAllText(Path.Combine(dataDir, key + ".json"));

    // The game server stand-in on a free port, and the game pointed at it.
    protected void StartServer()
    {
        server = new GameServer(0);
        LuaManager.Instance["config/gameconfig"].getTable("GameConfig")["serverport"] = server.Port;
    }

    protected static UIBase Open(string path, params object[] data)
    {
        UIBase ui = UIController.pushUI(path, data);
        Host.Frame();
        return ui;
    }

    // A click on the object at this path from its screen, e.g. "ui_setting/Button_sound"; false when refused.
    protected static bool Click(string path)
    {
        bool taken = UICamera.Notify(GameObject.Find(path), "OnClick", null);
        Host.Frame();
        return taken;
    }

    protected static bool Touch(string table, int cell, string button)
    {
        return Click(table + "/Cell" + cell + "/" + button);
    }

    protected static GameObject Find(string path) => GameObject.Find(path);

    protected static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    protected static string Sprite(string path) => GameObject.Find(path).GetComponent<UISprite>().spriteName;

    protected static bool Shown(string path) => GameObject.Find(path).activeInHierarchy;

    // The open screens, bottom to top.
    protected static string Screens => string.Join(" > ", Host.Roots.Where(r => r.GetComponentsInChildren<UIBase>().Any(u => u.gameObject == r)).Select(r => r.name));

    protected static LuaInterface.LuaTable Player => LuaManager.Instance["localdata/localplayerinfo"].getTable("LocalPlayerInfo");

    protected static int PlayerInt(string field) => SimpleFramework.Util.Int(Player[field]);

    // Registers the player with the server, as the ranking button does for a new player.
    protected static void Register()
    {
        Open("endlessmode/ui_endless");
        Click("ui_endless/Button_highscore");
        SceneController.replaceScene(0);
    }

    protected static int Item(int id) => SimpleFramework.Util.Int(LuaManager.callFunction("localdata/localitemlist", "LocalItemList.getItemNum", id)[0]);
}
