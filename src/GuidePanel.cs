using UnityEngine;

/// <summary>
/// Modal tutorial panel: the game is paused for as long as this panel exists.
/// </summary>
public class GuidePanel : MonoBehaviour
{
    public GameObject okBtn;
    
    protected void Awake()
    {
        Time.timeScale = 0f;

        UIEventListener.Get(okBtn).onClick = didPressOkBtn;

    }

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Restores normal time when the panel goes away.
    /// </summary>
    protected void OnDestroy()
    {
        Time.timeScale = 1f;
    }

    void didPressOkBtn(GameObject btn)
    {
        Destroy(gameObject);
    }

}
