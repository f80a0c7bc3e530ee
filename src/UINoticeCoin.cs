using System;

/// <summary>
/// Notice of too few coins ("homepage/ui_noticecoin"), with the buttons of a message box.
/// </summary>
public class UINoticeCoin : UIMessagebox
{
    public new void setCallBack(Func<int, bool> cb)
    {
        callback = cb;
    }
}
