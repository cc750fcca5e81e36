/*
 * Drives the main menu: Awake wires each button to a handler, starts loading the 3D environment
 * scene additively and spawns the character model for the current skin. Start plays the menu music
 * and begins a loop that refreshes the ads button and its counter every second. The buttons either
 * push sub-scenes on top of the menu or replace it to begin play. The ads button runs a rewarded
 * ad whose callback spends one ad charge, grants coins and saves the user data. A static current
 * reference lets other scenes reach this controller, for example to call reloadCharacterModel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MenuSceneController : MonoBehaviour {

    #region 公开属性
    public static MenuSceneController current;
    public UITexture logo;
    public GameObject startGameBtn;
    public GameObject settingBtn;
    public GameObject leaderBorardBtn;
    public GameObject equipmentBtn;
    public GameObject skinBtn;
    public GameObject supplyBtn;
    public GameObject adsBtn;
    public GameObject iapCoinBtn;
    public UILabel adsCntLabel;
    public UILabel adsTimeLabel;
    public PlayerModel characterModel;

    private string loadedStageName;
    #endregion

    #region 系统方法
    void Awake() {
        current = this;
        UIEventListener.Get(startGameBtn).onClick = didPressStartGameBtn;
        UIEventListener.Get(settingBtn).onClick = didPressSettingBtn;
        UIEventListener.Get(leaderBorardBtn).onClick = didPressLeaderBoardBtn;
        UIEventListener.Get(equipmentBtn).onClick = didPressEquipmentBtn;
        UIEventListener.Get(skinBtn).onClick = didPressSkinBtn;
        UIEventListener.Get(supplyBtn).onClick = didPressSupplyBtn;
        UIEventListener.Get(iapCoinBtn).onClick = didPressIapCoinBtn;
        UIEventListener.Get(adsBtn).onClick = didPressAdsBtn;

        StartCoroutine(loadEnvironmentTask());
        reloadCharacterModel();
        // The leaderboard button is shown only when GameCenterController reports it is valid.
        leaderBorardBtn.SetActive(GameCenterController.isValid());
    }

	void Start () {
        AudioPlayer.current.playMusic("MenuBgm");
        StartCoroutine(adsLabelTask());
    }
    void Update() {
    }
    protected void OnDestroy() {        
        current = null;
    }
        
    #endregion

    #region 私有/保护 方法

    void didPressStartGameBtn(GameObject btn) {
        // Touch input is blocked for 0.5 seconds while the scene changes, so one press cannot
        // start two transitions.
        DisableTouch.begin(0.5f);

        // A player who has not finished the guide is sent to level 1 of the guide stage instead of
        // the stage list.
        if (Guider.current.flag.completeGuide) {
            Director.replaceScene("StageScene");
            
        } else {
            UserData.current.stageInUse = (int)kStageId.guide;
            UserData.current.stageLevel = 1;
            Director.replaceScene("MainScene");
        }
    }

    void didPressSettingBtn(GameObject btn) {
        DisableTouch.begin(0.5f);
        Director.pushScene("SettingScene");
    }
    void didPressLeaderBoardBtn(GameObject btn) {
        GameCenterController.current.showLeaderBoard();
        ReYunSDKController.current.trackEvent(TrackEventName.enterLeaderboard);
    }
    void didPressEquipmentBtn(GameObject btn) {
        DisableTouch.begin(0.5f);
        Director.pushScene("EquipmentScene");
    }
    void didPressSkinBtn(GameObject btn) {
        DisableTouch.begin(0.5f);
        Director.pushScene("SkinScene");
    }
    void didPressSupplyBtn(GameObject btn) {
        DisableTouch.begin(0.5f);
        Director.pushScene("SupplyScene");
    }
    void didPressIapCoinBtn(GameObject btn) {
        DisableTouch.begin(0.5f);
        Director.pushScene("IapCoinScene");
    }
    void didPressAdsBtn(GameObject btn) {
        if (UserData.current.adsCnt > 0) {
            DisableTouch.begin(0.5f);
            // The delegate runs only when the ad reports a reward, so the charge, the coins and
            // the save all happen in there, not right away.
            AdsController.current.playAds(AdsController.kRewardType.coin, delegate {
                // The cooldown clock starts only when a full set of charges begins to be spent.
                // The check comes before the decrement, so it catches the moment the count is
                // still at kAdsCntMax.
                if (UserData.current.adsCnt >= AdsController.kAdsCntMax) {
                    UserData.current.adsCdStartTime = Utils.dateToTotalSeconds(System.DateTime.Now);    
                }
                UserData.current.adsCnt--;
                UserData.current.coin += AdsController.kAdsRewardCoin;
                MoneyNode.refresh();
                adsBtn.SetActive((UserData.current.adsCnt > 0));
                showAdsLabel();

                Debug.Log("MenuSceneController=> Menu Ads watch success");
                UserData.current.saveIntoFile();
            });
            // The tracking event fires as soon as the ad is requested, whether or not the reward
            // callback ever runs.
            ReYunSDKController.current.trackEvent(TrackEventName.watchAds_menu);
        }
    }
    IEnumerator loadEnvironmentTask() {
        // The first entry into the menu skips the fade because the flag starts false. Setting it
        // to true makes every later entry fade in from a fully opaque mask.
        var fader = Director.SharedDirector().menuSceneConfig.fadeIn ? CommonUI.createUI<SceneFader>() : null;
        Director.SharedDirector().menuSceneConfig.fadeIn = true;
        if (fader != null)
            fader.mask.alpha = 1.0f;
        var levelName = "Stage_Main";
        // The environment is added on top of the menu scene and then made the active scene. New
        // objects and lighting settings then belong to it.
        yield return SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
        var battleScene = SceneManager.GetSceneByName(levelName);
        SceneManager.SetActiveScene(battleScene);
        if (fader != null)
            fader.fadeIn(1.0f, null);
    }

    public void reloadCharacterModel() {

        // Destroy Character Model
        if (characterModel != null) {
            // The old model is removed first so that switching skins never leaves two characters
            // on screen.
            Destroy(characterModel.gameObject);
        }

        // Init Character Model
        GameObject model = CommonUI.loadCharacterModelFromAssetBundle(UserData.current.skinInUse);
        if (null == model) {
            return;
        }
        var modelObj = GameObject.Instantiate(model);
        modelObj.transform.position = Vector3.zero;
        // The model is placed at the origin and turned 180 degrees about Y.
        modelObj.transform.Rotate(0, 180, 0);
        characterModel = modelObj.AddComponent<PlayerModel>();
        characterModel.modelId = UserData.current.skinInUse;
        characterModel.skinColor = 1;
    }
    
    private void showAdsLabel () {
        adsCntLabel.text = string.Format("{0}x", UserData.current.adsCnt);
        if (UserData.current.adsCnt >= AdsController.kAdsCntMax)
        {
            adsTimeLabel.enabled = false;
        }
        else
        {
            // The remaining time is truncated to whole seconds, and TotalHours lets the hours go
            // past 24. For example, 3725.7 seconds shows as 01:02:05.
            var ts = new System.TimeSpan(0, 0, (int)AdsController.current.leftTime);
            adsTimeLabel.enabled = true;
            adsTimeLabel.text = string.Format("{0:d2}:{1:d2}:{2:d2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);    
        }        
    }

    IEnumerator adsLabelTask() {
        
        // This loop never ends on its own; Unity stops it when this object is destroyed.
        while (true) {
            adsBtn.SetActive((UserData.current.adsCnt > 0));
            showAdsLabel();
            yield return new WaitForSeconds(1);
        }
    }
    #endregion
}
