using System;

/// <summary>
/// A prop and how many the player owns. Price and cooldown come from the Prop table.
/// </summary>
[Serializable]
public class PropInfo
{
    public int propId;
    public int cnt;

    public PropInfo(int propId)
    {
        this.propId = propId;
    }

    public int price { get { return PropManager.sharedManager().getPrice(propId); } }
    public float useInterval { get { return PropManager.sharedManager().getDataInfo(propId).floatForKey("useInterval"); } }
    /// <summary>
    /// False for a saved prop that the table no longer has.
    /// </summary>
    public bool canUse { get { return PropManager.sharedManager().getDataInfo(propId) != null; } }
}
