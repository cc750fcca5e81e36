// Host: the prefabs that the game loads through Resources; missing art is a blank
// placeholder object with the children the code indexes.
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using static Build;

public static class Prefabs
{
	public static void Register()
	{
		// Every Obj made while this is set becomes a prefab asset. The finally turns it off even
		// if a builder throws, so the scene builders that run later make scene objects.
		prefabMode = true;
		try
		{
			Gameplay();
			Skills();
			UIPanels();
			Blanks();
		}
		finally { prefabMode = false; }
	}

	/// <summary>
	/// Returns go so that registration can wrap a creation inline.
	/// </summary>
	static GameObject Reg(string path, GameObject go)
	{
		Engine.RegisterPrefab(path, go);
		return go;
	}

	static GameObject PrefabObj(string path, int layer = 0)
	{
		// The object takes the last path segment as its name: "Prefab/Skill/Skill_Bolt" gives
		// "Skill_Bolt", and a path without a slash gives index -1 + 1 = 0, the whole path.
		var go = Obj(path.Substring(path.LastIndexOf('/') + 1));
		// Only the root gets the layer here, but children made later with Obj copy their parent's
		// layer, so the enemy's children end up on EnemyLayer too.
		go.layer = layer;
		return Reg(path, go);
	}

	static T Prefab<T>(string path, int layer = 0) where T : Component
	{
		return PrefabObj(path, layer).AddComponent<T>();
	}

	static SphereCollider Sphere(GameObject go, float radius, bool trigger, float y = 0)
	{
		var col = go.AddComponent<SphereCollider>();
		col.radius = radius;
		col.isTrigger = trigger;
		// The centre is raised by y; the enemy's body sphere, for example, sits at height 1.
		col.center = new Vector3(0, y, 0);
		return col;
	}

	static void Gameplay()
	{
		var enemy = PrefabObj("Prefab/Enemy", EnemyLayer);
		enemy.AddComponent<UnityEngine.AI.NavMeshAgent>();
		Sphere(enemy, 0.6f, false, 1);
		Obj("EnemyModel", enemy).AddComponent<EnemyModel>().gameObject.AddComponent<SkinnedMeshRenderer>();
		Obj("Body", enemy, 0, 1, 0);
		Obj("Head", enemy, 0, 2, 0);
		Obj("FirePoint", enemy, 0, 1, 0.5f);
		enemy.AddComponent<Enemy>();
		// The tree is not built here: EnemyTree is stored as a delegate for BehaviorTree to call.
		enemy.AddComponent<BehaviorTree>().build = EnemyTree;

		Sphere(Prefab<Supply>("Prefab/Supply").gameObject, 1f, true);
		Prefab<SupplyRabbit>("Prefab/SupplyRabbit").gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>().speed = 3.5f;
		Prefab<MeteorRabbit>("Prefab/MeteorRabbit");
	}

	// The enemy's tree as the designer asset holds it: while alive, flinch when hurt, else attack in
	// range, else chase, else idle (the first that applies, re-checked every tick); once dead, die.
	static Task EnemyTree()
	{
		var branches = new Selector();
		// Order matters because the selector takes the first branch that succeeds: hurt comes
		// before attack, attack before move, and Idle catches the rest.
		branches.children.AddRange(new Task[] {
			Seq(new EnemyAI_IsHurting(), new EnemyAI_Hurt()),
			Seq(new EnemyAI_CanAttack(), new EnemyAI_Attack()),
			Seq(new EnemyAI_CanMove(), new EnemyAI_Move()),
			new EnemyAI_Idle() });
		var alive = new UntilFailure();
		// IsAlive heads the repeated sequence, so the enemy's death is what ends the loop, and the
		// root selector then falls back to Die.
		alive.children.Add(Seq(new EnemyAI_IsAlive(), branches));
		var root = new Selector();
		root.children.AddRange(new Task[] { alive, new EnemyAI_Die() });
		return root;
	}

	static Sequence Seq(params Task[] tasks)
	{
		var s = new Sequence();
		s.children.AddRange(tasks);
		return s;
	}

