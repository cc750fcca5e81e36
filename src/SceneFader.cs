/*
 * Drives the alpha tween of a mask sprite to cover or uncover the screen. Fading out runs alpha
 * from 0 to 1 and keeps the fader. Fading in runs it from 1 to 0 and then destroys the fader's
 * GameObject.
 */
using UnityEngine;

public class SceneFader : MonoBehaviour {

	public UISprite mask;
	public TweenAlpha maskTweenAlpha;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Unlike fadeIn, this leaves the tween's duration as it is already set.
	/// </summary>
	public virtual void fadeOut(System.Action completion = null)
	{
		maskTweenAlpha.enabled = true;
		maskTweenAlpha.from = 0;
		maskTweenAlpha.to = 1;
		maskTweenAlpha.SetOnFinished (()=>
			{
				if (completion != null) {
					completion();
				}
			});
		maskTweenAlpha.ResetToBeginning ();
		maskTweenAlpha.PlayForward ();
	}

	public virtual void fadeIn(float duration = 0.5f, System.Action completion = null)
	{
		maskTweenAlpha.enabled = true;
		maskTweenAlpha.from = 1;
		maskTweenAlpha.to = 0;
		maskTweenAlpha.duration = duration;
		maskTweenAlpha.SetOnFinished (()=>
			{
				if (completion != null) {
					completion();
				}
				// The completion callback runs before the destroy, so it still sees the fader
				// alive.
				Destroy(gameObject);
			});
		maskTweenAlpha.ResetToBeginning ();
		maskTweenAlpha.PlayForward ();
	}
}
