using System;
using UnityEngine;

/// <summary>
/// Shows a new role ("common/ui_rolereward"); the callback set last runs when it closes.
/// </summary>
public class UIRoleReward : UIBase
{
    static Func<int, bool> callback;

    public static void setCallBack(Func<int, bool> cb)
    {
        callback = cb;
    }

    public override void onButtonClick(GameObject button)
    {
        if (button.name == "Button_close")
        {
            UIController.popUI();
            Func<int, bool> cb = callback;
            callback = null;
            if (cb != null)
            {
                cb(0);
            }
        }
    }
}
