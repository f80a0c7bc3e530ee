public class SceneDefine
{
    public const int SCENE_BATTLE = 2;
}

/// <summary>
/// Scene 1 is the home scene, 2 the battle (not in this project). A scene change closes every screen,
/// then opens the listed ones; the home scene opens "homepage/ui_home" when none are listed.
/// </summary>
public class SceneController
{
    public static int CurrentScene;

    public static void replaceScene(int sceneId, params string[] uis)
    {
        UIController.clearUI();
        CurrentScene = sceneId;
        if (sceneId == 1 && uis.Length == 0)
        {
            uis = new string[] { "homepage/ui_home" };
        }
        foreach (string ui in uis)
        {
            UIController.pushUI(ui);
        }
    }
}
