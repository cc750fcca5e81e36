/*
 * Shows one skin entry in a list and handles unlocking it. On start it sets the sprite from the
 * skin id and centres the list on the skin in use. It then fades in after a delay that grows with
 * its distance from the controller's detail item.
 */
using System.Collections;
using UnityEngine;

public class SkinItem : MonoBehaviour {

	public UISprite skinSp;
	public SkinInfo info;
	public SkinSceneController ctrl;

	// Use this for initialization
	void Start () {
		if (info == null || info.skinId == 0) {
			return;
		}

		skinSp.spriteName = info.skinId.ToString();

		// 进场时应居中到正在使用的皮肤
		if (info.skinId == UserData.current.skinInUse) {
			UICenterOnChild center = GetComponentInParent<UICenterOnChild>();
			if (center != null) {
				float springStrength = center.springStrength;
				// Maximum spring strength makes the centring jump straight to this item. The old
				// value is put back afterwards for later scrolling.
				center.springStrength = float.MaxValue;
				center.CenterOn(transform);
				center.springStrength = springStrength;
			}
		}

		StartCoroutine(showEntryEffect());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator showEntryEffect() {
		TweenAlpha alpha = GetComponent<TweenAlpha>();
		if (alpha != null) {
			GetComponent<UIWidget>().alpha = 0;
			yield return new WaitUntil(() => ctrl.detailItem != null);

			int offset = Mathf.Abs(ctrl.detailItem.transform.GetSiblingIndex() - 
				this.gameObject.transform.GetSiblingIndex());
			// Example: a detail item at sibling index 3 and this item at index 5 give a 0.2 second
			// delay.
			alpha.delay = offset * 0.1f;
			alpha.enabled = true;
			alpha.ResetToBeginning();
			alpha.PlayForward();
		}
	}
	
	public bool unlockByCoin() {
		if (info.unlock) {
			return true;
		}
		
		UserData userData = UserData.current;
		
		// Example: 100 coins and a price of 80 leave 20 coins. A skin that is already unlocked
		// returns true without charging.
		if (userData.coin >= info.unlockPrice) {
			userData.coin -= info.unlockPrice;
			info.unlock = true;
			userData.saveIntoFile();
			MoneyNode.refresh();
			
			return true;
		} else {
			CommonUI.createUI<CoinNotEnough>(null, null);
			return false;
		}
	}
	
	public bool unlockByIap() {
		// Unlocks and saves without checking or spending coins.
		info.unlock = true;
		UserData.current.saveIntoFile();
		return true;
	}
}
