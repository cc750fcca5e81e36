using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

/// <summary>
/// The enemy of the Prefab/Enemy prefab, driven by its behaviour tree (EnemyAI_*). Its stats come
/// from the Enemy table by enemyType, which EnemyPoint writes right after Instantiate, so they are
/// read in Start.
/// </summary>
public class Enemy : Player {
	public enum kAttackMode {
		melee,
		bullet
	};

	public enum kMoveMode {
		walk,
		jump
	};

	public int enemyType;
	public int hp;
	public int attackPower;
	public float attackRange;
	public float attackInterval;
	// Wind-up before the first strike of an attack (a prefab value).
	public float attackTime = 0.5f;
	public float moveSpeed;
	public int score;
	public int dropCoin;
	public float height;
	public kAttackMode attackMode;
	public kMoveMode moveMode;

	public bool isHurting;
	public bool isDying;

	public NavMeshAgent agent;
	public Transform target;
	public Transform firePoint;
	public EnemyModel model;
	public List<Debuff> debuffList;

	float speedMultiplier = 1f;

	protected override void Awake () {
		base.Awake();
		debuffList = new List<Debuff>();
		agent = GetComponent<NavMeshAgent>();
		model = GetComponentInChildren<EnemyModel>();
		firePoint = transform.Find("FirePoint");
	}

	void Start () {
		EnemyManager mgr = EnemyManager.sharedManager();
		hp = mgr.getHpMax(enemyType);
		attackPower = mgr.getAttackPower(enemyType);
		attackRange = mgr.getAttackRange(enemyType);
		attackInterval = mgr.getAttackInterval(enemyType);
		moveSpeed = mgr.getMoveSpeed(enemyType);
		score = mgr.getScore(enemyType);
		dropCoin = mgr.getDropCoin(enemyType);
		height = mgr.getHeight(enemyType);
		attackMode = mgr.getAttackMode(enemyType);
		moveMode = mgr.getMoveMode(enemyType);

		target = MainSceneController.current.character.transform;
		resetAgentSpeed();
	}

	/// <summary>
	/// Takes one hit: the enemy flinches (the tree's hurt branch), and the killing hit scores. Arrow
	/// and Debuff pass false for both, since the arrow shows its own hit effect and sound and a
	/// damage-over-time tick shows none.
	/// </summary>
	public void hurtOnce (int damage, bool showEffect = true, bool playSound = true) {
		if (hp <= 0) {
			return;
		}

		hp = hp > damage ? hp - damage : 0;

		if (showEffect) {
			GameObject fx = CommonUI.loadPrefabFromAssetBundle("Effects", "HitEnemyEffect");
			if (fx != null) {
				GameObject ins = Instantiate(fx);
				CommonUI.addChild(findEnemyBody().gameObject, ins);
				Destroy(ins, 1f);
			}
		}

		if (playSound) {
			AudioPlayer.current.playSound("HitEnemy", 0.3f);
		}

		if (hp == 0) {
			// EnemyAI_Die takes it from here (coin drop, removal).
			MainSceneController.current.addScore(score);
		} else {
			isHurting = true;
		}
	}

	/// <summary>
	/// True when no Environment collider stands between this enemy and its target.
	/// </summary>
	public bool canSeeTarget () {
		Vector3 origin = firePoint != null ? firePoint.position : transform.position;
		Vector3 dir = target.position - transform.position;
		RaycastHit hit;
		return !Physics.Raycast(new Ray(origin, dir.normalized), out hit, dir.magnitude, 1 << LayerMask.NameToLayer("Environment"));
	}

	public bool isFrozen () {
		foreach (Debuff debuff in debuffList) {
			if (debuff.frozen) {
				return true;
			}
		}
		return false;
	}

	public void setMoveSpeedMultiplier (float multiplier) {
		speedMultiplier = multiplier;
		resetAgentSpeed();
	}

	public void resetAgentSpeed () {
		agent.speed = moveSpeed * speedMultiplier;
	}

	public Transform findEnemyBody () {
		Transform body = transform.Find("Body");
		return body != null ? body : transform;
	}

	public Transform findEnemyHead () {
		Transform head = transform.Find("Head");
		return head != null ? head : transform;
	}

	/// <summary>
	/// Level with the ground, so a bullet keeps the fire point's height on its way to the target.
	/// </summary>
	public Vector3 getFireDirction () {
		Vector3 dir = target.position - transform.position;
		dir.y = 0f;
		return dir.normalized;
	}

	public void showAttackEffect () {
		model.attack();
	}
}
