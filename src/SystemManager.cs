/*
 * Reports whether Unity sees any network at all, carrier data or local.
 */
using UnityEngine;

public class SystemManager
{
    public static bool isNetworkAvailable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
