using UnityEngine;

/// <summary>
/// The visual of an enemy (Enemy.model). Each action plays the Animator state of the same name when
/// the model has an Animator, and is remembered in lastAction.
/// </summary>
public class EnemyModel : MonoBehaviour {
	public string lastAction;

	public void attack () { play("Attack"); }
	public void die () { play("Die"); }
	public void hurt () { play("Hurt"); }
	public void idle () { play("Idle"); }
	public void walk () { play("Walk"); }

	void play (string action) {
		lastAction = action;
		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null) {
			animator.Play(action);
		}
	}
}
