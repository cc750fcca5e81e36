/*
 * Result-sharing screen. Awake wires the three share buttons, hides the WeChat ones when WeChat is
 * not installed and widens the background to the screen's aspect ratio. Start fills the screenshot
 * and the stat labels from the scene controller. Each button reads the final render texture back
 * into a Texture2D and hands it to the matching ShareController method.
 */
using UnityEngine;

public class ShareMenu : MonoBehaviour
{
	public GameObject notCaptureNode;
	public GameObject wechatSessionBtn;
	public GameObject wechatTimelineBtn;
	public GameObject facebookBtn;
	public UISprite imageBg;
	public UITexture finalTexture;
	public UITexture screenShot;
	public UIPanel screenShotPanel;
	public UILabel timeLabel;
	public UILabel killLabel;
	public UILabel comboLabel;
	public UILabel levelLabel;

	// Use this for initialization
	protected void Awake () {
		UIEventListener.Get(wechatSessionBtn).onClick = didPressWechatSessionBtn;
		UIEventListener.Get(wechatTimelineBtn).onClick = didPressWechatTimelineBtn;
		UIEventListener.Get(facebookBtn).onClick = didPressFacebookBtn;
		
		if (!ShareController.current.isWechatInstalled())
		{
			wechatSessionBtn.SetActive(false);
			wechatTimelineBtn.SetActive(false);
		}

		// Keeps the background's height and sets its width from the screen aspect. For example,
		// height 640 on a 1920×1080 screen gives floor(640 × 1.777…) = 1137.
		imageBg.width = Mathf.FloorToInt(imageBg.height * ((float)Screen.width / (float)Screen.height));
		Debug.LogFormat("imageBg width = {0}", imageBg.width);
	}
	
	// Use this for initialization
	void Start () {
		MainSceneController owner = MainSceneController.current;
		screenShot.mainTexture = owner.screenShot;
		
		timeLabel.text = owner.gameTime.ToString();
		
		killLabel.text = owner.totalKill.ToString();
		
		comboLabel.text = owner.highCombo.ToString();
		
		levelLabel.text = string.Format("Lv. {0}", UserData.current.stageLevel);
		notCaptureNode.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	protected void OnDestroy()
	{
	}
	
	void didPressWechatSessionBtn(GameObject btn)
	{
		// The cast assumes finalTexture holds a RenderTexture; any other texture type throws
		// InvalidCastException.
		ShareController.current.shareToWechatSession(GetRTPixels((RenderTexture)finalTexture.mainTexture));
	}
	
	void didPressWechatTimelineBtn(GameObject btn)
	{
		ShareController.current.shareToWechatTimeline(GetRTPixels((RenderTexture)finalTexture.mainTexture));
	}

	void didPressFacebookBtn(GameObject btn)
	{
		ShareController.current.shareToFacebook(GetRTPixels((RenderTexture)finalTexture.mainTexture));
	}
	
	/// <summary>
	/// Blends the watermark over the background's bottom-left corner pixel by pixel, using the
	/// watermark's alpha as the weight, and writes the result into the background texture itself.
	/// </summary>
	Texture2D AddWatermark(Texture2D background, Texture2D watermark){
		int startX = 0;
		int startY = 0;
		
		for (int i = startX; i < watermark.width; i++) {
			for (int j = startY; j < watermark.height; j++) {
				Color bgColor = background.GetPixel(i, j);
				Color wmColor = watermark.GetPixel(i - startX, j - startY);
				Color final_color = Color.Lerp(bgColor, wmColor, wmColor.a/1.0f);
				background.SetPixel(i, j, final_color);
			}
		}
		
		background.Apply();
		return background;
	}
	
	/// <summary>
	/// RenderTexture.active is swapped in and then restored because ReadPixels copies from
	/// whichever render texture is currently active.
	/// </summary>
	public static Texture2D GetRTPixels(RenderTexture rt)   
	{  
		//  Remember currently active render texture   
		RenderTexture currentActiveRT = RenderTexture.active;   
		  
		// Set the supplied RenderTexture as the active one   
		RenderTexture.active = rt;   
		  
		// Create a new Texture2D and read the RenderTexture image into it   
		Texture2D tex = new Texture2D(rt.width, rt.height);   
		tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);   
		tex.Apply();   
		  
		// Restore previously active render texture   
		RenderTexture.active = currentActiveRT;   
		return tex;   
	}   
}
