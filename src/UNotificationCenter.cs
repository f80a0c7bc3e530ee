using System;
using System.Collections.Generic;

/// <summary>
/// Posts named messages to the callbacks observing them.
/// </summary>
public class UNotificationCenter
{
    static UNotificationCenter instance = new UNotificationCenter();
    Dictionary<string, List<Action<string, object[]>>> observers = new Dictionary<string, List<Action<string, object[]>>>();

    public static UNotificationCenter sharedNotificationCenter()
    {
        return instance;
    }

    public void addObserver(string msg, Action<string, object[]> callback)
    {
        if (!observers.ContainsKey(msg))
        {
            observers[msg] = new List<Action<string, object[]>>();
        }
        // A callback added twice is called twice.
        observers[msg].Add(callback);
    }

    public void removeObserver(string msg, Action<string, object[]> callback)
    {
        if (observers.ContainsKey(msg))
        {
            // Removes one registration; an unknown message or callback is ignored.
            observers[msg].Remove(callback);
        }
    }

    public void postNotification(string msg, params object[] param)
    {
        if (observers.ContainsKey(msg))
        {
            // Iterates a copy, so a callback may add or remove observers of this message while it
            // is being posted.
            foreach (Action<string, object[]> callback in observers[msg].ToArray())
            {
                callback(msg, param);
            }
        }
    }
}
