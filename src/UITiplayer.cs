using UnityEngine;

/// <summary>
/// A short tip ("common/ui_tiplayer") over the screens, gone after two seconds.
/// </summary>
public class UITiplayer
{
    public static void Show(string text)
    {
        GameObject tip = (GameObject)Object.Instantiate(AssetsManager.Load("common/ui_tiplayer"));
        tip.name = "ui_tiplayer";
        tip.transform.FindChild("Label_tip").GetComponent<UILabel>().text = text;
        Object.Destroy(tip, 2f);
    }
}
