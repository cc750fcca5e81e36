/*
 * Animates a UISprite's fillAmount from srcPercent to dstPercent over duration seconds, shaped by
 * an AnimationCurve, and invokes completion once when the target is reached. startProgress must be
 * called before the first Update, because only it sets the sprite and the delta, and isActing
 * starts out true.
 */
using UnityEngine;
using System;

public class RadialProgress : MonoBehaviour
{
	public float srcPercent;
	public float dstPercent = 1.0f;
	public float duration = 3f;
	public AnimationCurve curve;
	public bool isActing = true;
	public System.Action completion;

	private UISprite _sprite;
	private float _delta;
	private float _elaspedTime = 0f;
	
	// Use this for initialization
	void Start () {
	}
	
	void Update()
	{
		if (isActing) {

			// A zero or negative duration jumps straight to the target and completes in the same
			// frame.
			if (duration <= 0.0f) {
				this._sprite.fillAmount = this.dstPercent;
				this.isActing = false;
				
				if (null != completion) {
					completion();
				}
			} else {
				float t = this._elaspedTime / this.duration;

				if (t > 1.0f) {
					t = 1f;
				}

				float scale = curve.Evaluate(t);

				if (scale > 1.0f) {
					scale = 1.0f;
				}

				this._sprite.fillAmount = this.srcPercent + scale * this._delta;

				this._elaspedTime += Time.deltaTime;

				// Completion needs the curve to bring fillAmount within Approximately of the
				// target. For example, src 0.2 and dst 0.8 with a curve value of 1 give 0.2 + 1 ×
				// 0.6 = 0.8.
				if (Mathf.Approximately(this._sprite.fillAmount, this.dstPercent)) {
					this._sprite.fillAmount = this.dstPercent;
					this.isActing = false;

					if (null != completion) {
						completion();
					}
				}
			}
		}
	}

	protected void OnEnable()
	{

	}
	
	public void startProgress(float src, float dst, float duration, System.Action completion)
	{
		this.srcPercent = src;
		this.dstPercent = dst;
		this.duration = duration;
		this.completion = completion;
		
		this._delta = dst - src;
		this._sprite = GetComponent<UISprite>();
		this._elaspedTime = 0f;

		this.isActing = true;
	}

	
}
