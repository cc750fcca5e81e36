/*
 * Builds the coin-purchase screen. On Start it adds one IapCoinItem per IapCoinManager entry to
 * the scroll view and tracks the scene entry, and the back button pops this scene.
 */
using UnityEngine;

public class IapCoinSceneController : MonoBehaviour
{

    //UI
    public GameObject backBtn;
    public MyScrollView scrollview;
    public GameObject itemPrefab;

    [Header("Runtime")]
    public IapCoinItem detailItem;

    protected void Awake()
    {
        UIEventListener.Get(backBtn).onClick = didPressBackBtn;
        
    }

    // Use this for initialization
    void Start ()
    {
        showList();
        ReYunSDKController.current.trackEvent(TrackEventName.enterIapScene);
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    protected void OnDestroy()
    {
    }

    void showList()
    {
        // The template is switched on before cloning so that the AddChild clones are created
        // active, then switched off again afterwards.
        itemPrefab.SetActive(true);

        IapCoinManager mgr = IapCoinManager.sharedManager();
        // getDataNum() is read again on every pass; getId(i) maps the list position to a coin id.
        for(int i=0; i<mgr.getDataNum(); i++)
        {
            int id = mgr.getId(i);
            GameObject newItem = NGUITools.AddChild(scrollview.container.gameObject, itemPrefab);
            IapCoinItem item = newItem.GetComponent<IapCoinItem>();
            if (item != null)
            {
                item.coinId = id;
                // A clone without an IapCoinItem component stays in the list but gets no coinId
                // and no name.
                newItem.name = mgr.getName(id);
            }
        }
        itemPrefab.transform.SetAsLastSibling();
        // Hiding the template after the loop keeps only the clones visible when the scroll view
        // repositions.
        itemPrefab.SetActive(false);

        // 重新计算大小
        scrollview.reposition();
    }
    

    void didPressBackBtn(GameObject btn)
    {
        Director.popScene("IapCoinScene");
    }

}
