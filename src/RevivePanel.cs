/*
 * Offers a revive through a rewarded ad when the player dies, and pauses the game for as long as
 * the panel exists.
 */
using UnityEngine;

public class RevivePanel : MonoBehaviour
{
	public GameObject adBtn;
	public GameObject cancelBtn;

	protected void Awake()
	{
		UIEventListener.Get(adBtn).onClick = didPressAdBtn;
		UIEventListener.Get(cancelBtn).onClick = didPressCancelBtn;
	}

	// Use this for initialization
	void Start ()
	{
		// Pausing here and unpausing in OnDestroy means every path that destroys the panel
		// restores normal time: cancel, the revive callback or the game-over callback.
		Time.timeScale = 0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	protected void OnDestroy()
	{
		Time.timeScale = 1f;
	}

	void didPressCancelBtn(GameObject btn)
	{
		Destroy(gameObject);
		MainSceneController.current.gameOver();
	}

	void didPressAdBtn(GameObject btn)
	{
		// The first delegate revives and the second ends the game, and each also destroys the
		// panel.
		AdsController.current.playAds(AdsController.kRewardType.revive, delegate {
			revive();
			Destroy(gameObject);
		}, delegate {
			MainSceneController.current.gameOver();
			Destroy(gameObject);
		});
	}

	void revive()
	{
		MainSceneController mainCtrl = MainSceneController.current;

		//技能1：
		//1.无敌时间内不允许重复复活
		//2.复活回复60%的生命值
		mainCtrl.alreadyRevive = true;
		mainCtrl.character.refill(0.6f);

		//技能2：
		//1.落点位置，半径10m的Circle伤害，造成100000的伤害；
		//2.特写：爆炸特效，长5s
		Skill_Circle skill = Skill_Circle.create();
		if (null != skill)
		{
			// No targetMask is set here, so the blast hits whatever Skill_Circle targets by
			// default.
			skill.transform.position = mainCtrl.character.transform.position;
			skill.damage = 100000;
			skill.range = 10f;
			skill.effectName = "SupplyExplodeEffect";
			skill.soundName = "UltimateExplosive";
			skill.lifeTime = 5f;
			skill.cast();
		}
	}
}
