/*
 * Chains a lightning strike from enemy to enemy. cast starts a coroutine that keeps picking the
 * nearest enemy not yet hit, draws bolts to it, damages it and waits 0.1 seconds before jumping
 * again. Each enemy that is hit joins the list passed to the next search. The object destroys
 * itself once a search returns no enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Bolt : Skill {
	public int damage;
	public int firstRange;
	public int jumpRange;
	
	public static Skill_Bolt create() {
		Object prefab = Resources.Load("Prefab/Skill/Skill_Bolt");
		if (null == prefab) {
			return null;
		}
		
		GameObject obj = Object.Instantiate( prefab ) as GameObject;
		Skill_Bolt skill = obj.GetComponent<Skill_Bolt>();
		if (null == skill) {
			return null;
		}
		skill.type = Skill.kType.bolt;
		return skill;
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	
	public void cast() {
		StartCoroutine(doBoltTask());
	}
	
	private IEnumerator doBoltTask() {
		List<Enemy> excludeTargets = new List<Enemy>();
		// Bolts are parented under lastTarget, so the first hop starts at the scene controller's
		// transform and every later hop starts at the previous enemy's head.
		Transform lastTarget = MainSceneController.current.transform;
		Object lightningPrefab = Resources.Load("Prefab/Skill/LightingBolt");
		
		int index = 0;
		while (true) {
			// The first search uses firstRange with the in-screen flag set. Later searches use
			// jumpRange without it.
			float range = (0 == index) ? firstRange : jumpRange;
			bool inScreen = (0 == index);
			Enemy target = findNearestEnemy(range, inScreen, excludeTargets);
			if (null == target) {
				break;
			}
		
			Transform targetHead = target.findEnemyHead();
		
			transform.position = target.transform.position;
		
			// 闪电效果
			for (int i = 0; i < 2; ++i) {
				GameObject lighting = Instantiate(lightningPrefab) as GameObject;
				CommonUI.addChild(lastTarget.gameObject, lighting);
				LightingBolt bolt = lighting.GetComponent<LightingBolt>();
				bolt.target = targetHead;
				bolt.interval = 0.04f;
				bolt.lifeTime = 1f;
				bolt.segNum = 20;
				// Example: the first hop (index 0) draws thin .02 lines, and every jump after it
				// draws .05 lines.
				bolt.lineWidth = (0 == index) ? .02f : .05f;
			}
		
			lastTarget = targetHead;
		
			// 造成伤害
			target.hurtOnce(damage);
			excludeTargets.Add(target);
		
			++index;
		
			AudioPlayer.current.playSound(soundName, 0.3f);
		
			// 等一会儿再跳下一个
			yield return new WaitForSeconds(0.1f);
		}
		
		// 销毁自己
		Destroy(gameObject);
	}
}
