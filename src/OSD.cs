using UnityEngine;

/// <summary>
/// A short hint on screen: a label named "OSD" that goes away after 2 s.
/// </summary>
public static class OSD
{
    public static void showHintOsd(string text)
    {
        var go = new GameObject("OSD");
        go.AddComponent<UILabel>().text = text;
        Object.Destroy(go, 2f);
    }
}
