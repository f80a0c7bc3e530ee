// Stand-in for NGUI, the UI toolkit the screens are built with: the widgets whose values the screens set,
// and UICamera's event delivery. There is no drawing: a widget only holds what it would show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIAtlas : MonoBehaviour { }

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color, effectColor;
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
    public UIAtlas atlas;
    public int height;

    // Sizes the widget to its sprite; with no art loaded the size stays as it is.
    public void MakePixelPerfect() { }
}

public class UIButton : MonoBehaviour
{
    public string normalSprite = "";
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight;
}

public class UIGrid : MonoBehaviour
{
    public List<Transform> GetChildList() => transform.children.ToList();

    public void AddChild(Transform trans, bool sort)
    {
        trans.parent = transform;
        if (sort) transform.children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
    }
}

public static class UICamera
{
    // Sends funcName to the nearest object, from go up through its parents, that has a handler of
    // that name; the handler gets go (and obj, when given). A click ("OnClick") on an object that is not
    // active in the hierarchy is refused, as on a screen. False when refused or unhandled.
    public static bool Notify(GameObject go, string funcName, object obj)
    {
        if (funcName == "OnClick" && !go.activeInHierarchy) return false;
        object[] args = obj == null ? new object[] { go } : new object[] { go, obj };
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (Component c in t.gameObject.components.ToList())
                if (c.send(funcName, args)) return true;
        return false;
    }
}
