/// <summary>
/// Reads the "Equipment" table through the CSVManager base, using "equipmentId" as the id column,
/// and is reached as one shared instance through sharedManager. Each getter finds the row with
/// getDataInfo and returns one column. When the id is unknown, the integer stats (unlock price,
/// rmb, hp, speed, agility, mechanic, luck) return 0, the quality returns white, the slot returns
/// head and the icon returns an empty string. The quality and slot cells are parsed into enums
/// through valueForKey with those same fallbacks as defaults. The icon cell is passed through
/// Localization, so the sprite name it yields can differ by language.
/// </summary>
public class EquipmentManager : CSVManager<EquipmentManager> {
    
    public EquipmentManager() : base() {

    }

    protected override void initKey() {
        filePath = "Equipment";
        keyDataId = "equipmentId";
    }

    public int getPrice(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return 0;

        return dataInfo.intForKey("unlockPrice");
    }

    public int getRmb(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return 0;

        return dataInfo.intForKey("rmb");
    }

    public kQuality getQuality(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return kQuality.white;
        
        return dataInfo.valueForKey<kQuality>("quality", kQuality.white);
    }

    public kEquipSlot getEquipSlot(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return kEquipSlot.head;
        
        return dataInfo.valueForKey<kEquipSlot>("equipSlot", kEquipSlot.head);
    }

    public int getHp(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return 0;

        return dataInfo.intForKey("hp");
    }

    public int getSpeed(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return 0;

        return dataInfo.intForKey("speed");
    }

    public int getAgility(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return 0;

        return dataInfo.intForKey("agility");
    }

    public int getMechanic(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return 0;

        return dataInfo.intForKey("mechanic");
    }

    public int getLuck(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return 0;

        return dataInfo.intForKey("luck");
    }

    public string getIcon(int equipmentId) {
        var dataInfo = getDataInfo(equipmentId);
        if (dataInfo == null)
            return string.Empty;

        var icon = dataInfo.strForKey("icon");
        return Localization.Get(icon);
    }
}
