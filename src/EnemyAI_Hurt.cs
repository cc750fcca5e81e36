/*
 * Action that stops the agent, plays the hurt animation, waits one second and then clears
 * isHurting. OnUpdate stays Running until that flag is cleared.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_Hurt : Action
{
	protected Enemy enemy;

	public override void OnStart(){
		enemy = GetComponent<Enemy>();
		StartCoroutine(doHurtTask());
	}
	
	public override TaskStatus OnUpdate()
	{
		return enemy.isHurting ? TaskStatus.Running : TaskStatus.Success;
	}
	
	public override void OnEnd() {
	}

	/// <summary>
	/// Hook for subclasses, called after the one-second stagger and only if the enemy is not dying.
	/// </summary>
	protected virtual void doHurtInternal() {
	}

	private IEnumerator doHurtTask()
	{
		if (enemy.agent.enabled && enemy.agent.hasPath)
		{
			enemy.agent.Stop();
		}

		enemy.model.hurt();

		yield return new WaitForSeconds(1f);
		
		enemy.isHurting = false;

		if (!enemy.isDying)
		{
			doHurtInternal();
			if (enemy.agent.enabled && enemy.agent.hasPath){
				enemy.agent.Resume();
			}
		}
	}
}
