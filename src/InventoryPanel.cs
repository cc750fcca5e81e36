/*
 * Fills a grid with one InventoryItem for each usable entry in the user's inventory list.
 * resetInterval lets callers clear every item's cooldown at once.
 */
using UnityEngine;

public class InventoryPanel : MonoBehaviour
{
    public UIGrid container;
    public GameObject itemPrefab;

    // Use this for initialization
    void Start () {

        showList();
    }
	
	// Update is called once per frame
	void Update () {

    }

    void showList()
    {
        var datas = UserData.current.inventoryList;

        // The template is switched on only while cloning, so the copies start active while the
        // template itself stays hidden.
        itemPrefab.SetActive(true);

        for(int i=0; i<datas.Count; i++)
        {
            var info = datas[i];

            if(!info.canUse)
            {
                continue;
            }

            var obj = NGUITools.AddChild(container.gameObject, itemPrefab);

            var item = obj.GetComponent<InventoryItem>();
            if (item != null)
            {
                item.propInfo = info;
                item.refresh();
            }
        }

        itemPrefab.SetActive(false);

        container.Reposition();

        
    }

    public void resetInterval()
    {
        InventoryItem[] items = container.GetComponentsInChildren<InventoryItem>();

        foreach (var item in items)
        {
            // A zero fill lets didClickItem use the item right away.
            item.cdMask.fillAmount = 0f;
        }
    }
}
