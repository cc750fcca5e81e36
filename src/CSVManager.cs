/*
 * Generic base for singletons that each read one CSV table into row hashtables and look up rows by
 * an integer id column. The type argument is the subclass itself, so the static instance holds one
 * fully built object of that subclass. The constructor calls the virtual initKey first so the
 * override can set filePath and keyDataId, and only then loads the table from filePath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CSVManager <T> where T : class,new() {

    public List<Hashtable> dataList;
    protected string filePath;
    protected string keyDataId;
    protected string keyName = "name";
    protected string keyDescription = "description";

    public CSVManager() {
        // The order is required: loadDataList reads filePath, which stays null until the override
        // of initKey assigns it.
        initKey();
        loadDataList();
    }

    public static T sharedManager() {
        return instance;
    }

    #region virtual
    protected virtual void initKey() {
        // The base version only logs an error, so a subclass that does not override it ends up
        // with no file path and no id column.
        Debug.LogError("CSVManager=> MUST OVERRIDE INITKEY");
    }
    #endregion

    private void loadDataList() {
        dataList = Utils.readCommonDataCSV(filePath);
    }

    public int getDataNum() {
        return dataList != null ? dataList.Count : 0;
    }

    //id -> idx
    public Hashtable getDataInfo(int dataId) {
        for (int i = 0; i < getDataNum(); ++i) {
            var dataInfo = dataList[i];
            var id = dataInfo.intForKey(keyDataId);
            if (id == dataId) {
                return dataInfo;
            }
        }
        return null;
    }

    //idx -> id
    public int getId(int idx)
    {
        var dataId = 0;
        // An index at or past the row count gives 0; for example, with 5 rows getId(5) returns 0.
        if (idx < getDataNum())
        {
            var dataInfo = dataList[idx];
            dataId = dataInfo.intForKey(keyDataId);
        }
        return dataId;
    }

    public string getName(int dataId) {
        var dataInfo = getDataInfo(dataId);
        if (dataInfo == null) {
            return "N/A";
        }
        var name = dataInfo.strForKey(keyName);
        // The name cell holds a localization key, and the displayed text comes from Localization.
        return Localization.Get(name);
    }

    public string getDescription(int dataId) {
        var dataInfo = getDataInfo(dataId);
        if (dataInfo == null) {
            return string.Empty;
        }
        var description = dataInfo.strForKey(keyDescription);
        return Localization.Get(description);
    }

    /// <summary>
    /// This is created the first time the closed generic type is used, and it runs the subclass
    /// constructor chain shown above.
    /// </summary>
    protected static T instance = new T();
}
