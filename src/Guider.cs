/*
 * Keeps one saved flag recording whether the guide has been completed, reachable through the
 * static current reference. On Awake it registers itself and loads the flag through the
 * ISaveIntoFile extension, which relies on serializableData and getFilePath. On destroy it writes
 * the flag back and clears current.
 */
using LitJson;
using System.IO;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Guider : MonoBehaviour, ISaveIntoFile
{
    public static Guider current = null;
    public GuideFlag flag;


    //------------------------------------------------------------------------
    #region 循环
    //------------------------------------------------------------------------
    protected void Awake()
    {
        current = this;
        ISaveIntoFileExtension.deserialize(this);
    }

    void Start()
    {

    }

    void Update()
    {
    }

    protected void OnDestroy()
    {
        ISaveIntoFileExtension.serialize(this);
        current = null;
    }
    #endregion

    //------------------------------------------------------------------------
    #region 保存
    //------------------------------------------------------------------------
    public object serializableData
    {
        get { return flag; }
        // A loaded value of any type other than GuideFlag throws on this cast, while null is
        // accepted.
        set { flag = (GuideFlag)value; }
    }

    public string getFilePath()
    {
        // The UserCache folder is created on demand, so each read or write of the save file has a
        // directory to use.
        string directoryPath = Application.persistentDataPath + "/UserCache/";
        if (!Directory.Exists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }

        string filePath = directoryPath + "Guide";
        return filePath;
    }
    #endregion

    //------------------------------------------------------------------------
    #region 定义
    //------------------------------------------------------------------------
    [System.Serializable]
    public class GuideFlag
    {
        public bool completeGuide = false;
    }

    #endregion
}
