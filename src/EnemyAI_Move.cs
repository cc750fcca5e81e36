/*
 * Action that enables the enemy's navigation agent, plays the walk animation and starts a
 * coroutine on the enemy. The coroutine keeps steering toward the target, either every frame or in
 * jump-like bursts. The action runs until the enemy is dying, and OnEnd stops both the agent and
 * the coroutine.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_Move : Action
{
	private Enemy enemy;
	private Coroutine moveTask;

	public override void OnStart(){
		enemy = GetComponent<Enemy>();
		startMove();
	}

	public override TaskStatus OnUpdate()
	{
		Character character = MainSceneController.current.character;
		
		if (enemy.isDying)
		{
			return TaskStatus.Failure;
		}
		
		return TaskStatus.Running;
	}

	public override void OnEnd(){
		if (enemy.agent.enabled && enemy.agent.hasPath)
		{
			enemy.agent.Stop();
		}
		
		if (null != moveTask)
		{
			enemy.StopCoroutine(moveTask);
		}
	}
	
	void startMove()
	{
		enemy.agent.enabled = true;
		
		// An existing path, left paused by an earlier Stop, is resumed here.
		if (enemy.agent.hasPath)
		{
			enemy.agent.Resume();
		}
		
		enemy.model.walk();
		
		switch (enemy.moveMode)
		{
			case Enemy.kMoveMode.jump:
			{
				moveTask = enemy.StartCoroutine(doMoveTask_jump());
				break;
			}
			case Enemy.kMoveMode.walk:
			default:
			{
				moveTask = enemy.StartCoroutine(doMoveTask_walk());
				break;
			}
		}
	}
	
	private IEnumerator doMoveTask_walk()
	{
		while (true)
		{
			enemy.agent.SetDestination(enemy.target.position);
			yield return 0;
		}
	}
	
	/// <summary>
	/// Each cycle lasts about one second. The enemy stands still for 0.33 s, then moves toward a
	/// freshly set destination at normal speed for 0.33 s, then stands still for 0.33 s more.
	/// </summary>
	private IEnumerator doMoveTask_jump()
	{
		while (true)
		{
			enemy.agent.speed = 0f;
			yield return new WaitForSeconds(0.33f);
			enemy.agent.SetDestination(enemy.target.position);
			enemy.resetAgentSpeed();
			yield return new WaitForSeconds(0.33f);
			enemy.agent.speed = 0f;
			yield return new WaitForSeconds(0.33f);
		}
	}
}
