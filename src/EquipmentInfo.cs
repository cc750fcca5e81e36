using System;

/// <summary>
/// One tile of the saved equipment shop stock. Texts, price and quality come from the Equipment
/// table.
/// </summary>
[Serializable]
public class EquipmentInfo
{
    public int equipmentId;
    public ShopEquipmentItemStatus status;

    public EquipmentInfo(int equipmentId, ShopEquipmentItemStatus status)
    {
        this.equipmentId = equipmentId;
        this.status = status;
    }

    public string equipmentName { get { return EquipmentManager.sharedManager().getName(equipmentId); } }
    public string icon { get { return EquipmentManager.sharedManager().getIcon(equipmentId); } }
    public int price { get { return EquipmentManager.sharedManager().getPrice(equipmentId); } }
    public kQuality quality { get { return EquipmentManager.sharedManager().getQuality(equipmentId); } }
}
