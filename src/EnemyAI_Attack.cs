/*
 * Behavior-tree action that halts the enemy's navigation agent and runs an attack loop as a
 * coroutine on the Enemy component. The loop either deals melee damage or fires a bullet,
 * according to attackMode. OnUpdate does no attacking itself: it returns Running, or Failure once
 * the player character's hp is gone or the enemy is dying or hurting. OnEnd stops the loop.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("EnemyAI")]
public class EnemyAI_Attack : Action
{
	private Enemy enemy;
	private MainSceneController sceneController;
	private Coroutine attackTask;
	
	public override void OnStart(){
		enemy = GetComponent<Enemy>();

		if (enemy.agent.enabled) {
			enemy.agent.Stop();
		}

		sceneController = MainSceneController.current;
		// The coroutine is started on the enemy, not on the task, so OnEnd has to stop it through
		// enemy.StopCoroutine.
		attackTask = enemy.StartCoroutine(doAttackTask());
	}

	public override TaskStatus OnUpdate()
	{
		if (sceneController.character.hp <= 0 || enemy.isDying || enemy.isHurting) {
			return TaskStatus.Failure;
		}
		
		return TaskStatus.Running;
	}

	public override void OnEnd(){
		if (null != attackTask) {
			enemy.StopCoroutine(attackTask);
		}
	}
	
	private IEnumerator doAttackTask()
	{
		enemy.transform.LookAt(enemy.target.transform);
		enemy.model.attack();

		float elasped = 0f;
		bool needAttack = false;
		
		// The elapsed timer is never reset, so once attackTime has passed, every later pass
		// attacks, or logs when dying or hurting, and then waits attackInterval.
		while (true)
		{
			elasped += Time.deltaTime;
			
			if (enemy.isDying || enemy.isHurting)
			{
				needAttack = false;
			}
			else if (elasped >= enemy.attackTime)
			{
				needAttack = true;
			}
			else
			{
				yield return 0;
				continue;
			}
			
			if (needAttack)
			{
				switch (enemy.attackMode)
				{
					case Enemy.kAttackMode.bullet:
					{
						attack_bullet();
						break;
					}
					case Enemy.kAttackMode.melee:
					default:
					{
						attack_melee();
						break;
					}
				}
			}
			else
			{
				Debug.Log("硬直");
			}
			
			yield return new WaitForSeconds(enemy.attackInterval);
		}
	}

	void attack_melee()
	{
		enemy.showAttackEffect();
		AudioPlayer.current.playSound("EnemyAttackMelee", 0.3f);

		//伤害计算
		sceneController.character.hurt(enemy.attackPower, enemy);
	}
	
	void attack_bullet()
	{
		// Without a fire point no bullet is created at all.
		if (null == enemy.firePoint) {
			return;
		}

		Skill_Bullet bullet = Skill_Bullet.create();

		if (null != bullet)
		{
			bullet.transform.position = enemy.firePoint.position;
			bullet.transform.forward = enemy.getFireDirction();
			// Lets the bullet hit the character.
			bullet.targetMask |= Skill.TargetBit.character;
			bullet.caster = enemy;
			bullet.damage = enemy.attackPower;
			bullet.range = 100f;
			bullet.speed = 0.13f;
			bullet.effectName = string.Format("Bullet_{0}", enemy.enemyType);

			bullet.cast();
		}
	}
}
