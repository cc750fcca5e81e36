/*
 * A stage entry in the stage scroll view. It sets its sprite from the stage id and snaps itself to
 * the centre if it is the stage in use. It fades in with a delay that grows with its distance from
 * the controller's detail item, and it can unlock its stage with coins.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime.Tasks;
using AssemblyCSharp;

public class StageItem : MonoBehaviour {

	public StageSceneController ctrl;
	public UISprite stageSp;
	public StageInfo info;
	public TweenPosition tweenPos;

	// Use this for initialization
	void Start () {
		if (info == null) {
			return;
		}
		stageSp.spriteName = info.stageId.ToString ();
		if (info.stageId == UserData.current.stageInUse) {
			//this is the selected stage
			var stageScroller = this.GetComponentInParent<UICenterOnChild> ();
			if (stageScroller != null) {
				var springStrength = stageScroller.springStrength;
				// A maximal spring strength makes CenterOn jump at once; the old strength is then
				// restored, so later scrolling still eases.
				stageScroller.springStrength = float.MaxValue;
				stageScroller.CenterOn (this.transform);
				stageScroller.springStrength = springStrength;
			}
		}

		StartCoroutine (showEntryEffect ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator showEntryEffect()
	{
		var tweenAlpha = this.GetComponent<TweenAlpha> ();
		if (tweenAlpha != null) {
			this.GetComponent<UIWidget> ().alpha = 0;
			// The wait is needed because the delay is measured from the detail item. An item three
			// siblings away starts after 0.6 s.
			yield return new WaitUntil(()=>ctrl.detailItem != null);
			var siblingIndexDelta = Mathf.Abs (ctrl.detailItem.transform.GetSiblingIndex () - this.transform.GetSiblingIndex ());
			tweenAlpha.delay = siblingIndexDelta * 0.2f;
			tweenAlpha.enabled = true;
			tweenAlpha.ResetToBeginning ();
			tweenAlpha.PlayForward ();
		}
	}

	public bool unlockByCoin()
	{
		// An already unlocked stage returns true without charging. Without enough coins, the
		// CoinNotEnough UI is shown and false is returned.
		if (info.unlock) {
			return true;
		}
		if (UserData.current.coin >= info.unlockPrice) {
			UserData.current.coin -= info.unlockPrice;
			info.unlock = true;
			UserData.current.saveIntoFile ();
			MoneyNode.refresh ();
			return true;
		} else {
			CommonUI.createUI<CoinNotEnough> ();
			return false;
		}
	}

	public bool unlockByIap()
	{
		info.unlock = true;
		UserData.current.saveIntoFile ();
		return true;
	}

	public void onSelect(bool val)
	{
		// The position tween runs only while this item is the selected one.
		tweenPos.enabled = val;
	}
}