	static void Skills()
	{
		var bolt = Prefab<Skill_Bolt>("Prefab/Skill/Skill_Bolt");
		bolt.damage = 50;
		bolt.firstRange = 10;
		bolt.jumpRange = 6;
		bolt.soundName = "Bolt";
		var light = Prefab<LightingBolt>("Prefab/Skill/LightingBolt");
		// The LightingBolt's line is a LineRenderer on the prefab's own root.
		light.line = light.gameObject.AddComponent<LineRenderer>();
		var bullet = Prefab<Skill_Bullet>("Prefab/Skill/Skill_Bullet");
		Sphere(bullet.gameObject, 0.3f, true);
		Prefab<Skill_Circle>("Prefab/Skill/Skill_Circle");
		Prefab<Skill_Field>("Prefab/Skill/Skill_Field");
		Sphere(Prefab<Skill_Line>("Prefab/Skill/Skill_Line").gameObject, 1f, true);
		var rain = Prefab<Skill_Rain>("Prefab/Skill/Skill_Rain");
		rain.damagePerWave = 30;
		rain.range = 3;
		rain.far = 4;
		rain.waveNum = 5;
		rain.waveInterval = 0.5f;
		rain.soundNum = 5;
		rain.soundInterval = 0.5f;
		rain.effectName = "RainEffect";
		rain.effectDuration = 1;
		rain.soundName = "Rain";
	}

	static T UIPrefab<T>(string name = null) where T : Component
	{
		// Registers under "UI/" plus the name, which defaults to the type name, the same path
		// CommonUI.createUI loads. Fill then gives the unset engine and plug-in fields their
		// children.
		return Fill(Prefab<T>("UI/" + (name ?? typeof(T).Name), UI));
	}

	static void UIPanels()
	{
		UIPrefab<QuitConfirm>();
		UIPrefab<CoinNotEnough>();
		UIPrefab<ChallengePanel>();
		UIPrefab<GameOverPanel>();
		UIPrefab<EdgeIndicator>();
		// One GuidePanel component serves all five steps, and each is registered under its own
		// prefab name.
		foreach (var step in new[] { "JoyStick", "Generator", "Enemy", "Supply", "Door" })
			UIPrefab<GuidePanel>("GuidePanel_" + step);
		// Built without Fill, with the bar starting empty.
		Prefab<UIProgressBar>("UI/GeneratorProgress", UI).value = 0;

		var fader = Prefab<SceneFader>("UI/SceneFader", UI);
		// The fader is wired by hand, and its tween is disabled so it waits to be played.
		fader.mask = Add<UISprite>("mask", fader.gameObject);
		fader.maskTweenAlpha = fader.mask.gameObject.AddComponent<TweenAlpha>();
		fader.maskTweenAlpha.enabled = false;

		var victory = Prefab<VictoryPanel>("UI/VictoryPanel", UI);
		// challengeNode is set before Fill, so Fill leaves it alone and fills only the remaining
		// fields.
		Challenges(victory.challengeNode = Obj("challengeNode", victory.gameObject));
		Fill(victory);

		var lang = Prefab<LangPanel>("UI/LangPanel", UI);
		Put(lang, "container");
		lang.itemPrefab = Obj("itemPrefab", lang.gameObject);
		lang.itemPrefab.SetActive(false);
		// The item template is hidden. Fill skips game-type fields, so the link back to the panel
		// is set after it.
		Fill(lang.itemPrefab.AddComponent<LangItem>()).panel = lang;

		var share = UIPrefab<ShareMenu>();
		// finalTexture was made by Fill above; here it gets a screen-sized render texture with a
		// 24-bit depth buffer.
		share.finalTexture.mainTexture = new RenderTexture(Screen.width, Screen.height, 24);
	}

	// Art from the asset bundles and the skin models: blank placeholders.
	static void Blanks()
	{
		// These load as bundle "Effects" through CommonUI.loadPrefabFromAssetBundle, which joins
		// the bundle and the name with a slash.
		foreach (var fx in new[] { "HitEnemyEffect", "Bullet_400096", "FrozenEffect", "SupplyExplodeEffect",
			"SupplyFrozenEffect", "SupplyShieldEffect", "SupplyTorpedoEffect", "CometEffect", "Bullet_1", "Bullet_2",
			"Bullet_3", "SupplyHpEffect", "SupplyCoinEffect", "SupplyEnterEffect", "RainEffect" })
			Reg("Effects/" + fx, Obj(fx));
		var generator = Reg("Buildings/400070", Obj("400070"));
		// The generator's effect children start inactive.
		foreach (var child in new[] { "turnedOnEffect", "rangeEffect", "fixingEffect", "finishFixEffect" })
			Obj(child, generator).SetActive(false);
		Reg("Others/400096", Obj("400096"));
		foreach (var id in new[] { 220001, 220002, 220003, 220004, 220005, 220006, 220008 })
			Reg("Supply/" + id, Obj(id.ToString()));
		// These are the skin models that Character.Start loads through
		// CommonUI.loadCharacterModelFromAssetBundle. The blanks hold no Animator, so Character's
		// playAnimation finds none.
		for (int skin = 100001; skin <= 100003; skin++)
			Reg("Characters/" + skin, Obj(skin.ToString()));
	}
}
