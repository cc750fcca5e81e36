/*
 * Drops meteors near the character in growing waves while the game runs. startMeteor runs
 * doMeteorTask, which calls createMeteor once per meteor, and stopMeteor halts that loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeteorRabbit : MonoBehaviour
{
	Coroutine			meteorTask;
	MainSceneController ctrl;

	protected void Awake()
	{
		ctrl = MainSceneController.current;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Wave i waits t seconds, then spawns i meteors one second apart. t halves after each wave
	/// with a floor of 5, so the waits run 120, 60, 30, 15, 7.5 and then 5. isGaming is checked
	/// only before each wave.
	/// </summary>
	IEnumerator doMeteorTask()
	{
		float t = 120f;
		for (int i = 1; ctrl.isGaming; i++)
		{
			yield return new WaitForSeconds(t);

			for (int j = 0; j < i; j++)
			{
				createMeteor();
				yield return new WaitForSeconds(1f);
			}

			t *= 0.5f;
			if (t < 5f)
				t = 5f;
		}
	}

	void createMeteor()
	{
		Vector2 v = Random.insideUnitCircle * 6f;
		Vector3 offset = new Vector3(v.x, 30f, v.y);
		Vector3 point = MainSceneController.current.character.transform.position + offset;

		Ray ray = new Ray(point, Vector3.down);
		RaycastHit hit;
		// Casts a ray down from 30 units above a random spot within 6 units of the character to
		// find Environment ground. If nothing is hit, the meteor lands on the character.
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Environment")))
		{
			point = hit.point;
		}
		else
		{
			point = MainSceneController.current.character.transform.position;
		}

		Skill_Circle skill = Skill_Circle.create();
		if (null != skill)
		{
			skill.transform.position = point;
			// Targets are set to both enemies and the character here, unlike the supply bomb which ORs
			// enemy into the default mask.
			skill.targetMask = Skill.TargetBit.enemy | Skill.TargetBit.character;
			skill.damage = 100;
			skill.range = 5f;
			skill.effectName = "CometEffect";
			skill.soundName = "UltimateExplosive";
			skill.damagePreDly = 2f;
			skill.lifeTime = 5f;
			skill.cast();
		}
	}

	public void startMeteor()
	{
		meteorTask = StartCoroutine(doMeteorTask());
	}

	public void stopMeteor()
	{
		if (null != meteorTask)
		{
			StopCoroutine(meteorTask);
		}
	}
}
