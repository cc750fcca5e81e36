using System.Collections;

/// <summary>
/// What NotificationCenter hands to its observers.
/// </summary>
public class Notification
{
    public string name;
    public Hashtable userInfo;

    public Notification(string name, Hashtable userInfo)
    {
        this.name = name;
        this.userInfo = userInfo;
    }
}
