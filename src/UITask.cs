/// <summary>
/// The daily task screen ("task/ui_task"); its list is filled by the larger game.
/// </summary>
public class UITask : UIBase
{
    public static TableView script;

    void Start()
    {
        script = transform.FindChild("list_task").GetComponent<TableView>();
    }
}
