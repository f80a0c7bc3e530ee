// Stand-in for iTween, the tweening library: Hash builds the argument table, and RotateBy applies the
// whole rotation at once, as there are no frames to spread it over.
using System.Collections;
using UnityEngine;

public class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        target.transform.localEulerAngles += (Vector3)args["amount"];
    }
}
