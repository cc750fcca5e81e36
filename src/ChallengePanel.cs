/*
 * Shows the medal balance against a fixed cost of 10. When the button is pressed with enough
 * medals, it spends them and starts the coin stage at level 1 by replacing the scene with the main
 * scene.
 */
using UnityEngine;

public class ChallengePanel : MonoBehaviour {

	public const int kCoinStageMedalCost = 10;

	public UILabel medalLabel;
	public GameObject coinStageBtn;

	protected void Awake()
	{
		UIEventListener.Get (coinStageBtn).onClick = didPressCoinStageBtn;
	}

	// Use this for initialization
	void Start () {
		medalLabel.text = string.Format ("{0}/{1}", UserData.current.medal, kCoinStageMedalCost);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void didPressCoinStageBtn(GameObject btn)
	{
		// With fewer than 10 medals the press does nothing, and no hint is shown.
		if (UserData.current.medal < kCoinStageMedalCost) {
			return;
		}
		UserData.current.medal -= kCoinStageMedalCost;
		UserData.current.stageInUse = (int)kStageId.coin;
		UserData.current.stageLevel = 1;
		Director.replaceScene ("MainScene");
	}
}
