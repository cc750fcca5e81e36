using UnityEngine;

/// <summary>
/// Asks before quitting: confirm quits the app, cancel closes the dialog.
/// </summary>
public class QuitConfirm : MonoBehaviour
{
    public GameObject confirmBtn;
    public GameObject cancelBtn;

    protected void Awake()
    {
        UIEventListener.Get(confirmBtn).onClick = didPressConfirmBtn;
        UIEventListener.Get(cancelBtn).onClick = didPressCancelBtn;
    }

    void didPressConfirmBtn(GameObject btn)
    {
        Application.Quit();
    }

    void didPressCancelBtn(GameObject btn)
    {
        Destroy(gameObject);
    }
}
