// Plug-in stand-in: the community NotificationCenter script, as the game's scripts call it. A default centre keeps
// observers by notification name and posts a Notification to each by SendMessage of that name.
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter : MonoBehaviour
{
    static NotificationCenter defaultCenter;

    readonly Dictionary<string, List<Component>> _observers = new Dictionary<string, List<Component>>();

    /// <summary>
    /// The centre lives on a "Default Notification Center" object of the current scene; a scene load destroys it and
    /// the next call makes a new one.
    /// </summary>
    public static NotificationCenter DefaultCenter()
    {
        if (!defaultCenter)
        {
            GameObject centerObject = new GameObject("Default Notification Center");
            defaultCenter = centerObject.AddComponent<NotificationCenter>();
        }
        return defaultCenter;
    }

    public void AddObserver(Component observer, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            Debug.Log("Null name specified for notification in AddObserver.");
            return;
        }
        if (!_observers.TryGetValue(name, out List<Component> list))
        {
            list = new List<Component>();
            _observers[name] = list;
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public void PostNotification(string name, object data)
    {
        PostNotification(new Notification(null, name, data));
    }

    public void PostNotification(Component sender, string name, object data)
    {
        PostNotification(new Notification(sender, name, data));
    }

    void PostNotification(Notification notification)
    {
        if (string.IsNullOrEmpty(notification.name))
        {
            Debug.Log("Null name sent to PostNotification.");
            return;
        }
        if (!_observers.TryGetValue(notification.name, out List<Component> list))
        {
            return;
        }
        // Destroyed observers are dropped; the rest receive the notification, whoever sent it.
        list.RemoveAll(observer => !observer);
        foreach (Component observer in list.ToArray())
        {
            if (observer)
            {
                observer.SendMessage(notification.name, notification, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

public class Notification
{
    public Component sender;
    public string name;
    public object data;

    public Notification(Component sender, string name, object data)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}
