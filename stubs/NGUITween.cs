// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition): they run in Update
// over unscaled time, set their value, disable themselves when done and call onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mWait;

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (!mStarted) { mStarted = true; mWait = delay; }
		if (mWait > 0f) { mWait -= dt; return; }
		// The factor reaches OnUpdate unshaped, as a straight line, whereas NGUI first passes it
		// through the tweener's style and animation curve.
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
		if (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else OnUpdate(mFactor);
	}

	public void PlayForward() { Play(1f); }

	void Play(float direction)
	{
		mDirection = direction;
		enabled = true;
	}

	void OnDisable() { mStarted = false; }

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float f)
	{
		var w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, f);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}
