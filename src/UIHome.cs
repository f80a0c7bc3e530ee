/// <summary>
/// The home screen ("homepage/ui_home"); its content belongs to the larger game.
/// </summary>
public class UIHome : UIBase
{
    // 2 once today's sign-in is claimed.
    public static int SignState;
    public static bool bRandRole;
}
