/*
 * Picks the publishing channel from the platform the game runs on. iOS players get the App Store
 * value and Android players the TapTap or Google Play value. Every other platform, the editor
 * included, keeps the editor default.
 */
using LitJson;
using UnityEngine;

public class PublishController : MonoBehaviour
{
    //------------------------------------------------------------------------
    #region 循环
    //------------------------------------------------------------------------
    void Start()
    {

    }

    void Update()
    {

    }
    #endregion

    /// <summary>
    /// Static, so callers need no instance, and each call re-reads Application.platform.
    /// </summary>
    public static kPublisher getPublisher(){
        kPublisher publisher = kPublisher.editor;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            publisher = kPublisher.iOSAppStore;
        }
        else if(Application.platform == RuntimePlatform.Android){
            // isMelvoNex always returns true here, so Android builds always pick androidTaptap and
            // the Google Play branch is never taken.
            if(isMelvoNex()){
                publisher = kPublisher.androidTaptap;
            }else{
                publisher = kPublisher.androidGooglePlay;
            }
        }
        return publisher;
    }

    public static bool isMelvoNex(){
    	return true;
    }
}
