using System.Collections.Generic;
using LitJson;

/// <summary>
/// Reads of LitJson values as the game's own helpers use them.
/// </summary>
public static class JsonDataExtensions
{
    public static IList<JsonData> ValueAsArray(this JsonData data)
    {
        var list = new List<JsonData>();
        for (int i = 0; i < data.Count; i++)
        {
            list.Add(data[i]);
        }
        return list;
    }

    public static int ValueAsInt(this JsonData data)
    {
        return (int)data;
    }
}
