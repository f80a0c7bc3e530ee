using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stack of open screens. Every push and pop posts "Msg_UIChange" with the names of the old and the
/// new top screen.
/// </summary>
public class UIController
{
    static List<UIBase> uiStack = new List<UIBase>();

    public static UIBase pushUI(string path, params object[] data)
    {
        string oldName = topName();
        GameObject obj = (GameObject)Object.Instantiate(AssetsManager.Load(path));
        obj.name = path.Substring(path.LastIndexOf('/') + 1);
        UIBase ui = obj.GetComponent<UIBase>();
        ui.Data = data.Length > 0 ? data : null;
        uiStack.Add(ui);
        UNotificationCenter.sharedNotificationCenter().postNotification("Msg_UIChange", oldName, obj.name);
        return ui;
    }

    public static void popUI()
    {
        string oldName = topName();
        Object.Destroy(uiStack[uiStack.Count - 1].gameObject);
        uiStack.RemoveAt(uiStack.Count - 1);
        UNotificationCenter.sharedNotificationCenter().postNotification("Msg_UIChange", oldName, topName());
    }

    // Replaces the top screen.
    public static void runUI(string path, params object[] data)
    {
        popUI();
        pushUI(path, data);
    }

    public static void clearUI()
    {
        foreach (UIBase ui in uiStack) Object.Destroy(ui.gameObject);
        uiStack.Clear();
    }

    static string topName()
    {
        return uiStack.Count > 0 ? uiStack[uiStack.Count - 1].gameObject.name : string.Empty;
    }
}
