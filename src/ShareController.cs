/*
 * Each public share method passes a target tag ("session", "timeline" or "facebook") to
 * shareImage, which writes the image as a PNG to one fixed file and hands the path and tag to the
 * activity's shareImage call. activity() looks up UnityPlayer.currentActivity again on every call.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Sharing through the Android activity: the image is written as a PNG and its path handed on.
/// </summary>
public class ShareController
{
    public static ShareController current = new ShareController();

    public bool isWechatInstalled()
    {
        return activity().Call<bool>("isWechatInstalled");
    }

    public void shareToWechatSession(Texture2D image)
    {
        shareImage(image, "session");
    }

    public void shareToWechatTimeline(Texture2D image)
    {
        shareImage(image, "timeline");
    }

    public void shareToFacebook(Texture2D image)
    {
        shareImage(image, "facebook");
    }

    public void showShareMenu()
    {
        CommonUI.createUI<ShareMenu>();
    }

    void shareImage(Texture2D image, string target)
    {
        string path = Application.persistentDataPath + "/share.png";
        // Every share writes to this same share.png, so a later share replaces the earlier image.
        File.WriteAllBytes(path, image.EncodeToPNG());
        activity().Call("shareImage", path, target);
    }

    AndroidJavaObject activity()
    {
        return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    }
}
