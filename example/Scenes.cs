// Host: the scene builders, one for each scene that the game loads (what its .unity files hold).
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Scenes
{
	/// <summary>
	/// Base ids of the normal stages; Register adds four numbered variants after each one.
	/// </summary>
	public static readonly int[] NormalStages = { 11000, 12000, 13000 };

	public static void Register()
	{
		// Each scene name maps to the builder that makes that scene's objects when it is loaded.
		Engine.RegisterScene("LaunchScene", Launch);
		Engine.RegisterScene("MenuScene", Menu);
		// Wrapped in a lambda so the object Ground returns is dropped.
		Engine.RegisterScene("Stage_Main", () => Ground());
		Engine.RegisterScene("StageScene", StageScene);
		Engine.RegisterScene("MainScene", MainScene);
		Engine.RegisterScene("EquipmentScene", Equipment);
		Engine.RegisterScene("SkinScene", Skin);
		Engine.RegisterScene("SupplyScene", Supply);
		Engine.RegisterScene("IapCoinScene", IapCoin);
		Engine.RegisterScene("SettingScene", Setting);
		// Stage_10000 is the tutorial, a day stage; Stage_10001 is a normal day stage.
		Engine.RegisterScene("Stage_10000", () => Stage(false, true));
		Engine.RegisterScene("Stage_10001", () => Stage(false));
		foreach (int id in NormalStages)
			for (int v = 1; v <= 4; v++)
			{
				// Even variants are night stages: 11000 gives Stage_11001 day, 11002 night, 11003
				// day and 11004 night. night is declared inside the loop, so each lambda keeps its
				// own value.
				bool night = v % 2 == 0;
				Engine.RegisterScene("Stage_" + (id + v), () => Stage(night));
			}
	}

	// The app object: services that live through every scene (NotDestroy).
	static void Launch()
	{
		var app = Obj("AppDelegate");
		app.AddComponent<AppDelegate>();
		app.AddComponent<NotDestroy>();
		var audio = app.AddComponent<AudioPlayer>();
		// Two AudioSource children, of which only the music player loops.
		audio.soundPlayer = Add<AudioSource>("soundPlayer", app);
		audio.musicPlayer = Add<AudioSource>("musicPlayer", app);
		audio.musicPlayer.loop = true;
		app.AddComponent<LangController>();
		app.AddComponent<Guider>().flag = new Guider.GuideFlag(); // the scene's serialized value
		app.AddComponent<AdsController>();
		app.AddComponent<HttpManager>();
		app.AddComponent<ImageLoader>();
		app.AddComponent<BundleLoader>();
		app.AddComponent<PublishController>();
	}

	static void Menu()
	{
		var root = UIRootObj();
		Fill(Add<MenuSceneController>("MenuSceneController", root));
		Fill(Add<MoneyNode>("MoneyNode", root));
	}

	static GameObject Ground()
	{
		var env = Obj("Environment");
		env.layer = Environment;
		// The ground's collider: a sphere so large that its top is the flat ground at y 0.
		var ground = Obj("Ground", env).AddComponent<SphereCollider>();
		ground.radius = 1000;
		ground.center = new Vector3(0, -1000, 0);
		return env;
	}

	// A list screen: controller with its scroll view and a hidden item template inside the list.
	static GameObject ListScreen<C, I>(string name, out C ctrl, out I item, params string[] itemSkip)
		where C : Component where I : Component
	{
		var root = UIRootObj();
		ctrl = Add<C>(name, root);
		// Put fills the scroll view's own fields because it is a game type, and that is what
		// provides the container read on the next line.
		Put(ctrl, "scrollview");
		var container = ((MyScrollView)Get(ctrl, "scrollview")).container.gameObject;
		// This is the UICenterOnChild that the center command and CenterOnClick find through
		// GetComponentInParent.
		container.AddComponent<UICenterOnChild>();
		var template = Template("itemPrefab", container);
		Set(ctrl, "itemPrefab", template);
		// This makes a click centre the item, and TakesClicks lists the item as a button.
		template.AddComponent<CenterOnClick>();
		// Fields named in itemSkip stay unset so the caller can supply them.
		item = Fill(template.AddComponent<I>(), itemSkip);
		return root;
	}

	static void StageScene()
	{
		// tweenPos is skipped so that the tween sits on the stage sprite's object rather than on a
		// child of its own.
		var root = ListScreen<StageSceneController, StageItem>("StageSceneController", out var c, out var item, "tweenPos");
		item.ctrl = c;
		var tween = item.stageSp.gameObject.AddComponent<TweenPosition>();
		// The tween moves 20 units up and stays disabled until played.
		tween.to = new Vector3(0, 20, 0);
		tween.enabled = false;
		item.tweenPos = tween;
		var locked = Put(c, "coinUnlockBtn");
		Put(c, "coinUnlockPriceLabel", locked);
		// Put returns the object it made, so nested calls build the hierarchy: the iap button sits
		// under the coin button, and each price label sits under its button.
		Put(c, "iapUnlockPriceLabel", Put(c, "iapUnlockBtn", locked));
		Put(c, "selectBtn", Put(c, "selectNode"));
		Challenges(Put(c, "challengeNode"));
		// Fill comes last, so it fills only the fields the Puts left unset.
		Fill(c);
		Fill(Add<MoneyNode>("MoneyNode", root));
	}

	static void Skin()
	{
		ListScreen<SkinSceneController, SkinItem>("SkinSceneController", out var c, out var item);
		item.ctrl = c;
		var locked = Put(c, "coinUnlockBtn");
		Put(c, "coinUnlockPriceLabel", locked);
		Put(c, "iapUnlockPriceLabel", Put(c, "iapUnlockBtn", locked));
		Fill(c);
	}

	static void Supply()
	{
		ListScreen<SupplySceneController, SupplyItem>("SupplySceneController", out var c, out _);
		Fill(c);
	}

	static void IapCoin()
	{
		ListScreen<IapCoinSceneController, IapCoinItem>("IapCoinSceneController", out var c, out _);
		Fill(c);
	}

	static void Equipment()
	{
		var root = UIRootObj();
		var c = Add<EquipmentSceneController>("EquipmentSceneController", root);
		// The shop grid holds four tiles per row.
		Put(c, "shopListContainer").AddComponent<UIGrid>().maxPerLine = 4;
		// The shop tile template is hidden under the controller, and its links are set by hand.
		var tile = Template("shopEquipmentItemPrefab", c.gameObject).AddComponent<ShopEquipmentItem>();
		c.shopEquipmentItemPrefab = tile.gameObject;
		tile.equipmentSceneController = c;
		Put(tile, "widgeBgImg");
		var onSale = Put(tile, "onSaleContainer");
		// These four sit under the on-sale container.
		foreach (var f in new[] { "itemLevel", "itemImg", "nameLabel", "coinLabel" }) Put(tile, f, onSale);
		Put(tile, "soldOutContainer");
		var mine = Put(c, "myEquipNode");
		// Each slot's object also gets a PlayerEquipmentItem, which is filled in turn.
		foreach (var f in new[] { "playerHeadEquip", "playerBodyEquip", "playerHandEquip", "playerShoeEquip" })
			Fill(Put(c, f, mine).AddComponent<PlayerEquipmentItem>());
		var compare = Put(c, "compareNode");
		Put(c, "playerOldItem", compare);
		Put(c, "playerNewItem", compare);
		Put(c, "coinLabel", compare);
		Put(c, "buyLabel", Put(c, "buyBtn", compare));
		// Hidden only after all its children exist.
		compare.SetActive(false);
		Fill(c);
	}

	static void Setting()
	{
		var root = UIRootObj();
		var c = Fill(Add<SettingSceneController>("SettingSceneController", root));
		// Changes to the filled toggles reach the controller's handlers through these onChange
		// delegates.
		c.soundToggle.onChange.Add(new EventDelegate(c.onSoundToggleChange));
		c.musicToggle.onChange.Add(new EventDelegate(c.onMusicToggleChange));
		c.joyStickToggle.onChange.Add(new EventDelegate(c.onJoyStickToggleChange));
	}

	static void MainScene()
	{
		var c = Add<MainSceneController>("MainSceneController");
		// The camera sits 12 units up and 10 back, tilted 50 degrees down.
		var cam = Obj("Main Camera", null, 0, 12, -10);
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(50, 0, 0);
		cam.AddComponent<Camera>();
		c.gameCamera = cam.AddComponent<ThirdPersonCamera>();
		// Camera movement is bounded to x from -30 to 30 and z from -40 to 30.
		c.gameCamera.moveLimit = new ThirdPersonCamera.MoveLimit { limitX = true, limitZ = true, xMin = -30, xMax = 30, zMin = -40, zMax = 30 };
		c.gameCamera.zoomLimit = new ThirdPersonCamera.ZoomLimit();
		// Fog of war is present but disabled.
		cam.AddComponent<FoW.FogOfWar>().enabled = false;

		var ch = Obj("Character");
		ch.layer = CharacterLayer;
		// The CharacterController goes on before Character, whose Awake looks it up; its centre at
		// 1 lifts the capsule off the ground.
		var body = ch.AddComponent<CharacterController>();
		body.center = new Vector3(0, 1, 0);
		c.character = ch.AddComponent<Character>();
		Fill(Add<NameBoard>("NameBoard", ch));
		c.enemyNode = Obj("enemyNode");
		c.supplyNode = Obj("supplyNode");

		var ui = UIRootObj();
		var hud = Obj("HUD", ui);
		Put(c, "hpBar", hud);
		Put(c, "timeLabel", hud);
		Put(c, "scoreLabel", hud);
		// The score starts at "0".
		c.scoreLabel.text = "0";
		var combo = Put(c, "comboNode", hud);
		combo.AddComponent<TweenScale>().enabled = false;
		Put(c, "comboLabel", combo);
		// The combo node starts hidden, with its scale tween disabled.
		combo.SetActive(false);

		var run = Add<RunTap>("runTap", ui);
		// The run button sits at lower right and the joystick frame at lower left, in UI units,
		// which are one a pixel.
		run.transform.localPosition = new Vector3(500, -250, 0);
		Fill(run).runningSp.enabled = false;
		c.runTap = run;
		var joy = Add<JoyStick>("joyStick", ui);
		joy.character = c.character;
		var frame = Put(joy, "frame");
		frame.transform.localPosition = new Vector3(-500, -250, 0);
		// The frame is 200 by 200.
		joy.frame.width = joy.frame.height = 200;
		Put(joy, "ball", frame);
		c.joyStick = joy;

		var inv = Add<InventoryPanel>("inventoryPanel", ui);
		inv.transform.localPosition = new Vector3(-200, -300, 0);
		Put(inv, "container").AddComponent<UIGrid>().cellWidth = 120;
		inv.itemPrefab = Template("itemPrefab", inv.gameObject);
		// propInfo is left unset by Fill.
		Fill(inv.itemPrefab.AddComponent<InventoryItem>(), "propInfo");
		c.inventoryPanel = inv;

		var fader = Add<MainSceneFader>("fader", ui);
		var mask = Put(fader, "mask");
		fader.maskTweenAlpha = mask.AddComponent<TweenAlpha>();
		// The mask fades from opaque to clear in 0.5 s and the stage name grows to 1.5 times its
		// size in 0.5 s; every tween waits disabled.
		fader.maskTweenAlpha.from = 1;
		fader.maskTweenAlpha.to = 0;
		fader.maskTweenAlpha.duration = 0.5f;
		fader.maskTweenAlpha.enabled = false;
		var title = Put(fader, "stageNameLabel");
		fader.stageNameTweenAlpha = title.AddComponent<TweenAlpha>();
		fader.stageNameTweenAlpha.enabled = false;
		fader.stageNameTweenScale = title.AddComponent<TweenScale>();
		fader.stageNameTweenScale.to = new Vector3(1.5f, 1.5f, 1.5f);
		fader.stageNameTweenScale.duration = 0.5f;
		fader.stageNameTweenScale.enabled = false;
		c.fader = fader;
	}

	// A stage: ground, enemy points, generator points, the exit and its door; night marker.
	static void Stage(bool night, bool tutorial = false)
	{
		Ground();
		// The tutorial has one enemy point and other stages have two.
		foreach (var p in tutorial ? new[] { new Vector3(20, 0, 20) } : new[] { new Vector3(20, 0, 20), new Vector3(-20, 0, 15) })
		{
			var ep = Obj("EnemyPoint", null, p.x, p.y, p.z);
			ep.tag = "EnemyPoint";
			var e = ep.AddComponent<EnemyPoint>();
			e.firstDelay = 8;
			// Tutorial spawns are sparser: every 25 to 30 s, one enemy, type 1 only, against every
			// 15 to 20 s, one or two enemies, types 1 to 3.
			e.intervalMin = tutorial ? 25 : 15;
			e.intervalMax = tutorial ? 30 : 20;
			e.spawnCntMin = 1;
			e.spawnCntMax = tutorial ? 1 : 2;
			e.wideX = e.wideZ = 3;
			e.enemyTypes = tutorial ? new List<int> { 1 } : new List<int> { 1, 2, 3 };
		}
		// Four generator points, each tagged Generator.
		foreach (var p in new[] { new Vector3(8, 0, 4), new Vector3(-8, 0, -4), new Vector3(0, 0, 12), new Vector3(12, 0, -10) })
			Obj("Generator", null, p.x, p.y, p.z).tag = "Generator";
		Obj("VictoryPoint", null, 0, 0, -15).tag = "VictoryPoint";
		// The door stands behind the victory point, with its portal hidden and an animated model.
		var door = Obj("Door", null, 0, 0, -17);
		door.tag = "Door";
		Obj("portal", door).SetActive(false);
		Obj("doorModel", door).AddComponent<Animator>();
		// Night stages differ only by this empty marker object.
		if (night) Obj("IsNightStage");
	}
}

// Stands in for NGUI's UICenterOnClick on the list items: a click centres the item in its list.
public class CenterOnClick : MonoBehaviour
{
	/// <summary>
	/// GameHost's clickable scan picks this up because it counts CenterOnClick by type; the
	/// UICenterOnChild it finds is the one on the list container.
	/// </summary>
	void OnClick()
	{
		var center = GetComponentInParent<UICenterOnChild>();
		// With no centring parent, a click does nothing.
		if (center != null) center.CenterOn(transform);
	}
}
