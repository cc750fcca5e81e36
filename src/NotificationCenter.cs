using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Named notifications sent to every observer that added a callback for the name.
/// </summary>
public class NotificationCenter
{
    private static NotificationCenter defaultCenter = new NotificationCenter();

    private class Observer
    {
        public object owner;
        public string name;
        public Action<Notification> callback;
    }
    private List<Observer> observers = new List<Observer>();

    public static NotificationCenter DefaultCenter()
    {
        return defaultCenter;
    }

    public void addObserver(object owner, string name, Action<Notification> callback)
    {
        observers.Add(new Observer { owner = owner, name = name, callback = callback });
    }

    public void removeObserver(object owner)
    {
        observers.RemoveAll(o => o.owner == owner);
    }

    public void postNotification(string name, Hashtable userInfo)
    {
        var noti = new Notification(name, userInfo);
        // A copy, so callbacks may add or remove observers.
        foreach (var o in observers.FindAll(x => x.name == name))
        {
            o.callback(noti);
        }
    }
}
