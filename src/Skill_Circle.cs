/*
 * Delayed area blast. cast shows the effect, schedules destruction after lifeTime and starts a
 * coroutine. After damagePreDly the coroutine damages enemies within range and the character if it
 * is in range, each only when its targetMask bit is set, then plays the sound once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Circle : Skill
{
	public int damage;
	public float range;
	public float damagePreDly;
	
	public static Skill_Circle create() {
		Object prefab = Resources.Load("Prefab/Skill/Skill_Circle");
		if (null == prefab) {
			return null;
		}
		
		GameObject obj = Object.Instantiate( prefab ) as GameObject;
		Skill_Circle skill = obj.GetComponent<Skill_Circle>();
		if (null == skill) {
			return null;
		}
		skill.type = Skill.kType.circle;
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
	
	public void cast() {
		showEffect(true);
		StartCoroutine(doCircleTask());
		// lifeTime must exceed damagePreDly, because destroying the object also stops its
		// coroutine, and then the blast would never land.
		Destroy(gameObject, lifeTime);
	}
	
	private IEnumerator doCircleTask() {
		yield return new WaitForSeconds(damagePreDly);
		
		//本圈对敌人发出作用
		if ((targetMask & Skill.TargetBit.enemy) > 0) {
			List<Enemy> enemys = findNearEnemies(range, false);
			foreach (Enemy enemy in enemys) {
				enemy.hurtOnce(damage);
			}
		}
		
		//范围内有玩家危险！
		if ((targetMask & Skill.TargetBit.character) > 0 && isCharacterInRange(range)) {
			MainSceneController.current.character.hurt(damage, null);
		}
		
		AudioPlayer.current.playSound(soundName, 0.3f);
	}
}
