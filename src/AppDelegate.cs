using UnityEngine;

public class AppDelegate : MonoBehaviour
{
    public static AppDelegate current;
    public bool appLoadingDone = false;     //起始场景是否加载完成
    public bool isPause = false;            //是否被中断

    void Awake()
    {
        // Set first so other objects can reach this instance through current during their own
        // setup.
        current = this;
        Application.targetFrameRate = 60;

        // Set the maximum size of Unity's cache system on disk 
        Caching.maximumAvailableDiskSpace = 1024 * 1024 * 200;
        CommonInfo.appPersistentDataPath = Application.persistentDataPath;

        // Set the Loom as a child of AppDelegate
        Loom loom = Loom.Current;
        // Parenting the Loom under this object ties its lifetime to the app object.
        loom.gameObject.transform.parent = gameObject.transform;

        GameCenterController.current.init();
    }
	
	// Application quit
	void OnApplicationQuit ()
	{
    Debug.Log ("app will quit");
	}

    // Use this for initialization
    void Start()
    {
        Director.replaceScene("MenuScene");

    }

    // Update is called once per frame
    void Update()
    {
        // Each Escape press creates a new QuitConfirm; nothing here stops several being stacked.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CommonUI.createUI<QuitConfirm>();
        }
    }


    /// <summary>
    /// 清理所有缓存
    /// </summary>
    public static void cleanAllCache()
    {
        UserData.cleanCache();
    }

}
