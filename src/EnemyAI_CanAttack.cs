/*
 * Condition that succeeds when the enemy is not frozen and its target is within attackRange.
 * Bullet attackers also need canSeeTarget() to be true; melee and unlisted modes need only the
 * range.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_CanAttack : Conditional{
	private Enemy enemy;
	
	public override void OnStart(){
		enemy = GetComponent<Enemy>();
	}
	
	public override TaskStatus OnUpdate(){
		if (enemy.isFrozen())
		{
			return TaskStatus.Failure;
		}

		float dist = Vector3.Distance(transform.position, enemy.target.position);

		if (dist <= enemy.attackRange)
		{
			switch (enemy.attackMode)
			{
				case Enemy.kAttackMode.bullet:
				{
					return enemy.canSeeTarget() ? TaskStatus.Success : TaskStatus.Failure;
				}
				case Enemy.kAttackMode.melee:
				default:
				{
					return TaskStatus.Success;
				}
			}
		}
		else
		{
			return TaskStatus.Failure;
		}
	}

	public override void OnEnd() {
	}
}
