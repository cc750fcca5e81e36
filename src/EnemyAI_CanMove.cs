/*
 * Condition that succeeds only while both this enemy and the scene's player character have hp
 * above zero; either one at zero or below makes it fail.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_CanMove : Conditional {
	private Enemy enemy;

	public override void OnStart(){
		enemy = GetComponent<Enemy>();
	}
	
	public override TaskStatus OnUpdate(){
		if (enemy.hp <= 0)
		{
			return TaskStatus.Failure;
		}
		
		if (MainSceneController.current.character.hp <= 0)
		{
			return TaskStatus.Failure;
		}

		return TaskStatus.Success;
	}
	
	public override void OnEnd() {
	}
}
