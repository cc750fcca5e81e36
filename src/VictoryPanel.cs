/*
 * Shows the end-of-stage victory screen and pays out its rewards. Awake wires the three buttons
 * and caches the scene controller, which Start needs. Start marks the stage won, animates the
 * time, kill and combo counts, and adds a coin bonus on the coin stage. When the stage is found in
 * the user's stage list, Start also raises its best level, awards challenge medals and saves user
 * data.
 */
using UnityEngine;


public class VictoryPanel : MonoBehaviour {
	
	public UISprite stageSp;
	public UILabel timeLabel;
	public UILabel killLabel;
	public UILabel comboLabel;
	public UILabel levelLabel;
	public UILabel coinBonusLabel;
	
	public GameObject nextBtn;
	public GameObject menuBtn;
	public GameObject shareBtn;
	public GameObject challengeNode;
	
	private MainSceneController ctrl;
	
	
	// Use this for initialization
	protected void Awake () {
		
		UIEventListener.Get(menuBtn).onClick = didPressMenuBtn;
		UIEventListener.Get(nextBtn).onClick = didPressNextBtn;
		UIEventListener.Get(shareBtn).onClick = didPressShareBtn;
		
		// The share button is hidden whenever the share controller's install check fails.
		if(!ShareController.current.isWechatInstalled())
			shareBtn.SetActive(false);
		
		ctrl = MainSceneController.current;
	}
	
	void Start () {
		
		ctrl.stageStatus = kGameStatus.victory;
		ctrl.gameOver();
		
		//time
		int gameTime = ctrl.gameTime;
		timeLabel.changeTimeMinSec(0, gameTime, 2f);
		
		//kill
		var kills = ctrl.totalKill;
		killLabel.changeNumber(0, kills, 2f);
		//combo
		var combo = ctrl.highCombo;
		comboLabel.changeNumber(0, combo, 2f);
		
		//lv
		levelLabel.text = string.Format("Lv. {0}", UserData.current.stageLevel);
		
		var stageId = (kStageId)UserData.current.stageInUse;
		switch (stageId) {
			case kStageId.coin:
				challengeNode.SetActive(false);
			
				// Integer division rounds down: 7 kills give a bonus of 3 coins.
				var bonus = kills / 2;
			
				coinBonusLabel.enabled = true;
				coinBonusLabel.text = string.Format(Localization.Get("ui_goldStageBonus"), kills, bonus);
			
				UserData.current.coin += bonus;
				MoneyNode.refresh();
			break;
			case kStageId.guide:
				challengeNode.SetActive(false);
				coinBonusLabel.enabled = false;
			break;
			default:
				coinBonusLabel.enabled = false;
			break;
		}
		
		stageSp.spriteName = UserData.current.stageInUse.ToString();
		
		// If no matching stage entry exists, the high level, the report, the medals and the save
		// are all skipped.
		var stageInfo = UserData.current.stageList.Find(info=>info.stageId == UserData.current.stageInUse);
		if(stageInfo != null){
			
			var lv = UserData.current.stageLevel;
			if(stageInfo.highLevel < lv){
				stageInfo.highLevel = lv;
			}
			
			//report stage level
			GameCenterController.current.reportStageLevel(UserData.current.stageInUse, UserData.current.stageLevel);
			
			//challenge
			if(gameTime < 180){	//< 180秒就算挑战
				var info = stageInfo.getChallengeInfo((int)kChallengeId.time);
				// Medals are paid only for newly reached levels: completeLv 2 and lv 5 adds 3
				// medals and sets completeLv to 5. Replaying at the same or a lower level adds
				// none.
				if(info.completeLv < lv){
					UserData.current.medal += lv - info.completeLv;
					info.completeLv = lv;
				}
			}
			// The no-damage challenge counts only when damageTaken is exactly zero.
			if(ctrl.damageTaken == 0){
				var info = stageInfo.getChallengeInfo((int)kChallengeId.noDamage);
				if(info.completeLv < lv){
					UserData.current.medal += lv - info.completeLv;
					info.completeLv = lv;
				}
			}
			if(combo >= 30){	//>= 30 combo
				var info = stageInfo.getChallengeInfo((int)kChallengeId.combo);
				if(info.completeLv < lv){
					UserData.current.medal += lv - info.completeLv;
					info.completeLv = lv;
				}
			}
			
			// Items are refreshed after all three challenge updates, so they show the new
			// completion levels.
			var items = challengeNode.GetComponentsInChildren<ChallengeItem>();
			foreach(var item in items){
				item.refresh(stageInfo, lv);
			}
			
			UserData.current.saveIntoFile();
		}
		
		AudioPlayer.current.stopMusic();
		AudioPlayer.current.playSound("Victory", .3f);
		
		AdsController.current.ShowIntAds();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private void didPressMenuBtn(GameObject btn){
		
		// Both navigation handlers ignore the clicked object and simply replace the scene.
		Director.replaceScene("MenuScene");
	}
	
	private void didPressNextBtn(GameObject btn){
		
		Director.replaceScene("StageScene");
	}
	
	private void didPressShareBtn(GameObject btn){
		
		ShareController.current.showShareMenu();
	}
}
