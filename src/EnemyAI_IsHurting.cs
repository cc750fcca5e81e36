/*
 * Condition that mirrors the enemy's isHurting flag, which the hurt action clears after its delay:
 * Success while the flag is set, Failure otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_IsHurting : Conditional {
	private Enemy enemy;

	public override void OnStart(){
		enemy = GetComponent<Enemy>();
	}
	
	public override TaskStatus OnUpdate(){
		return enemy.isHurting ? TaskStatus.Success : TaskStatus.Failure;
	}
	
	public override void OnEnd(){
	}
}
