using System;

/// <summary>
/// A skin and whether the player owns it. Texts and prices come from the Skin table.
/// </summary>
[Serializable]
public class SkinInfo
{
    public int skinId;
    public bool unlock;

    public SkinInfo(int skinId)
    {
        this.skinId = skinId;
    }

    public string skinName { get { return SkinManager.sharedManager().getName(skinId); } }
    public string description { get { return SkinManager.sharedManager().getDescription(skinId); } }
    public int unlockPrice { get { return SkinManager.sharedManager().getUnlockPrice(skinId); } }
    public int unlockRmb { get { return SkinManager.sharedManager().getUnlockRmb(skinId); } }
}
