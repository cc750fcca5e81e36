/*
 * Lists every skin of the current user in a centering scroll view and fills a detail panel for
 * whichever item begins to centre. The panel offers a select button for unlocked skins, and coin
 * or in-app unlock for locked ones. Every button handler acts on detailItem, which stays null
 * until the first centering. In-app results arrive as "iapResult" notifications; a success for the
 * skin being shown redraws the panel.
 */
using UnityEngine;
using AssemblyCSharp;

public class SkinSceneController : MonoBehaviour {

	public GameObject backBtn;
	public MyScrollView scrollview;
	public GameObject itemPrefab;

	[Header("SkinDetail")]
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel coinUnlockPriceLabel;
	public UILabel iapUnlockPriceLabel;
	public GameObject selectBtn;
	public GameObject coinUnlockBtn;
	public GameObject iapUnlockBtn;

	[Header("Runtime")]
	public SkinItem detailItem;

	protected void Awake()
	{
		UIEventListener.Get (backBtn).onClick = didPressBackBtn;
		UIEventListener.Get (selectBtn).onClick = didPressSelectBtn;
		UIEventListener.Get (coinUnlockBtn).onClick = didPressCoinUnlockBtn;
		UIEventListener.Get (iapUnlockBtn).onClick = didPressIapUnlockBtn;

		// This registration is paired with removeObserver in OnDestroy, so no callback reaches a
		// destroyed controller.
		NotificationCenter.DefaultCenter ().addObserver (this, "iapResult", didRecvNotify_iapResult);
	}

	// Use this for initialization
	void Start () {
		scrollview.onCenterBegin = onScrollerCenterBegin;
		showList ();

		ReYunSDKController.current.trackEvent (TrackEventName.enterSkinScene);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	protected void OnDestroy()
	{
		NotificationCenter.DefaultCenter ().removeObserver (this);
	}

	void showList()
	{
		// The template is on while it is cloned and off afterwards. Moving it to the last sibling
		// keeps it after every clone in the container.
		itemPrefab.SetActive (true);
		for (int i = 0; i < UserData.current.skinList.Count; i++) {
			var skinInfo = UserData.current.skinList [i];
			var go = NGUITools.AddChild (scrollview.container.gameObject, itemPrefab);
			// Each clone is switched on explicitly, whatever state it inherited.
			go.SetActive (true);
			var comp = go.GetComponent<SkinItem> ();
			if (comp != null) {
				comp.info = skinInfo;
				go.name = skinInfo.skinName;
			}
		}
		itemPrefab.transform.SetAsLastSibling ();
		itemPrefab.SetActive (false);
		scrollview.reposition ();
	}

	void onScrollerCenterBegin(GameObject obj)
	{
		var item = obj.GetComponent<SkinItem> ();
		if (null == item) {
			return;
		}
		refreshSkinDetail (item);
	}

	void refreshSkinDetail(SkinItem item)
	{
		detailItem = item;
		nameLabel.text = item.info.skinName;
		descriptionLabel.text = item.info.description;
		// Exactly one of the coin unlock and select buttons is visible at a time; the in-app
		// button is not toggled here.
		coinUnlockBtn.SetActive (!item.info.unlock);
		selectBtn.SetActive (item.info.unlock);
		if (!item.info.unlock) {
			coinUnlockPriceLabel.text = "" + item.info.unlockPrice;
			string productId = IapController.getProductId (item.info.skinId.ToString());
			// On this publisher the price comes from unlockRmb in hundredths, so 600 shows as
			// "￥6.00". Otherwise the store price string for the product id is used.
			if (PublishController.getPublisher() == kPublisher.androidTaptap) {
				iapUnlockPriceLabel.text = string.Format("￥{0:F}", item.info.unlockRmb / 100.0);
			} else {
				iapUnlockPriceLabel.text = IapController.current.getProductPriceStr (productId);
			}
		}
	}

	void didPressBackBtn(GameObject btn)
	{
		Director.popScene ("SkinScene");
	}

	void didPressSelectBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		if (!detailItem.info.unlock) {
			//locked skin
			return;
		}
		// The choice is saved to file before leaving, and the menu's character model is reloaded
		// so it shows the new skin.
		UserData.current.skinInUse = detailItem.info.skinId;
		UserData.current.saveIntoFile ();
		MenuSceneController.current.reloadCharacterModel ();
		Director.popScene ("SkinScene");
	}

	void didPressCoinUnlockBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		// The panel is redrawn and a "buySkin_<skinId>" style event is sent only when the coin
		// unlock reports true.
		if (detailItem.unlockByCoin ()) {
			refreshSkinDetail (detailItem);
			var eventId = string.Format ("{0}_{1}", TrackEventName.buySkin, detailItem.info.skinId);
			ReYunSDKController.current.trackEvent (eventId);
		}
	}

	void didPressIapUnlockBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		// The panel is not changed here; it updates when the matching "iapResult" notification
		// arrives.
		var skinItem = detailItem;
		if (PublishController.getPublisher() == kPublisher.androidTaptap) {
			MelvoNexPayAdaptor.sharedAdaptor().startPaySkin(skinItem.info);
		} else {
			string productId = IapController.getProductId(skinItem.info.skinId.ToString());
			IapController.current.buyProduct(productId);
		}
	}

	void didRecvNotify_iapResult(Notification noti)
	{
		if (noti.userInfo != null) {
			// Missing keys fall back to an empty product id and false. A failure with an empty id
			// is reported as an uninitialised store.
			string productId = noti.userInfo.strForKey ("productId", string.Empty);
			bool success = noti.userInfo.boolForKey ("success", false);
			if (success) {
				Debug.Log ("recv iap success, productId = " + productId);
				if (detailItem != null) {
					string curProdId = IapController.getProductId (detailItem.info.skinId.ToString());
					// Successes for other products are logged but leave the panel as it is.
					if (productId == curProdId) {
						refreshSkinDetail (detailItem);
					}
				}
			} else {
				if (string.IsNullOrEmpty(productId)) {
					OSD.showHintOsd ("purchase failed, iap not initialized");
				} else {
					OSD.showHintOsd ("purchase failed, id = " + productId);
				}

			}
		}
	}
}
