/*
 * Action that plays the idle animation and keeps running until the enemy's hp drops to zero or
 * below, at which point it fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_Idle : Action {
	protected Enemy enemy;
	
	public override void OnStart(){
		enemy = GetComponent<Enemy>();
		enemy.model.idle();
	}
	
	public override TaskStatus OnUpdate() {
		if (enemy.hp <= 0)
		{
			return TaskStatus.Failure;
		}
		
		return TaskStatus.Running;
	}
	
	public override void OnEnd() {
	}
}
