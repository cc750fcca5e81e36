/*
 * Tracks asset bundle downloads for the scene through a static current reference that is set in
 * Awake and cleared on destroy. The loadBundle coroutine reports download progress into
 * currentProgress and stores each finished bundle in the bundles dictionary by type. Static
 * helpers build a path under StreamingAssets and load a bundle synchronously from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BundleLoader : MonoBehaviour {

    #region 公开属性
    public static BundleLoader current;

    public float currentProgress;
    public bool loadSuccess;

    /// <summary>
    /// There is one bundle per type; loading the same type again replaces the stored entry.
    /// </summary>
    public Dictionary<kBundleType, AssetBundle> bundles = new Dictionary<kBundleType, AssetBundle>();
    #endregion

    #region 系统方法
    void Awake() {
        current = this;
    }

    void Start () {
	}

    protected void OnDestroy() {
        current = null;
    }
    
    #endregion

    #region 私有/保护 方法

    public void startLoading() {
    }

    IEnumerator loadBundles(IList<LitJson.JsonData> bundleList) {
        Debug.Log("AssetBundleLoader=> 资源包全部加载完成");
        currentProgress = 1.0f;
        loadSuccess = true;
     	yield break;
    }

    /// <summary>
    /// This is meant to be run with StartCoroutine; it yields once per frame until the request
    /// finishes, then logs the error or keeps the bundle.
    /// </summary>
    public IEnumerator loadBundle(kBundleType type, int version, string urlStr) {
        WWW www = new WWW(urlStr);
        while (!www.isDone) {
            // Progress runs from 0 to 1 and is overwritten on every frame, so parallel loads share
            // this one field.
            currentProgress = www.progress;
            Debug.Log("assetbundle loading progress: " + currentProgress);
            yield return 1;
        }
        if (www == null) {
            Debug.Log("asset bundle not found, response = null");
        }
        else if (www.error != null) {
            Debug.Log("asset bundle not found, error = " + www.error);
        } else {
            bundles[type] = www.assetBundle;
            Debug.Log("asset load success");
        }
    }

    #endregion

    #region 工具方法

    public static string GetBundlePathForLoadFromFile(string bundleName)
    {
        var basePath = Application.streamingAssetsPath;
        // For example, bundleName "ui" becomes the "ui" file inside the StreamingAssets folder,
        // joined with the platform's separator.
        return Path.Combine(basePath, bundleName);
    }

    public static AssetBundle LoadBundleFromStreamingAssets(string bundleName)
    {
        return AssetBundle.LoadFromFile(GetBundlePathForLoadFromFile(bundleName));
    }

    #endregion

    public const bool loadLocally = true;
}
