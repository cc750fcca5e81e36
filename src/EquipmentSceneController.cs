/*
 * Runs the equipment shop scene: four panels show what the player wears in each slot, and a grid
 * of shop tiles shows the stock saved in UserData.shopEquipmentList. Tiles are built in stock
 * order and kept in shopEquipmentList, so a tile's index is its stock entry's index. Picking a
 * tile leads to switchToCompareNode, which swaps the wearing view for a side-by-side view of the
 * slot's current item and the offered item. Buying equips the offered item, takes its price, marks
 * the stock entry and the tile sold out, and saves. Refreshing costs refreshPrice coins, rolls new
 * stock and rebuilds every tile.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;

public class EquipmentSceneController : MonoBehaviour {

    public GameObject buyBtn;
    public UILabel buyLabel;
    public GameObject backBtn;
    public GameObject refreshBtn;
    public GameObject shopListContainer;
    public GameObject shopEquipmentItemPrefab;

    public GameObject playerHeadEquip;
    public GameObject playerBodyEquip;
    public GameObject playerHandEquip;
    public GameObject playerShoeEquip;

    public GameObject myEquipNode;
    public GameObject compareNode;

    public PlayerEquipmentItem playerOldItem;
    public PlayerEquipmentItem playerNewItem;
    public UILabel coinLabel;
    public UILabel myEquipmentLabel;

    /// <summary>
    /// Tile controllers in the same order as UserData.current.shopEquipmentList; buying relies on
    /// that match.
    /// </summary>
    private List<ShopEquipmentItem> shopEquipmentList;
    /// <summary>
    /// Coins charged by didRefreshShopList for a new stock roll.
    /// </summary>
    private int refreshPrice = 50;

    protected void Awake()
    {
        UIEventListener.Get(buyBtn).onClick = didPressBuyBtn;
        UIEventListener.Get(backBtn).onClick = didPressBackBtn;
        UIEventListener.Get(refreshBtn).onClick = didRefreshShopList;
        myEquipmentLabel.text = Localization.Get("ui_myEquipment");
        buyLabel.text = Localization.Get("ui_buy");

        shopEquipmentList = new List<ShopEquipmentItem>(8);
    }

	// Use this for initialization
	void Start () {
        // Builds tiles only when the list holds none.
        if(shopEquipmentList.Count == 0)
        {
            initShopList();
        }
        resetShopEquipmentItemSelectedStatus();
        initPlayEquipList();

        ReYunSDKController.current.trackEvent(TrackEventName.enterEquipmentScene);
    }

    private void initPlayEquipList()
    {
        PlayerEquipmentItem playerHeadEquipController = playerHeadEquip.GetComponent<PlayerEquipmentItem>();
        // A saved id of 0 means nothing is worn in the slot, so a fixed default item id is shown
        // instead; the other three slots work the same way.
        int playerHeadEquipId = UserData.current.headEquip != 0 ? UserData.current.headEquip : 500000;
        populatePlayerEquipment(playerHeadEquipId, playerHeadEquipController);

        PlayerEquipmentItem playerBodyEquipController = playerBodyEquip.GetComponent<PlayerEquipmentItem>();
        int playerBodyEquipId = UserData.current.bodyEquip != 0 ? UserData.current.bodyEquip : 500001;
        populatePlayerEquipment(playerBodyEquipId, playerBodyEquipController);

        PlayerEquipmentItem playerHandEquipController = playerHandEquip.GetComponent<PlayerEquipmentItem>();
        int playerHandEquipId = UserData.current.handEquip != 0 ? UserData.current.handEquip : 500002;
        populatePlayerEquipment(playerHandEquipId, playerHandEquipController);

        PlayerEquipmentItem playerShoeEquipController = playerShoeEquip.GetComponent<PlayerEquipmentItem>();
        int playerShoeEquipId = UserData.current.shoeEquip != 0 ? UserData.current.shoeEquip : 500003;
        populatePlayerEquipment(playerShoeEquipId, playerShoeEquipController);

        myEquipNode.SetActive(true);
        compareNode.SetActive(false);
    }

    /// <summary>
    /// Fills one equipment panel from the CSV-backed EquipmentManager; name and description come
    /// back as localization keys and are translated here. The id stored on the panel is what
    /// switchToCompareNode and didPressBuyBtn read back.
    /// </summary>
    private void populatePlayerEquipment(int equipmentId, PlayerEquipmentItem item)
    {
        EquipmentManager em = CSVManager<EquipmentManager>.sharedManager();

        item.equipmentId = equipmentId;
        string nameStr = em.getName(equipmentId);
        item.nameLabel.text = Localization.Get(nameStr);
        string descriptionStr = em.getDescription(equipmentId);
        item.attributeLabel.text = Localization.Get(descriptionStr);
        kQuality quality = em.getQuality(equipmentId);
        item.itemLevel.spriteName = EquipmentLevelConvertor.sharedInstance().parse(quality);
        item.itemImg.spriteName = em.getIcon(equipmentId);
    }

    void initShopList()
    {
        Debug.Log(UserData.current.shopEquipmentList == null || UserData.current.shopEquipmentList.Count == 0);
        // Saved stock is used when present; otherwise refreshShopList rolls eight items and saves
        // them before any tiles are built.
        List<EquipmentInfo> list = (UserData.current.shopEquipmentList != null && UserData.current.shopEquipmentList.Count != 0) ?  UserData.current.shopEquipmentList : refreshShopList();
        
        // The template is active only while cloning, so the new tiles start active, and it is
        // hidden again at the end.
        shopEquipmentItemPrefab.SetActive(true);
        
        list.ForEach((EquipmentInfo shopItem) => {
            GameObject childGO = NGUITools.AddChild(shopListContainer, shopEquipmentItemPrefab);
            ShopEquipmentItem childController = childGO.GetComponent<ShopEquipmentItem>();

            childController.equipmentSceneController = this;

            // Entries already sold show the sold-out state and get no name, price or id.
            if (shopItem.status == ShopEquipmentItemStatus.OnSale)
            {
                childController.reset();
                childController.nameLabel.text = Localization.Get(shopItem.equipmentName);
                childController.coinLabel.text = shopItem.price.ToString();
                childController.itemLevel.spriteName = EquipmentLevelConvertor.sharedInstance().parse(shopItem.quality);
                childController.itemImg.spriteName = shopItem.icon;
                childController.equipmentId = shopItem.equipmentId;
            }
            else
            {
                childController.soldOut();
            }
            // Sold-out tiles are added too, so indexes keep matching the saved stock.
            shopEquipmentList.Add(childController);

        });
        
        shopEquipmentItemPrefab.SetActive(false);

        UIGrid shopGrid = shopListContainer.GetComponent<UIGrid>();
        // Lays out the new children right away instead of waiting for the grid's own update.
        shopGrid.repositionNow = true;
        shopGrid.Reposition();
    }

    List<EquipmentInfo> refreshShopList()
    {
        List<EquipmentInfo> list = new List<EquipmentInfo>();
        // Rolls one random item for each shop slot index 0 to 7, each starting on sale.
        for (int i = 0; i < 8; ++i )
        {
            int randomEquipmentId = EquipmentRandomManager.sharedManager().getRandomEquipmentIdBySlotId(i);
            EquipmentInfo info = new EquipmentInfo(randomEquipmentId, ShopEquipmentItemStatus.OnSale);
            info.status = ShopEquipmentItemStatus.OnSale;
            list.Add(info);
        }
        // Replaces and saves the stock; callers that rebuild tiles read it back from UserData.
        UserData.current.shopEquipmentList = list;
        UserData.current.saveIntoFile();
        return list;
    }

    void didPressBuyBtn(GameObject btn)
    {
        // The offered item is the one loaded into the compare view by switchToCompareNode.
        int itemId = playerNewItem.equipmentId;
        int price = CSVManager<EquipmentManager>.sharedManager().getPrice(itemId);
        if(UserData.current.coin < price)
        {
            // With too few coins, only the popup is shown; nothing is equipped or charged.
            CommonUI.createUI<CoinNotEnough>(null, null);
            return;
        }
        kEquipSlot equipSlot = CSVManager<EquipmentManager>.sharedManager().getEquipSlot(itemId);
        GameObject equipedSlot = null;
        switch(equipSlot)
        {
            case kEquipSlot.head:
                UserData.current.headEquip = itemId;
                equipedSlot = playerHeadEquip;
                break;

            case kEquipSlot.body:
                UserData.current.bodyEquip = itemId;
                equipedSlot = playerBodyEquip;
                break;

            case kEquipSlot.hand:
                UserData.current.handEquip = itemId;
                equipedSlot = playerHandEquip;
                break;

            case kEquipSlot.shoe:
                UserData.current.shoeEquip = itemId;
                equipedSlot = playerShoeEquip;
                break;
            // An unknown slot leaves coins, gear and stock untouched.
            default:
                return;
        }
        PlayerEquipmentItem itemController = equipedSlot.GetComponent<PlayerEquipmentItem>();
        populatePlayerEquipment(itemId, itemController);

        // The new gear, this coin deduction and the sold-out mark below are all written by the
        // single save that follows.
        UserData.current.coin -= price;
        // Matches the saved stock entry by the tapped tile's place, as the tiles are built in stock
        // order, so a second tile of the same id marks its own entry.
        EquipmentInfo targetInfo = UserData.current.shopEquipmentList[shopEquipmentList.FindIndex((ShopEquipmentItem item)=> {
                return ShopEquipmentItemStatus.OnSaleSelected == item.shopEquipmentItemStatus;
            })];
        // Saved as sold out, so a later rebuild from the stored stock shows this tile as sold.
        targetInfo.status = ShopEquipmentItemStatus.SoldOut;
        UserData.current.saveIntoFile();

        // Updates the coin display after the deduction.
        MoneyNode.refresh();

        myEquipNode.SetActive(true);
        compareNode.SetActive(false);
        ShopEquipmentItem shopItemSeletedController = shopEquipmentList.Find((ShopEquipmentItem item) => {
                return ShopEquipmentItemStatus.OnSaleSelected == item.shopEquipmentItemStatus;
            });
        shopItemSeletedController.soldOut();

        ReYunSDKController.current.trackEvent(TrackEventName.buyEquipment);
    }

    void didRefreshShopList(GameObject btn)
    {
        // Same popup and early return as buying; the stock stays as it is.
        if(UserData.current.coin < refreshPrice)
        {
            CommonUI.createUI<CoinNotEnough>(null, null);
            return;
        }
        UserData.current.coin -= refreshPrice;
        UserData.current.saveIntoFile();
        MoneyNode.refresh();
        // The charge is saved first, then refreshShopList rolls and saves the new stock.
        refreshShopList();
        // The tile list and grid children are emptied before rebuilding, so the new tiles start
        // again at index 0, in step with the new stock.
        shopEquipmentList.Clear();
        NGUITools.DestroyChildren(shopListContainer.transform);
        initShopList();

        myEquipNode.SetActive(true);
        compareNode.SetActive(false);

        ReYunSDKController.current.trackEvent(TrackEventName.refreshEquipment);
    }

    void didPressBackBtn(GameObject btn)
    {
        Director.popScene("EquipmentScene");
    }

    public void resetShopEquipmentItemSelectedStatus()
    {
        shopEquipmentList.ForEach((ShopEquipmentItem item)=> {
                // Returns the selected tile to the plain on-sale state with the default
                // background; sold-out tiles are left alone.
                if(item.shopEquipmentItemStatus == ShopEquipmentItemStatus.OnSaleSelected)
                {
                    item.shopEquipmentItemStatus = ShopEquipmentItemStatus.OnSale;
                    item.widgeBgImg.spriteName = "UI_ItemBg";
                }
            });
    }

    public void switchToCompareNode(int equipmentId)
    {
        kEquipSlot equipSlot = CSVManager<EquipmentManager>.sharedManager().getEquipSlot(equipmentId);
        PlayerEquipmentItem oldEquipController = getPlayerEquipmentItemBySlot(equipSlot);
        // The old panel shows whatever id the slot's wearing panel holds, including the default id
        // for an empty slot.
        populatePlayerEquipment(oldEquipController.equipmentId, playerOldItem);
        populatePlayerEquipment(equipmentId, playerNewItem);

        // Shows the price of the offered item, the same value didPressBuyBtn charges.
        coinLabel.text = CSVManager<EquipmentManager>.sharedManager().getPrice(equipmentId).ToString();
        myEquipNode.SetActive(false);
        compareNode.SetActive(true);
    }

    /// <summary>
    /// Maps a slot to its wearing panel; any other slot value returns null.
    /// </summary>
    PlayerEquipmentItem getPlayerEquipmentItemBySlot(kEquipSlot equipSlot)
    {
        GameObject equipedSlot = null;
        switch(equipSlot)
        {
            case kEquipSlot.head:
                equipedSlot = playerHeadEquip;
                break;
            
            case kEquipSlot.body:
                equipedSlot = playerBodyEquip;
                break;
            
            case kEquipSlot.hand:
                equipedSlot = playerHandEquip;
                break;
            
            case kEquipSlot.shoe:
                equipedSlot = playerShoeEquip;
                break;
            default:
                return null;
        }
        return equipedSlot.GetComponent<PlayerEquipmentItem>();
    }
}
