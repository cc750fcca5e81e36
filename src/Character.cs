using UnityEngine;

/// <summary>
/// The player's avatar in MainScene. Its stats are those of the skin in use plus the worn
/// equipment (an empty slot wears the default 500000 + slot). JoyStick and RunTap drive it.
/// </summary>
public class Character : Player {
	public int hp;
	public int hpMax;
	public float walkSpeed;
	public float runSpeed;
	public int agility;
	public int luck;
	public int mechanic;
	public bool isMoving;
	public bool isRunning;

	public CharacterController ctrl;
	public NameBoard nameBoard;
	public GameObject model;

	protected override void Awake () {
		base.Awake();
		ctrl = GetComponent<CharacterController>();
		nameBoard = GetComponentInChildren<NameBoard>();
		loadStats();
	}

	void Start () {
		GameObject prefab = CommonUI.loadCharacterModelFromAssetBundle(UserData.current.skinInUse);
		if (prefab != null) {
			model = Instantiate(prefab);
			CommonUI.addChild(gameObject, model);
		}
	}

	void loadStats () {
		UserData data = UserData.current;
		SkinManager skin = SkinManager.sharedManager();
		hpMax = skin.getHpMax(data.skinInUse);
		walkSpeed = skin.getWalkSpeed(data.skinInUse);
		runSpeed = skin.getRunSpeed(data.skinInUse);
		agility = skin.getAgility(data.skinInUse);
		luck = skin.getLuck(data.skinInUse);
		mechanic = skin.getMechanic(data.skinInUse);

		EquipmentManager em = EquipmentManager.sharedManager();
		int[] equips = { data.headEquip, data.bodyEquip, data.handEquip, data.shoeEquip };
		for (int i = 0; i < equips.Length; i++) {
			int id = equips[i] != 0 ? equips[i] : 500000 + i;
			hpMax += em.getHp(id);
			walkSpeed += em.getSpeed(id);
			runSpeed += em.getSpeed(id);
			agility += em.getAgility(id);
			luck += em.getLuck(id);
			mechanic += em.getMechanic(id);
		}
		hp = hpMax;
	}

	public int getLuck () {
		return luck;
	}

	public int getMechanic () {
		return mechanic;
	}

	public void move (Vector3 dir) {
		ctrl.Move(dir * (isRunning ? runSpeed : walkSpeed) * Time.deltaTime);
		transform.forward = dir;
	}

	public void setMoving (bool val) {
		if (isMoving != val) {
			isMoving = val;
			playAnimation();
		}
	}

	public void setRunning (bool val) {
		if (isRunning != val) {
			isRunning = val;
			playAnimation();
		}
	}

	void playAnimation () {
		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null) {
			animator.Play(hp <= 0 ? "Die" : !isMoving ? "Idle" : isRunning ? "Run" : "Walk");
		}
	}

	/// <summary>
	/// No damage while an immortal buff (the shield) lasts. At 0 hp the character dies into
	/// GameOverPanel, which ends the run or revives.
	/// </summary>
	public void hurt (int damage, Enemy attacker) {
		if (hp <= 0 || buffList.Exists(buff => buff.immortal)) {
			return;
		}

		MainSceneController.current.damageTaken += damage;
		setHp(hp - damage);

		if (hp == 0) {
			playAnimation();
			CommonUI.createUI<GameOverPanel>();
		}
	}

	public void heal (int val) {
		setHp(hp + val);
	}

	public void refill (float fraction) {
		setHp((int)(hpMax * fraction));
		playAnimation();
	}

	/// <summary>
	/// The ad revive of GameOverPanel: once a run, back with 60% of hp.
	/// </summary>
	public void revive () {
		MainSceneController.current.alreadyRevive = true;
		refill(0.6f);
	}

	public void showComboEmotion () {
		nameBoard.showEmotion();
	}

	void setHp (int val) {
		hp = Mathf.Clamp(val, 0, hpMax);
		MainSceneController.current.hpBar.value = (float)hp / hpMax;
	}
}
