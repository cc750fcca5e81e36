/*
 * A base tower that keeps picking the nearest visible enemy in range, turns toward it and calls
 * fire, which subclasses override. Start ensures firePoint exists before the loop runs, because
 * canSeeEnemy and getFireDirction read it.
 */
using UnityEngine;
using System.Collections;

public class Tower : MonoBehaviour
{
	public Transform target;
	public Transform firePoint;
	public string bulletModelName;
	public int damage;
	public float range;
	public float interval;
	/// <summary>
	/// 冷却
	/// </summary>
	public bool cding;

	protected virtual void Start()
	{
		initBulletOrigin();

		StartCoroutine(doTowerTask());
	}

	protected virtual void Update()
	{
	}

	void initBulletOrigin()
	{
		firePoint = transform.Find("FirePoint");
		if (null == firePoint)
		{
			GameObject go = new GameObject("FirePoint");
			CommonUI.addChild(gameObject, go);
			firePoint = go.transform;
			// A missing FirePoint is created one unit above the tower's origin.
			firePoint.localPosition = new Vector3(0f, 1f, 0f);
		}
	}

	protected virtual IEnumerator doTowerTask()
	{
		while (gameObject.activeInHierarchy)
		{
			if (null != target)
			{
				Enemy enemy = target.GetComponentInParent<Enemy>();
				if (null != enemy && enemy.hp > 0 && canSeeEnemy(enemy) && isEnemyInRange(enemy))
				{
					Vector3 fireDirection = getFireDirction(enemy);

					fireDirection.y = 0f;
					// Turning is capped at 360° per second, and the tower fires only once the
					// flattened aim is within 30° of its facing.
					float angle = 360 * Mathf.Deg2Rad * Time.deltaTime;
					transform.forward = Vector3.RotateTowards(transform.forward, fireDirection, angle, 0f);

					if (Vector3.Angle(transform.forward, fireDirection) <= 30f)
					{
						fire();

						cding = true;
						yield return new WaitForSeconds(interval);
						cding = false;
					}
				}
				else
				{
					target = findTarget();
				}
			}
			else
			{
				target = findTarget();
			}

			//让它强制不阻塞
			yield return 0;

			yield return new WaitWhile(() => {
				return cding;
			});
		}
	}

	protected virtual void fire()
	{
	}

	protected bool isEnemyInRange(Enemy enemy)
	{
		// Range is measured from the tower's origin, not from firePoint.
		float dis = Vector3.Distance(enemy.transform.position, transform.position);
		return dis <= range;
	}

	protected bool canSeeEnemy(Enemy enemy)
	{
		Vector3 direction = getFireDirction(enemy);

		Ray ray = new Ray(firePoint.position, direction);

		RaycastHit hit;

		int layerMask = (1 << LayerMask.NameToLayer("Enemy")) | (1 << LayerMask.NameToLayer("Environment"));
		// The first hit on the Enemy or Environment layer must belong to this enemy's hierarchy,
		// so terrain or another enemy in between blocks sight.
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
		{
			if (hit.collider.transform.IsChildOf(enemy.transform))
			{
				return true;
			}
		}

		return false;
	}

	protected Transform findTarget()
	{
		Transform ret = null;
		// Starting min at range discards enemies farther away than range. Because the check uses
		// <=, a later enemy at equal distance replaces an earlier one.
		float min = range;
		MainSceneController ctrl = MainSceneController.current;

		Enemy[] enemys = ctrl.enemyNode.GetComponentsInChildren<Enemy>();
		if (null != enemys)
		{
			for (int i = 0; i < enemys.Length; i++)
			{
				Enemy enemy = enemys[i];
				float dis = Vector3.Distance(transform.position, enemy.transform.position);
				if (enemy.hp > 0 && dis <= min && canSeeEnemy(enemy))
				{
					ret = enemy.transform;
					min = dis;
				}
			}
		}

		return ret;
	}

	protected Vector3 getFireDirction(Enemy enemy)
	{
		// Aims at the enemy's pivot raised by half its height; for a height of 2, the aim is 1
		// unit above the pivot.
		Vector3 fireDirection = enemy.transform.position - firePoint.position + new Vector3(0f, enemy.height / 2f, 0f);
		return fireDirection;
	}
}
