/*
 * Builds the stage scroll view from the user's stage list and keeps a detail panel on the centred
 * stage. The panel shows the stage's name, unlock prices, a selectable level from 1 to
 * highLevel+1, and the challenge items for that level. Each time a stage is shown,
 * selectedStageLevel is reset to highLevel+1, and only the level buttons change it afterwards. The
 * select button uses detailItem and selectedStageLevel together. Coin unlocks and "iapResult"
 * notifications both feed back through refreshStageDetail.
 */
using UnityEngine;
using AssemblyCSharp;

public class StageSceneController : MonoBehaviour {

	public GameObject backBtn;
	public MyScrollView scrollview;
	public GameObject itemPrefab;

	[Header("StageDetail")]
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel coinUnlockPriceLabel;
	public UILabel iapUnlockPriceLabel;
	public UILabel stageLevelLabel;
	public GameObject selectBtn;
	public GameObject coinUnlockBtn;
	public GameObject iapUnlockBtn;
	public GameObject lvDownBtn;
	public GameObject lvUpBtn;
	public GameObject selectNode;
	public GameObject challengeNode;

	[Header("Runtime")]
	public StageItem detailItem;
	/// <summary>
	/// Kept between 1 and detailItem.info.highLevel + 1 by the level buttons.
	/// </summary>
	private int selectedStageLevel;

	protected void Awake()
	{
		UIEventListener.Get (backBtn).onClick = didPressBackBtn;
		UIEventListener.Get (selectBtn).onClick = didPressSelectBtn;
		UIEventListener.Get (coinUnlockBtn).onClick = didPressCoinUnlockBtn;
		UIEventListener.Get (iapUnlockBtn).onClick = didPressIapUnlockBtn;
		UIEventListener.Get (lvDownBtn).onClick = didPressLvDownBtn;
		UIEventListener.Get (lvUpBtn).onClick = didPressLvUpBtn;
		UIEventListener.Get (challengeNode).onClick = didPressChallengeNode;

		// This registration is removed in OnDestroy.
		NotificationCenter.DefaultCenter ().addObserver (this, "iapResult", didRecvNotify_iapResult);
	}

	// Use this for initialization
	void Start () {
		scrollview.onCenterBegin = onScrollerCenterBegin;
		showList ();

		ReYunSDKController.current.trackEvent (TrackEventName.enterStageScene);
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
		itemPrefab.SetActive (true);
		foreach (var stageInfo in UserData.current.stageList) {
			// Clones inherit the template's active state, so they start active without an explicit
			// SetActive.
			var go = NGUITools.AddChild (scrollview.container.gameObject, itemPrefab);
			var comp = go.GetComponent<StageItem> ();
			if (comp != null) {
				comp.info = stageInfo;
				go.name = stageInfo.stageName;
			}
		}
		// The template is moved after every clone and hidden, so it stays in the container without
		// showing.
		itemPrefab.transform.SetAsLastSibling ();
		itemPrefab.SetActive (false);
		scrollview.reposition ();
	}

	void onScrollerCenterBegin(GameObject obj)
	{
		var item = obj.GetComponent<StageItem> ();
		if (null == item) {
			return;
		}
		// Re-centring the same item is ignored, which keeps its chosen level and tween from being
		// reset.
		if (item.Equals (detailItem)) {
			return;
		}
		// Only the centred item keeps its position tween running.
		item.onSelect (true);
		if (detailItem != null) {
			detailItem.onSelect (false);
		}
		refreshStageDetail (item);
	}

