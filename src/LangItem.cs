/*
 * One row in the language picker, created and given its langId by LangPanel. It shows the
 * localized name of its language and marks the active one in black. Pressing it applies the
 * language, stores it in settings and closes the whole panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LangItem : MonoBehaviour {

    #region 公开属性
    public UILabel nameLabel;
    public GameObject selectBtn;

    public LangPanel panel;
    public kLangId langId;
    #endregion

    #region 系统方法
    protected void Awake () {
        UIEventListener.Get(selectBtn).onClick = didPressSelectBtn;
    }

    void Start() {
        // Formatting the enum gives its name, so kLangId.auto reads the key "ui_lang_auto". Start
        // runs after LangPanel has assigned langId, unlike Awake.
        nameLabel.text = Localization.Get(string.Format("ui_lang_{0}", langId));
        if (langId == LangController.current.curLangId) {
            nameLabel.color = Color.black;
        }
    }

    void Update() {

    }
    #endregion

    #region 私有/保护 方法

    void didPressSelectBtn(GameObject btn) {
        LangController.current.setLang(langId);
        // The choice is stored as the enum's integer so it can be restored on the next launch.
        Setting.setLang((int)langId);
        Destroy(panel.gameObject);
    }
    #endregion
}
