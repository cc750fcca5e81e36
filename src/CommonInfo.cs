using UnityEngine;

/// <summary>
/// Paths. appPersistentDataPath is set by AppDelegate when the app starts.
/// </summary>
public static class CommonInfo
{
    public static string appPersistentDataPath;

    /// <summary>
    /// The image cache folder, created when missing; callers append the file name.
    /// </summary>
    public static string imageCachePath()
    {
        string path = (appPersistentDataPath ?? Application.persistentDataPath) + "/ImageCache/";
        System.IO.Directory.CreateDirectory(path);
        return path;
    }
}
