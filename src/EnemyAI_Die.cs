/*
 * Action that does the whole death sequence once, in OnStart. It marks the enemy as dying, plays
 * the die animation and disables every child collider. It drops a coin supply when dropCoin is
 * positive, plays a type-specific sound and destroys the object after two seconds. OnUpdate
 * succeeds at once.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_Die : Action {
	protected Enemy enemy;

	public override void OnStart(){
		enemy = GetComponent<Enemy>();
		enemy.isDying = true;
		enemy.model.die();
		
		Collider[] colliders = enemy.GetComponentsInChildren<Collider>();
		
		foreach (Collider collider in colliders)
		{
			collider.enabled = false;
		}

		if (enemy.dropCoin > 0)
		{
			dropCoin();
		}

		AudioPlayer.current.playSound(string.Format("EnemyDie_{0}", enemy.enemyType), 0.3f);
		GameObject.Destroy(gameObject, 2f);
	}
	
	public override TaskStatus OnUpdate()
	{		
		return TaskStatus.Success;
	}
	
	public override void OnEnd() {
	}
	
	void dropCoin()
	{
		GameObject prefab = Resources.Load("Prefab/Supply") as GameObject;
		
		if (null == prefab)
		{
			return;
		}

		GameObject obj = GameObject.Instantiate(prefab);
		CommonUI.addChild(MainSceneController.current.supplyNode, obj);
		obj.transform.position = transform.position;
		Supply supply = obj.GetComponent<Supply>();
		supply.info = new SupplyInfo((int)kSupplyId.coin);
		// The coin amount is carried in extra; the SupplyInfo itself holds only the coin id.
		supply.extra = enemy.dropCoin;
	}
}
