/*
 * A supply entry that shows its sprite and fades in by sibling order. It spends the user's coins
 * either to level up the supply or to buy one of its inventory prop. On success, both actions save
 * the user data and refresh the money display.
 */
using UnityEngine;


public class SupplyItem : MonoBehaviour {

	public UISprite supplySp;
	public SupplyInfo info;

	// Use this for initialization
	void Start () {
		// A missing info or a supplyId of 0 skips both the sprite and the fade.
		if (info == null || info.supplyId == 0) {
			return;
		}
		supplySp.spriteName = info.supplyId.ToString ();
		showEntryEffect ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void showEntryEffect()
	{
		var tweenAlpha = this.GetComponent<TweenAlpha> ();
		if (tweenAlpha != null) {
			this.GetComponent<UIWidget> ().alpha = 0;
			// For example, the third child (index 2) waits 0.4 s before fading in.
			tweenAlpha.delay = 0.2f * this.transform.GetSiblingIndex ();
			tweenAlpha.enabled = true;
			tweenAlpha.ResetToBeginning ();
			tweenAlpha.PlayForward ();
		}
	}

	public bool levelUp()
	{
		// At maximum level this returns false without any hint. If coins are short, the
		// CoinNotEnough UI is shown instead.
		if (info.level >= info.levelMax) {
			return false;
		}
		if (UserData.current.coin >= info.upgradePrice) {
			UserData.current.coin -= info.upgradePrice;
			info.level++;
			UserData.current.saveIntoFile ();
			MoneyNode.refresh ();
			return true;
		} else {
			//show coin not enough
			CommonUI.createUI<CoinNotEnough> ();
			return false;
		}
	}

	public bool buy()
	{
		PropInfo propInv = info.getInventoryProp ();
		// A supply with no inventory prop cannot be bought, and no hint is shown.
		if (propInv == null) {
			return false;
		}
		if (UserData.current.coin >= propInv.price) {
			UserData.current.coin -= propInv.price;
			propInv.cnt++;
			UserData.current.saveIntoFile ();
			MoneyNode.refresh ();
			return true;
		} else {
			//show coin not enough
			CommonUI.createUI<CoinNotEnough> ();
			return false;
		}
	}
}
