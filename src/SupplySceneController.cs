/*
 * Lists the user's supplies in a centering scroll view and shows the centred supply's level,
 * upgrade price and inventory prop. The upgrade and buy buttons act on detailItem through
 * SupplyItem. The panel is redrawn, a sound played and a tracking event sent only when that call
 * returns true.
 */
using UnityEngine;

public class SupplySceneController : MonoBehaviour {

	public GameObject backBtn;
	public MyScrollView scrollview;
	public GameObject itemPrefab;

	[Header("SuplyDetail")]
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel levelLabel;
	public UILabel inventoryCntLabel;
	public UILabel upgradePriceLabel;
	public UILabel buyPriceLabel;
	public GameObject upgradeBtn;
	public GameObject buyBtn;

	[Header("Runtime")]
	public SupplyItem detailItem;

	protected void Awake()
	{
		UIEventListener.Get (backBtn).onClick = didPressBackBtn;
		UIEventListener.Get (upgradeBtn).onClick = didPressUpgradeBtn;
		UIEventListener.Get (buyBtn).onClick = didPressBuyBtn;
	}

	// Use this for initialization
	void Start () {
		scrollview.onCenterBegin = onScrollerCenterBegin;
		showList ();

		ReYunSDKController.current.trackEvent (TrackEventName.enterSupplyScene);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	protected void OnDestroy()
	{
	}

	void showList()
	{
		// The template is on while it is cloned, then moved after every clone and hidden, so it
		// stays in the container unseen.
		itemPrefab.SetActive (true);
		for (int i = 0; i < UserData.current.supplyList.Count; i++) {
			var supplyInfo = UserData.current.supplyList [i];
			var go = NGUITools.AddChild (scrollview.container.gameObject, itemPrefab);
			var comp = go.GetComponent<SupplyItem> ();
			if (comp != null) {
				comp.info = supplyInfo;
				go.name = supplyInfo.supplyName;
			}
		}
		itemPrefab.transform.SetAsLastSibling ();
		itemPrefab.SetActive (false);
		scrollview.reposition ();
	}

	void onScrollerCenterBegin(GameObject obj)
	{
		var item = obj.GetComponent<SupplyItem> ();
		if (null == item) {
			return;
		}
		// Unlike the stage scene, centring the same item again simply redraws the panel.
		refreshSupplyDetail (item);
	}

	void refreshSupplyDetail(SupplyItem item)
	{
		detailItem = item;
		nameLabel.text = item.info.supplyName;
		descriptionLabel.text = item.info.description;
		levelLabel.text = string.Format ("Lv. {0}", item.info.level);
		// "MAX" replaces the price once level reaches levelMax, for example at level 5 of 5.
		upgradePriceLabel.text = (item.info.level < item.info.levelMax) ? ("" + item.info.upgradePrice) : "MAX";
		PropInfo prop = item.info.getInventoryProp ();
		// Without an inventory prop, the buy price and count labels keep whatever text they had.
		if (prop != null) {
			buyPriceLabel.text = "" + prop.price;
			inventoryCntLabel.text = "" + prop.cnt;
		}
	}

	void didPressBackBtn(GameObject btn)
	{
		Director.popScene ("SupplyScene");
	}

	void didPressUpgradeBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		// The sound and the "upgradeSupply_<supplyId>" style event follow only a successful level
		// up.
		if (detailItem.levelUp ()) {
			refreshSupplyDetail (detailItem);
			AudioPlayer.current.playSound ("UpgradeGun", 0.3f);
			var eventId = string.Format ("{0}_{1}", TrackEventName.upgradeSupply, detailItem.info.supplyId);
			ReYunSDKController.current.trackEvent (eventId);
		}
	}

	void didPressBuyBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		// A successful buy redraws the panel so the new inventory count shows.
		if (detailItem.buy ()) {
			refreshSupplyDetail (detailItem);
			AudioPlayer.current.playSound ("UpgradeGun", 0.3f);
			var eventId = string.Format ("{0}_{1}", TrackEventName.buySupply, detailItem.info.supplyId);
			ReYunSDKController.current.trackEvent (eventId);
		}
	}
}
