using UnityEngine;

/// <summary>
/// Analytics events; no analytics service is reached here, so they are logged.
/// </summary>
public class ReYunSDKController
{
    public static ReYunSDKController current = new ReYunSDKController();

    public void trackEvent(string eventName)
    {
        Debug.Log("ReYunSDKController=> trackEvent " + eventName);
    }
}
