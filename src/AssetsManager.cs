/*
 * Loads an asset by its path under Unity's Resources folders.
 */
using UnityEngine;

public class AssetsManager
{
    public static Object Load(string path)
    {
        return Resources.Load(path);
    }
}
