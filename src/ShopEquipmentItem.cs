/*
 * Shows one piece of shop equipment as on sale, selected or sold out by switching containers and
 * the background sprite. A tap on the on-sale container clears the selection through
 * EquipmentSceneController, highlights this entry and asks the controller to show the comparison
 * for equipmentId.
 */
using UnityEngine;

/// <summary>
/// 商店里的装备
/// </summary>
public class ShopEquipmentItem : MonoBehaviour
{
    public UISprite itemLevel;
    public UISprite itemImg;
    public UILabel nameLabel;
    public UILabel coinLabel;
    public UISprite widgeBgImg;
    //UI
    public GameObject onSaleContainer;          //在售状态容器
    public GameObject soldOutContainer;        //已售罄状态容器

    public int equipmentId = 0;
    public ShopEquipmentItemStatus shopEquipmentItemStatus = ShopEquipmentItemStatus.OnSale;

    public EquipmentSceneController equipmentSceneController;

    protected void Awake()
    {
        // Only the on-sale container listens for taps, so once soldOut hides it the entry can no
        // longer be selected.
        UIEventListener.Get(onSaleContainer).onClick = didPressSelect;
    }

    private void didPressSelect(GameObject btn)
    {
        // The other entries are cleared first, and then this one is highlighted and marked
        // OnSaleSelected.
        equipmentSceneController.resetShopEquipmentItemSelectedStatus();
        widgeBgImg.spriteName = "UI_ItemBgSelected";
        shopEquipmentItemStatus = ShopEquipmentItemStatus.OnSaleSelected;
        equipmentSceneController.switchToCompareNode(equipmentId);
    }


    /// <summary>
    /// 状态 售罄
    /// </summary>
    public void soldOut()
    {
        onSaleContainer.SetActive(false);
        soldOutContainer.SetActive(true);
        // Selling out also drops any selected highlight by setting the plain background.
        widgeBgImg.spriteName = "UI_ItemBg";
        shopEquipmentItemStatus = ShopEquipmentItemStatus.SoldOut;
    }

    /// <summary>
    /// 状态 在售
    /// </summary>
    public void reset()
    {
        onSaleContainer.SetActive(true);
        soldOutContainer.SetActive(false);
        widgeBgImg.spriteName = "UI_ItemBg";
        // reset returns the entry to unselected on-sale, so a selected entry loses its highlight
        // too.
        shopEquipmentItemStatus = ShopEquipmentItemStatus.OnSale;
    }

}
