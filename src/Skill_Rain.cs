/*
 * Casts repeated damage waves in front of the character. One coroutine runs waveNum waves,
 * waveInterval apart. Each wave moves this object ahead of the character at ground level, shows
 * the effect and damages enemies in range. After the last wait the object is destroyed. A second
 * coroutine plays the sound soundNum times at the same time; it ends with the object, so any
 * sounds scheduled later are cut off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Rain : Skill {
	public int damagePerWave;
	public float range;
	public float far;
	public int waveNum;
	public float waveInterval;
	
	public int soundNum;
	public float soundInterval;
	
	public static Skill_Rain create() {
		Object prefab = Resources.Load("Prefab/Skill/Skill_Rain");
		if (null == prefab) {
			return null;
		}
		
		GameObject obj = Object.Instantiate( prefab ) as GameObject;
		Skill_Rain skill = obj.GetComponent<Skill_Rain>();
		if (null == skill) {
			return null;
		}
		skill.type = Skill.kType.rain;
		return skill;
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
	}
	
	private void showEffect() {
		GameObject effectPrefab = CommonUI.loadPrefabFromAssetBundle("Effects", effectName);
		if (null != effectPrefab) {
			GameObject effect = GameObject.Instantiate(effectPrefab);
			CommonUI.addChild(gameObject, effect);
			// After detaching, the effect stays in the world on its own timer, whether this object
			// moves or is destroyed.
			effect.transform.parent = null;
			Destroy(effect, effectDuration);
		}
	}
	
	private void castOneWave() {
		// 特效释放范围放到玩家脚下
		Transform character = MainSceneController.current.character.transform;
		Vector3 forward = character.forward;
		Vector3 newPos = character.position;
		newPos.y = 0;
		// Example: a character at (3, 1, 0) facing +z with far 4 places the cast at (3, 0, 4).
		newPos += forward.normalized * far;
		transform.position = newPos;
		showEffect(false);

		List<Enemy> enemys = findNearEnemies(range, true);
		foreach (Enemy enemy in enemys) {
			enemy.hurtOnce(damagePerWave);
		}
	}
	
	public void cast() {
		StartCoroutine(doCastTask());
		StartCoroutine(doSoundTask());
	}
	
	
	IEnumerator doCastTask() {
		// Example: waveNum 3 and waveInterval 0.5 give waves at 0, 0.5 and 1 seconds and
		// destruction at 1.5 seconds.
		for (int i = 0; i < waveNum; ++i) {
			castOneWave();
			yield return new WaitForSeconds(waveInterval);
		}
		
		Destroy(gameObject);
	}
	
	IEnumerator doSoundTask() {
		for (int i = 0; i < soundNum; ++i) {
			AudioPlayer.current.playSound(soundName, 0.3f);
			yield return new WaitForSeconds(soundInterval);
		}
	}
}
