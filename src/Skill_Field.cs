/*
 * One-shot burst. On cast it shows the effect and plays the sound, then damages each enemy within
 * range and pushes it away from its centre. The object is removed after lifeTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill_Field : Skill {
	public int damage;
	public float range;
	
	public static Skill_Field create() {
		Object prefab = Resources.Load("Prefab/Skill/Skill_Field");
		if (null == prefab) {
			return null;
		}
		
		GameObject obj = Object.Instantiate( prefab ) as GameObject;
		Skill_Field skill = obj.GetComponent<Skill_Field>();
		if (null == skill) {
			return null;
		}
		skill.type = Skill.kType.field;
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
		AudioPlayer.current.playSound(soundName, 0.3f);
		StartCoroutine(doFieldTask());
		Destroy(gameObject, lifeTime);
	}
	
	private IEnumerator doFieldTask() {
		List<Enemy> enemys = findNearEnemies(range, false);
		foreach (Enemy enemy in enemys) {
			enemy.hurtOnce(damage);
			// A negative step makes MoveTowards move away from the field's position, so each enemy
			// is pushed 0.5 units outward.
			enemy.transform.position = Vector3.MoveTowards(
				enemy.transform.position, transform.position, -0.5f);
			// With int bounds, Random.Range excludes the maximum, so this picks ShieldHit_1, _2 or
			// _3.
			string audioName = string.Format("ShieldHit_{0}", Random.Range(1, 4));
			AudioPlayer.current.playSound(audioName, 0.3f);
		}
		
		yield return 0;
	}
}
