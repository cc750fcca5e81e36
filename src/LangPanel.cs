/*
 * Builds the language list on Start by cloning one template row per language id into a grid. The
 * template is switched on only while it is being cloned, then hidden again.
 */
using UnityEngine;

public class LangPanel : MonoBehaviour {

    #region 公开属性
    public GameObject itemPrefab;
    public UIGrid container;
    #endregion

    #region 系统方法

	void Start () {
        showList();
	}
	
	void Update () {
	
	}
    #endregion

    #region 私有/保护 方法
    void showList() {
        // The clones copy the template's active state, so it must be active here for the new rows
        // to show.
        itemPrefab.SetActive(true);

        // The loop starts at kLangId.auto and stops before the integer value 11. Each row gets its
        // id before its own Start runs.
        for (kLangId langId = kLangId.auto; (int)langId < 11; ++langId) {
            var obj = NGUITools.AddChild(container.gameObject, itemPrefab);
            var item = obj.GetComponent<LangItem>();
            if (item != null) {
                item.langId = langId;
            }
        }

        itemPrefab.SetActive(false);

        // The grid arranges the new children only when Reposition is called.
        container.Reposition();
    }
    #endregion


}
