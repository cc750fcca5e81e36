using UnityEngine;

/// <summary>
/// Modal tutorial panel: the game is paused for as long as any such panel exists.
/// </summary>
public class GuidePanel : MonoBehaviour
{
    public GameObject okBtn;
    static int shownCount;
    
    protected void Awake()
    {
        shownCount++;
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
    /// Restores normal time when the last panel goes away.
    /// </summary>
    protected void OnDestroy()
    {
        if (--shownCount == 0) Time.timeScale = 1f;
    }

    void didPressOkBtn(GameObject btn)
    {
        Destroy(gameObject);
    }

}
