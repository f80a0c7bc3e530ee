using UnityEngine;

/// <summary>
/// The loading layer ("common/ui_loadinglayer") over the screens while the game waits on the server.
/// </summary>
public class UILoadingLayer
{
    static GameObject layer;

    public static void show(bool showMask)
    {
        if (layer == null)
        {
            layer = (GameObject)Object.Instantiate(AssetsManager.Load("common/ui_loadinglayer"));
            layer.name = "ui_loadinglayer";
        }
        layer.transform.FindChild("Sprite_mask").gameObject.SetActive(showMask);
    }

    public static void hide()
    {
        if (layer != null)
        {
            Object.Destroy(layer);
            layer = null;
        }
    }
}
