using UnityEngine;

/// <summary>
/// Base of every screen: the data it was opened with and the handler of its buttons.
/// </summary>
public class UIBase : MonoBehaviour
{
    // Null when the screen is opened with no data.
    public object[] Data;

    public virtual void onButtonClick(GameObject button)
    {
    }

    // NGUI delivers here a click on any object of the screen that no nearer handler takes.
    void OnClick(GameObject button)
    {
        onButtonClick(button);
    }
}
