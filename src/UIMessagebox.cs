using System;
using UnityEngine;

/// <summary>
/// Message box ("common/ui_messagebox"): a text, a title and the buttons Button0 and Button1. A button
/// calls the callback with its index; true, or no callback, closes the box, while false leaves the
/// screens as the callback set them.
/// </summary>
public class UIMessagebox : UIBase
{
    static UIMessagebox current;
    protected Func<int, bool> callback;

    public static void Show(string text, string title = "", string extra = "")
    {
        current = (UIMessagebox)UIController.pushUI("common/ui_messagebox");
        current.transform.FindChild("Anchor_center/Label_text").GetComponent<UILabel>().text = text;
        current.transform.FindChild("Anchor_center/Label_title").GetComponent<UILabel>().text = title;
        current.transform.FindChild("Anchor_center/Label_extra").GetComponent<UILabel>().text = extra;
    }

    public static void setButtonNum(int num)
    {
        current.transform.FindChild("Anchor_center/Button1").gameObject.SetActive(num > 1);
    }

    public static void setCallBack(Func<int, bool> cb)
    {
        current.callback = cb;
    }

    public override void onButtonClick(GameObject button)
    {
        int index = Array.IndexOf(new string[] { "Button0", "Button1" }, button.name);
        if (index >= 0 && (callback == null || callback(index)))
        {
            UIController.popUI();
        }
    }
}
