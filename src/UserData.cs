using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's save. Loaded from its file on first use of current; a new player's data when there
/// is no file or it can't be read. Only ids, levels, flags and counts are kept: the tables give the
/// rest.
/// </summary>
[Serializable]
public class UserData : ISaveIntoFile
{
    private static UserData instance;

    public int coin;
    public int medal;
    public int adsCnt = AdsController.kAdsCntMax;
    public double adsCdStartTime;
    public int stageInUse = 11000;
    public int stageLevel = 1;
    public int skinInUse = 100001;
    // 0 = nothing worn: the slot's default item is shown.
    public int headEquip;
    public int bodyEquip;
    public int handEquip;
    public int shoeEquip;
    public List<StageInfo> stageList = new List<StageInfo>();
    public List<SkinInfo> skinList = new List<SkinInfo>();
    public List<SupplyInfo> supplyList = new List<SupplyInfo>();
    public List<PropInfo> inventoryList = new List<PropInfo>();
    public List<EquipmentInfo> shopEquipmentList = new List<EquipmentInfo>();

    public static UserData current
    {
        get
        {
            if (instance == null)
            {
                instance = newPlayer();
                // A readable file replaces the new player through serializableData.
                instance.deserialize();
            }
            return instance;
        }
    }

    static UserData newPlayer()
    {
        var ud = new UserData();
        foreach (Hashtable row in StageManager.sharedManager().dataList)
        {
            ud.stageList.Add(new StageInfo(row.intForKey("stageId")));
        }
        foreach (Hashtable row in SkinManager.sharedManager().dataList)
        {
            ud.skinList.Add(new SkinInfo(row.intForKey("skinId")));
        }
        foreach (Hashtable row in SupplyManager.sharedManager().dataList)
        {
            ud.supplyList.Add(new SupplyInfo(row.intForKey("supplyId")));
        }
        foreach (Hashtable row in PropManager.sharedManager().dataList)
        {
            ud.inventoryList.Add(new PropInfo(row.intForKey("propId")));
        }
        ud.stageList[0].unlock = true;
        ud.skinList[0].unlock = true;
        return ud;
    }

    public void saveIntoFile()
    {
        this.serialize();
    }

    /// <summary>
    /// Deletes the save; the next use of current starts a new player.
    /// </summary>
    public static void cleanCache()
    {
        current.deleteFile();
        instance = null;
    }

    public object serializableData
    {
        get { return this; }
        set { instance = (UserData)value; }
    }

    public string getFilePath()
    {
        string directoryPath = Application.persistentDataPath + "/UserCache/";
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
        return directoryPath + "UserData";
    }
}
