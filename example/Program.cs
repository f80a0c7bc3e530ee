// The host's part: starts the game's classes (the Lua state, the network manager), opens the screen named
// on the command line by its prefab path with its data (ints, true/false, strings; name=value sets what a
// battle left, as the battle command does), then plays the commands read from standard input.
// After each command it runs a frame and prints the scene, the open screens, and the objects of the top
// screen and of the layers over it: path, shown or hidden, label text, sprite name.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

static class Program
{
    const string Commands = "commands: click <path> | touch <table> <cell> <path> | type <path> <text> | open <prefab> [data...] | "
        + "press <x> <y> | move <x> <y> | release | battle <field> <value> | battle boss <id>:<level> | frame";

    static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        if (args.Length == 0)
        {
            Console.WriteLine("usage: Example <prefab path> [data...]\n" + Commands);
            return;
        }
        LuaManager.Init();
        SimpleFramework.Manager.NetworkManager.getInstance();
        foreach (string arg in args.Skip(1).Where(a => a.Contains('='))) battle(arg.Split('=')[0], arg.Split('=')[1]);
        UIController.pushUI(args[0], args.Skip(1).Where(a => !a.Contains('=')).Select(parse).ToArray());
        show();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            show();
        }
    }

    static void run(string[] w)
    {
        GameObject top = Host.Roots.LastOrDefault(r => own<UIBase>(r) != null);
        switch (w[0])
        {
            case "click":
                click(top.transform.FindChild(w[1]).gameObject);
                break;
            case "touch":
                TableView table = top.GetComponentsInChildren<TableView>().First(t => t.gameObject.name == w[1]);
                click(table.getCellAtIndex(int.Parse(w[2])).FindChild(w[3]).gameObject);
                break;
            case "type":
                top.transform.FindChild(w[1]).GetComponent<UIInput>().value = string.Join(" ", w.Skip(2));
                break;
            case "open":
                UIController.pushUI(w[1], w.Skip(2).Select(parse).ToArray());
                break;
            case "press":
                Host.Press(float.Parse(w[1]), float.Parse(w[2]));
                break;
            case "move":
                Host.Move(float.Parse(w[1]), float.Parse(w[2]));
                break;
            case "release":
                Host.Release();
                break;
            case "battle":
                battle(w[1], w[2]);
                break;
            case "frame":
                break;
            default:
                Console.WriteLine(Commands);
                break;
        }
    }

    static void click(GameObject button)
    {
        if (!UICamera.Notify(button, "OnClick", null)) Console.WriteLine("click refused: " + button.name + " is hidden");
    }

    // Plays the battle's part: sets what a battle leaves (GameAttribute, FightUIControll) for the screens
    // after it; "boss" adds a boss beaten, as "id:level".
    static void battle(string name, string value)
    {
        if (name == "boss")
        {
            string[] boss = value.Split(':');
            FightUIControll.getInstance().BossList.Add(new BossData { id = int.Parse(boss[0]), level = int.Parse(boss[1]) });
            return;
        }
        object target = new object[] { typeof(GameAttribute), GameAttribute.gameAttribute, FightUIControll.getInstance() }
            .First(o => field(o, name) != null);
        FieldInfo f = field(target, name);
        f.SetValue(f.IsStatic ? null : target, Convert.ChangeType(parse(value), f.FieldType));
    }

    static FieldInfo field(object o, string name)
    {
        return o is Type t ? t.GetField(name, BindingFlags.Public | BindingFlags.Static) : o.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
    }

    static object parse(string s)
    {
        if (int.TryParse(s, out int i)) return i;
        if (bool.TryParse(s, out bool b)) return b;
        return s;
    }

    static void show()
    {
        Host.Frame();
        var roots = Host.Roots.ToList();
        var screens = roots.Where(r => own<UIBase>(r) != null).ToList();
        Console.WriteLine("scene " + SceneController.CurrentScene + " | screens: " + string.Join(" > ", screens.Select(s => s.name)));
        int from = screens.Count == 0 ? roots.Count : roots.IndexOf(screens.Last());
        foreach (GameObject root in roots.Skip(from))
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                string line = "  " + path(t) + (t.gameObject.activeInHierarchy ? "" : " (hidden)");
                UILabel label = own<UILabel>(t.gameObject);
                UISprite sprite = own<UISprite>(t.gameObject);
                if (label != null && label.text != "") line += " \"" + label.text + "\"";
                if (sprite != null && sprite.spriteName != "") line += " [" + sprite.spriteName + "]";
                Console.WriteLine(line);
            }
    }

    // The component on this object itself, without creating one as GetComponent would.
    static T own<T>(GameObject g) where T : Component => g.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject == g);

    static string path(Transform t) => t.parent == null ? t.name : path(t.parent) + "/" + t.name;
}
