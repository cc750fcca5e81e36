/*
 * Game-over panel that pauses play, shows the run's time, kills, level and stage sprite, and wires
 * retry, menu, coin-ad and revive-ad buttons. If a revive was already used, Start ends the run at
 * once; otherwise gameOver is only called when retry is pressed. Destroying the panel, on retry or
 * an ad revive, restores the time scale.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameOverPanel : MonoBehaviour
{	
	public UISprite stageSp;
	public UILabel timeLabel;
	public UILabel killLabel;
	public UILabel levelLabel;
	public GameObject retryBtn;
	public GameObject menuBtn;
	public GameObject adCoinBtn;
	public GameObject adReviveBtn;
	
	private MainSceneController ctrl;
	
	protected void Awake()
	{
        // OnDestroy sets this back to 1, so play stays frozen only while the panel exists.
        Time.timeScale = 0;
		
		UIEventListener.Get(retryBtn).onClick = didPressRetryBtn;
		UIEventListener.Get(menuBtn).onClick = didPressMenuBtn;
		UIEventListener.Get(adCoinBtn).onClick = didPressAdCoinBtn;
		UIEventListener.Get(adReviveBtn).onClick = didPressAdReviveBtn;
		
		ctrl = MainSceneController.current;
		// Only one revive is offered per run.
		adReviveBtn.SetActive(!ctrl.alreadyRevive);
	}
	
	// Use this for initialization
	void Start ()
	{
		int time = ctrl.gameTime;
		int kills = ctrl.totalKill;
		
		TimeSpan t = new TimeSpan(0,0,time);
		// 125 seconds gives TotalMinutes 2 and Seconds 5, shown as "02:05"; minutes are not capped
		// at 59.
		timeLabel.text = string.Format("{0:d2}:{1:d2}", (int)t.TotalMinutes, t.Seconds);
		killLabel.text = kills.ToString();
		levelLabel.text = string.Format("Lv. {0}", UserData.current.stageLevel);
		stageSp.spriteName = UserData.current.stageInUse.ToString();

		if(ctrl.alreadyRevive)
		{
			ctrl.gameOver();
			ctrl.stageStatus = kGameStatus.failed;
		}
		
		// Retry is hidden on the coin stage.
		if(UserData.current.stageInUse == (int)kStageId.coin)
		{
			retryBtn.SetActive(false);
		}

		AudioPlayer.current.stopMusic();
		AudioPlayer.current.playSound("Fail", 0.3f);
		UserData.current.saveIntoFile();

		AdsController.current.ShowIntAds();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	protected void OnDestroy()
	{
		Time.timeScale = 1f;
	}
	
	private void didPressRetryBtn(GameObject btn)
	{
		StartCoroutine(restartGame());
	}
	
	private void didPressMenuBtn(GameObject btn)
	{
		Director.replaceScene("MenuScene");
	}
	
	private void didPressAdCoinBtn(GameObject btn)
	{
		AdsController.current.playAds(AdsController.kRewardType.coin, delegate
              {
			UserData.current.coin += AdsController.kAdsRewardCoin;
			MoneyNode.refresh();
			disableAdBtn();
		}, null);

		ReYunSDKController.current.trackEvent(TrackEventName.watchAds_revive);
	}
	
	private void didPressAdReviveBtn(GameObject btn)
	{
		AdsController.current.playAds(AdsController.kRewardType.revive, delegate
              {
			ctrl.character.revive();
			// Destroying the panel runs OnDestroy, which resumes time for the revived character.
			Destroy(gameObject);
			AudioPlayer.current.playMusic("GameBgm");
		}, null);
	}

	private void disableAdBtn()
	{
		adCoinBtn.SetActive(false);
	}
	
	private IEnumerator restartGame()
	{
		// When already revived, Start has called gameOver, so it is skipped here.
		if(!ctrl.alreadyRevive)
		{
			ctrl.gameOver();
			ctrl.stageStatus = kGameStatus.failed;
			// Yielding an int pauses the coroutine one frame before the new game is prepared.
			yield return 2;
		}
		
		ctrl.prepareNewGame();
		ctrl.gameStart();
		
		Destroy(gameObject);
	}
}
