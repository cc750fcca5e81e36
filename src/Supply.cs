/*
 * A pickup that, when a Character-layer collider enters its trigger, applies the effect chosen by
 * info.supplyId and then destroys itself. Start builds the visible model from an asset bundle
 * keyed by the id. The spawner can assign info after Instantiate because Start runs later, before
 * the first Update. info.damage serves as blast damage, heal amount, shield strength, torpedo
 * damage per frame or tower damage, and info.duration as the freeze, shield or tower lifetime.
 */
using UnityEngine;

public class Supply : MonoBehaviour
{
	public SupplyInfo info;
	public GameObject model;
	//额外参数：用于传递 金币数量
	public object extra;

	// Use this for initialization
	void Start ()
	{
		if (null == info)
		{
			return;
		}

		initModel();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void initModel()
	{
		GameObject model_prefab = CommonUI.loadPrefabFromAssetBundle("Supply", info.supplyId.ToString());
		if (null == model_prefab)
		{
			return;
		}
		model = GameObject.Instantiate(model_prefab);
		CommonUI.addChild(gameObject, model);
	}

	protected void OnTriggerEnter(Collider other)
	{
		int layer = other.gameObject.layer;
		if (layer == LayerMask.NameToLayer("Character"))
		{
			// An id that matches none of these cases applies nothing, but the pickup is still
			// destroyed below.
			switch ((kSupplyId)info.supplyId)
			{
			case kSupplyId.freeze:
				didTriggerFreeze();
				break;
			case kSupplyId.bomb:
				didTriggerBomb();
				break;
			case kSupplyId.shield:
				didTriggerShield();
				break;
			case kSupplyId.heal:
				didTriggerHeal();
				break;
			case kSupplyId.torpedo:
				didTriggerTorpedo();
				break;
			case kSupplyId.gun:
				didTriggerGun();
				break;
			case kSupplyId.coin:
				didTriggerCoin();
				break;
			}

			Destroy(gameObject);
		}
	}

	void didTriggerBomb()
	{
		Skill_Circle skill = Skill_Circle.create();
		if (null != skill)
		{
			skill.transform.position = transform.position;
			skill.targetMask |= Skill.TargetBit.enemy;
			skill.damage = info.damage;
			skill.range = 15f;
			skill.effectName = "SupplyExplodeEffect";
			skill.soundName = "UltimateExplosive";
			skill.lifeTime = 5f;
			skill.cast();
		}
	}

	void didTriggerFreeze()
	{
		Skill_Circle skill = Skill_Circle.create();
		if (null != skill)
		{
			skill.transform.position = transform.position;
			skill.targetMask |= Skill.TargetBit.enemy;
			skill.damage = info.damage;
			skill.range = 10f;
			skill.effectName = "SupplyFrozenEffect";
			skill.soundName = "UltimateFrozen";
			skill.lifeTime = 3f;
			skill.cast();
		}

		// Every enemy under enemyNode is frozen, not only those inside the 10-unit blast.
		Enemy[] enemys = MainSceneController.current.enemyNode.GetComponentsInChildren<Enemy>();
		if (null != enemys)
		{
			for (int i = 0; i < enemys.Length; i++)
			{
				Enemy enemy = enemys[i];
				// The debuff object is parented to the enemy's body, so its effect follows the
				// enemy and is destroyed with it.
				GameObject go = new GameObject("Debuff");
				Transform body = enemy.findEnemyBody();
				go.transform.position = body.position;
				go.transform.parent = body;

				Debuff debuff = go.AddComponent<Debuff>();
				debuff.debuffName = "Frozen";
				debuff.effectName = "FrozenEffect";
				debuff.target = enemy;
				debuff.moveSlow = 1f;
				debuff.frozen = true;
				debuff.totalTime = info.duration;
			}
		}
	}

	void didTriggerHeal()
	{
		Character player = MainSceneController.current.character;
		GameObject effect_prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "SupplyHpEffect");
		GameObject effect_model;
		if (null != effect_prefab)
		{
			effect_model = GameObject.Instantiate(effect_prefab);
			CommonUI.addChild(player.gameObject, effect_model);
			Destroy(effect_model, 2f);
		}

		AudioPlayer.current.playSound("Heal", 0.3f);

		int val = info.damage;
		player.heal(val);
		player.nameBoard.showHeal(val);
	}

