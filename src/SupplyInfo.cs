using System;

/// <summary>
/// A supply at the player's level. Its values at that level come from the Supply table;
/// upgradePrice is the price of going from this level to the next.
/// </summary>
[Serializable]
public class SupplyInfo
{
    public int supplyId;
    public int level = 1;

    public SupplyInfo(int supplyId)
    {
        this.supplyId = supplyId;
    }

    public string supplyName { get { return SupplyManager.sharedManager().getName(supplyId); } }
    public string description { get { return SupplyManager.sharedManager().getDescription(supplyId); } }
    public int levelMax { get { return SupplyManager.sharedManager().getLevelMax(supplyId); } }
    public int upgradePrice { get { return SupplyManager.sharedManager().getUpgradePrice(supplyId, level); } }
    public int damage { get { return SupplyManager.sharedManager().getDamage(supplyId, level); } }
    public float duration { get { return SupplyManager.sharedManager().getDuration(supplyId, level); } }

    /// <summary>
    /// The owned prop that drops this supply (propId = supplyId + 10000), or null.
    /// </summary>
    public PropInfo getInventoryProp()
    {
        return UserData.current.inventoryList.Find(p => p.propId == supplyId + 10000);
    }
}
