using System;
using System.Collections;

/// <summary>
/// Typed reads of table rows and notification payloads. A missing key or a value of another kind
/// gives the default.
/// </summary>
public static class HashtableExtensions
{
    public static int intForKey(this Hashtable t, string key, int defaultValue = 0)
    {
        object v = t[key];
        return isNumber(v) ? Convert.ToInt32(v) : defaultValue;
    }

    public static float floatForKey(this Hashtable t, string key, float defaultValue = 0f)
    {
        object v = t[key];
        return isNumber(v) ? Convert.ToSingle(v) : defaultValue;
    }

    public static string strForKey(this Hashtable t, string key, string defaultValue = "")
    {
        object v = t[key];
        return v != null ? v.ToString() : defaultValue;
    }

    public static bool boolForKey(this Hashtable t, string key, bool defaultValue)
    {
        object v = t[key];
        return v is bool ? (bool)v : defaultValue;
    }

    /// <summary>
    /// An enum T also takes the int that the table holds.
    /// </summary>
    public static T valueForKey<T>(this Hashtable t, string key, T defaultValue)
    {
        object v = t[key];
        return (v is T || (v is int && typeof(T).IsEnum)) ? (T)v : defaultValue;
    }

    static bool isNumber(object v)
    {
        return v is int || v is float || v is long || v is double;
    }
}
