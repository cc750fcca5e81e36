/*
 * Moves a projectile along its local forward axis by speed units each frame until it has covered
 * range, then destroys it. Hitting the Environment layer destroys it at once. Otherwise, if it has
 * a caster, it damages the character or an enemy, as allowed by the targetMask bits, and is
 * destroyed on that hit.
 */
using UnityEngine;
using System.Collections;

public class Skill_Bullet : Skill
{
	public int damage;
	public float speed;
	public float range;
	
	public static Skill_Bullet create() {
		Object prefab = Resources.Load("Prefab/Skill/Skill_Bullet");
		if (null == prefab) {
			return null;
		}
		
		GameObject obj = Object.Instantiate( prefab ) as GameObject;
		Skill_Bullet skill = obj.GetComponent<Skill_Bullet>();
		if (null == skill) {
			return null;
		}
		skill.type = Skill.kType.bullet;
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
		StartCoroutine(doBulletTask());
	}
	
	private IEnumerator doBulletTask() {
		float moveDis = 0;
		// Movement is counted per frame, not per second: a range of 10 at speed 0.5 takes 20
		// frames at any frame rate.
		while (moveDis < range) {
			transform.Translate(0, 0, speed);
			moveDis += speed;
			
			yield return 0;
		}
		
		Destroy(gameObject);
	}
	
	protected void OnTriggerEnter(Collider other) {
		if (LayerMask.NameToLayer("Environment") == other.gameObject.layer) {				// 碰到地形
			Destroy(gameObject);
			return;
		}
		
		if (null == caster) {
			return;
		}
		
		if ((targetMask & Skill.TargetBit.character) > 0) {
			if (LayerMask.NameToLayer("Character") == other.gameObject.layer) {
				// The damage is credited to the caster's Enemy component.
				MainSceneController.current.character.hurt(damage, caster.GetComponent<Enemy>());
				Destroy(gameObject);
			}
		}
		if ((targetMask & Skill.TargetBit.enemy) > 0) {
			if (LayerMask.NameToLayer("Enemy") == other.gameObject.layer) {
				Enemy enemy = other.gameObject.GetComponentInParent<Enemy>();
				if (enemy != null) {
					enemy.hurtOnce(damage);
				}
				Destroy(gameObject);
			}
		}
		
	}
}
