/*
 * Condition that succeeds while the enemy's hp is above zero and fails at zero or below.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_IsAlive : Conditional {
	private Enemy enemy;

	public override void OnStart(){
		enemy = GetComponent<Enemy>();
	}

	public override TaskStatus OnUpdate(){
		return enemy.hp > 0 ? TaskStatus.Success : TaskStatus.Failure;
	}

	public override void OnEnd(){
	}
}