	void didTriggerShield()
	{
		Character player = MainSceneController.current.character;
		Skill_Field skill = Skill_Field.create();
		if (null != skill)
		{
			// Parenting the field to the character keeps the shield centred on it as it moves.
			CommonUI.addChild(player.gameObject, skill.gameObject);
			skill.damage = info.damage;
			skill.range = 2.5f;
			skill.effectName = "SupplyShieldEffect";
			skill.soundName = "Shield";
			skill.lifeTime = info.duration;
			skill.cast();

			// The Buff makes the character immortal for the same duration the field lasts, and it
			// is added only when the field was created.
			GameObject buff_go = new GameObject("buff");
			CommonUI.addChild(player.gameObject, buff_go);
			Buff buff = buff_go.AddComponent<Buff>();
			buff.buffName = "Shield";
			buff.target = player;
			buff.immortal = true;
			buff.totalTime = info.duration;
		}
	}

	void didTriggerTorpedo()
	{
		Character player = MainSceneController.current.character;
		Vector3 faceTo = player.transform.forward;
		// Fires four torpedoes 90° apart around the up axis, the first along the character's
		// facing, all starting from the pickup's position.
		for (int i = 0; i < 4; i++)
		{
			Skill_Line skill = Skill_Line.create();
			if (null != skill)
			{
				skill.transform.position = transform.position;
				skill.transform.forward = faceTo;
				skill.damagePerFrame = info.damage;
				skill.range = 40f;
				skill.speed = 0.2f;
				skill.effectName = "SupplyTorpedoEffect";
				skill.soundName = "Torpedo";
				skill.cast();
			}

			faceTo = Quaternion.AngleAxis(90f, Vector3.up) * faceTo;
		}
	}

	void didTriggerGun()
	{
		GameObject arrow_tower_prefab = CommonUI.loadPrefabFromAssetBundle("Others", "400096");
		if (null == arrow_tower_prefab)
		{
			return;
		}

		// The tower is placed under supplyNode rather than under this pickup, so it outlives the
		// pickup and is removed after info.duration seconds.
		GameObject model = GameObject.Instantiate(arrow_tower_prefab);
		CommonUI.addChild(MainSceneController.current.supplyNode, model);
		model.transform.position = transform.position;
		model.transform.Rotate(0f, Random.Range(0f, 360f), 0f);
		ArcherTower atower = model.AddComponent<ArcherTower>();
		atower.damage = info.damage;
		atower.range = 10f;
		atower.interval = 0.05f;
		atower.arrowSpeed = 20f;
		atower.arrowGravity = 0f;
		atower.bulletModelName = "Bullet_400096";
		Destroy(model, info.duration);
	}

	void didTriggerCoin()
	{
		Character player = MainSceneController.current.character;
		// Convert.ToInt32 turns a null extra into 0 coins.
		int val = System.Convert.ToInt32(extra);
		// Coins go straight into UserData, and MoneyNode.refresh then updates the display.
		UserData.current.coin += val;

		MoneyNode.refresh();

		player.nameBoard.showCoin(val);

		GameObject effect_prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "SupplyCoinEffect");
		if (null != effect_prefab)
		{
			GameObject effect_model = GameObject.Instantiate(effect_prefab);
			CommonUI.addChild(player.gameObject, effect_model);
			Destroy(effect_model, 2f);
		}

		AudioPlayer.current.playSound("PickCoin", 1f);
	}
}
