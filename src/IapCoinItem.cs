/*
 * Drives one coin-pack tile in the in-app purchase store, configured by coinId. Start fills
 * sprites, name, coin amount and price from the CSV-backed IapCoinManager and fades the tile in.
 * The buy button hands coinId to the publisher's payment path. Between Awake and OnDestroy, the
 * tile observes the "iapResult" notification and reacts only to results whose product id maps to
 * its own coinId.
 */
using UnityEngine;

public class IapCoinItem : MonoBehaviour {

    public UISprite coinSp;
    public UISprite discountSp;
    public UILabel nameLabel;
    public UILabel coinLabel;
    public UILabel priceLabel;
    public GameObject buyBtn;

    public int coinId;

    protected void Awake()
    {
        UIEventListener.Get(buyBtn).onClick = didPressBuyBtn;

        NotificationCenter.DefaultCenter().addObserver(this, "iapResult", didRecvNotify_iapResult);
    }

	// Use this for initialization
	void Start () {
        // A coinId of 0 leaves the tile unfilled and skips the entry fade.
        if(coinId == 0)
        {
            return;
        }
        IapCoinManager cm = CSVManager<IapCoinManager>.sharedManager();
        coinSp.spriteName = coinId.ToString();
        discountSp.spriteName = string.Format("Discount_{0}", coinId);
        nameLabel.text = cm.getName(coinId);
        coinLabel.text = cm.getCoinReward(coinId).ToString();
        if(PublishController.getPublisher() == kPublisher.androidTaptap)
        {
            // The stored amount is divided by 100 and printed with the F format, so a stored 600
            // reads ￥6.00 with the usual two decimals.
            priceLabel.text = string.Format("￥{0:F}", cm.getRmb(coinId) / 100.0f);
        }
        else
        {
            // Other publishers show the price string the store reports for the mapped product id.
            string productId = IapController.getProductId(coinId.ToString());
            priceLabel.text = IapController.current.getProductPriceStr(productId);
        }
        showEntryEffect();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    protected void OnDestroy()
    {
        NotificationCenter.DefaultCenter().removeObserver(this);
    }

    void showEntryEffect()
    {
        TweenAlpha tweenAlpha = gameObject.GetComponent<TweenAlpha>();
        if (tweenAlpha != null)
        {
            gameObject.GetComponent<UIWidget>().alpha = 0;
            // Each tile waits 0.2 seconds more than the one before it; the third child (index 2)
            // starts after 0.4 seconds.
            tweenAlpha.delay = 0.2f * transform.GetSiblingIndex();
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }

    void didPressBuyBtn(GameObject btn)
    {
        if(PublishController.getPublisher() == kPublisher.androidTaptap)
        {
            AssemblyCSharp.MelvoNexPayAdaptor.sharedAdaptor().startPayCoin(coinId);
        }
        else
        {
            IapController.current.buyProduct(IapController.getProductId(coinId.ToString()));
        }
    }

    void didRecvNotify_iapResult(Notification noti)
    {
        if(noti.userInfo != null)
        {
            string productId = noti.userInfo.strForKey("productId", string.Empty);
            bool success = noti.userInfo.boolForKey("success", false);
            // Results for other coin packs are ignored, since every tile receives the same
            // notification.
            if(productId == IapController.getProductId(coinId.ToString()))
            {
                if(success)
                {
                    // Tracked events carry the coinId as a suffix; for example, coinId 3 adds
                    // "_3".
                    string str = string.Format("{0}_{1}", TrackEventName.iapCoinSuccess, coinId);
                    ReYunSDKController.current.trackEvent(str);
                }
                else
                {
                    // The id can be empty here only when getProductId also yields an empty string
                    // for this coinId, since the check above must match first.
                    if(string.IsNullOrEmpty(productId))
                    {
                        OSD.showHintOsd("purchase failed, iap not initialized");
                    }
                    else
                    {
                        OSD.showHintOsd("purchase failed, id = " + productId);
                    }
                    string str = string.Format("{0}_{1}", TrackEventName.iapCoinFailed, coinId);
                    ReYunSDKController.current.trackEvent(str);
                }
            }
        }
    }
}
