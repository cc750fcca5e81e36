/*
 * A beam that moves forward by speed units each frame until it has covered range, then destroys
 * itself. It damages the enemies it overlaps along the way. It ignores targetMask and caster and
 * is not destroyed when it touches something.
 */
using UnityEngine;
using System.Collections;

public class Skill_Line : Skill
{
	public int damagePerFrame;
	public float speed;
	public float range;
	
	public static Skill_Line create() {
		Object prefab = Resources.Load("Prefab/Skill/Skill_Line");
		if (null == prefab) {
			return null;
		}
		
		GameObject obj = Object.Instantiate( prefab ) as GameObject;
		Skill_Line skill = obj.GetComponent<Skill_Line>();
		if (null == skill) {
			return null;
		}
		skill.type = Skill.kType.line;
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
		StartCoroutine(doLineTask());
	}
	
	private IEnumerator doLineTask() {
		float moveDis = 0;
		while (moveDis < range) {
			transform.Translate(0, 0, speed);
			moveDis += speed;
			
			yield return 0;
		}
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// OnTriggerStay fires on every physics step for each overlapping collider, so damage grows
	/// with the time an enemy spends inside the beam.
	/// </summary>
	protected void OnTriggerStay(Collider other) {
		if (LayerMask.NameToLayer("Enemy") == other.gameObject.layer) {
			Enemy enemy = other.gameObject.GetComponentInParent<Enemy>();
			if (enemy != null) {
				enemy.hurtOnce(damagePerFrame);
			}
		}
	}
}