	void refreshStageDetail(StageItem item)
	{
		detailItem = item;
		nameLabel.text = item.info.stageName;
		// For example, a highLevel of 4 opens the panel at Lv. 5.
		selectedStageLevel = item.info.highLevel + 1;
		stageLevelLabel.text = string.Format ("Lv. {0}", selectedStageLevel);
		coinUnlockBtn.SetActive (!item.info.unlock);
		selectNode.SetActive (item.info.unlock);
		// This must run after detailItem and selectedStageLevel are set above, because
		// refreshChallenge reads both.
		refreshChallenge ();
		if (!item.info.unlock) {
			coinUnlockPriceLabel.text = "" + item.info.unlockPrice;
			string productId = IapController.getProductId (item.info.stageId.ToString());
			if (PublishController.getPublisher() == kPublisher.androidTaptap) {
				// unlockRmb is in hundredths, so 1200 shows as "￥12.00".
				iapUnlockPriceLabel.text = string.Format("￥{0:F}", item.info.unlockRmb / 100.0f);
			} else {
				iapUnlockPriceLabel.text = IapController.current.getProductPriceStr (productId);
			}
		}
	}

	void didPressBackBtn(GameObject btn)
	{
		// Touch is blocked for half a second during the switch, and the menu scene is told not to
		// fade in.
		DisableTouch.begin (0.5f);
		Director.SharedDirector ().menuSceneConfig.fadeIn = false;
		Director.replaceScene ("MenuScene");
	}

	void didPressSelectBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		if (!detailItem.info.unlock) {
			//locked stage
			return;
		}
		// The chosen stage and level are stored in UserData before the main scene replaces this
		// one; nothing is saved to file here.
		UserData.current.stageInUse = detailItem.info.stageId;
		UserData.current.stageLevel = selectedStageLevel;
		Director.replaceScene ("MainScene");
	}

	void didPressCoinUnlockBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		if (detailItem.unlockByCoin ()) {
			refreshStageDetail (detailItem);
			var eventId = string.Format ("{0}_{1}", TrackEventName.buyStage, detailItem.info.stageId);
			ReYunSDKController.current.trackEvent (eventId);
		}
	}

	void didPressIapUnlockBtn(GameObject btn)
	{
		if (null == detailItem) {
			return;
		}
		var stageItem = detailItem;
		if (PublishController.getPublisher() == kPublisher.androidTaptap) {
			MelvoNexPayAdaptor.sharedAdaptor().startPayStage(stageItem.info);
		} else {
			string productId = IapController.getProductId(stageItem.info.stageId.ToString());
			IapController.current.buyProduct(productId);
		}
	}

	void didPressLvDownBtn(GameObject btn)
	{
		// The level cannot drop below 1. The label and challenges are redrawn even when the level
		// is unchanged.
		if (selectedStageLevel > 1) {
			selectedStageLevel--;
		}
		stageLevelLabel.text = string.Format ("Lv. {0}", selectedStageLevel);
		refreshChallenge ();
	}

	void didPressLvUpBtn(GameObject btn)
	{
		// The upper bound is one above the stage's highLevel, the same value refreshStageDetail
		// starts from.
		if (selectedStageLevel < detailItem.info.highLevel + 1) {
			selectedStageLevel++;
		}
		stageLevelLabel.text = string.Format ("Lv. {0}", selectedStageLevel);
		refreshChallenge ();
	}

	void didPressChallengeNode(GameObject btn)
	{
		CommonUI.createUI<ChallengePanel> ();
	}

	void refreshChallenge()
	{
		// Every ChallengeItem under challengeNode is redrawn for the current stage and selected
		// level.
		var challenges = challengeNode.GetComponentsInChildren<ChallengeItem> ();
		foreach (var c in challenges) {
			c.refresh (detailItem.info, selectedStageLevel);
		}
	}

	void didRecvNotify_iapResult(Notification noti)
	{
		if (noti.userInfo != null) {
			// Missing keys default to an empty id and false. An empty id on failure is reported as
			// an uninitialised store.
			string productId = noti.userInfo.strForKey ("productId", string.Empty);
			bool success = noti.userInfo.boolForKey ("success", false);
			if (success) {
				Debug.Log ("recv iap success, productId = " + productId);
				if (detailItem != null) {
					string curProdId = IapController.getProductId (detailItem.info.stageId.ToString());
					// Only a success for the stage currently shown redraws the panel.
					if (productId == curProdId) {
						refreshStageDetail (detailItem);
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
