using UnityEngine;

/// <summary>
/// Tells the player the coins are too few; okBtn closes it.
/// </summary>
public class CoinNotEnough : MonoBehaviour
{
    public GameObject okBtn;

    protected void Awake()
    {
        UIEventListener.Get(okBtn).onClick = didPressOkBtn;
    }

    void didPressOkBtn(GameObject btn)
    {
        Destroy(gameObject);
    }
}
