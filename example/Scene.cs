using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Does the Unity scene's part: builds the game's objects with their components and public fields
/// wired, the prefabs, the level data and the navmesh areas, then activates them (Awake, OnEnable).
/// Shared by the example and the tests.
/// </summary>
public class Scene
{
	public const int PlayerLayer = 8;
	public static readonly string[] SoldierClips = { "Idle 1 (gun down)", "Walk (gun down)", "Scratching_head", "Standing firing 1",
		"Crouch(firing_1)", "Prone(firing_1)", "Prone(down)", "Prone(UP)", "Reload_rifle", "un-jam", "Point_forward(gun_down)",
		"angrily_part1", "angrily_part2", "angrily_part3", "Crouch idle (gun down, knee)", "Walk (gun up)", "Walk backwards (gun up)",
		"Strafe right (gun up)", "Strafe left (gun up)", "Run (gun up)", "Scared (no gun)", "attack01" };

	public GameObject Root, Prefabs;
	public List<UILabel> Labels = new List<UILabel>();
	public List<GameObject> Screens = new List<GameObject>();
	public Light Sun;
	public UpdateSelfRopePositions Rope;
	public RampController TestRamp;
	public GameObject Character, AnimationTester, LevelSelect, UIRootObject;

	GameObject Make(string name, Transform parent, Vector3 position = new Vector3())
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.position = position;
		return g;
	}

	T Add<T>(string name, Transform parent, Vector3 position = new Vector3()) where T : Component
	{
		return Make(name, parent, position).AddComponent<T>();
	}

	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

	UILabel Label(string name, Transform parent)
	{
		UILabel label = Add<UILabel>(name, parent);
		Labels.Add(label);
		return label;
	}

	static BoxCollider Box(GameObject g, Vector3 center, Vector3 size)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	static Mesh BoxMesh(Vector3 size)
	{
		Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, size } };
		mesh.RecalculateBounds();
		return mesh;
	}

	/// <summary>
	/// The map of the mode: Beach levels spawn their ships on the water, the others spawn on land.
	/// Level 0 is the tutorial, level 1 has patrol points and a soldier on a building, level 2 has
	/// two soldiers close together.
	/// </summary>
	public static Scene Build(GamemodeManager.Modes Mode)
	{
		Scene s = new Scene();
		s.Root = new GameObject("Scene");
		s.Root.SetActive(false);
		s.Prefabs = new GameObject("Prefabs");
		s.Prefabs.SetActive(false);
		Transform root = s.Root.transform;
		LayerMask ground = 1, sight = 1 | 1 << PlayerLayer;

		// World: land from z = -1000 up, water below it, and a building.
		Box(s.Make("Ground", root), new Vector3(0, -1, 0), new Vector3(3000, 2, 2000));
		GameObject building = s.Make("Building", root);
		building.tag = "Building";
		Box(building, new Vector3(40, 2, 40), new Vector3(20, 4, 20));
		NavMesh.AddArea("Default", new Bounds(Vector3.zero, new Vector3(3000, 0, 2000)));
		NavMesh.AddArea("Water", new Bounds(new Vector3(0, 0, -1500), new Vector3(3000, 0, 1000)));

		// Player, camera and gun.
		PlayerManager player = s.Add<PlayerManager>("Player", root);
		player.gameObject.AddComponent<PlayerMovementController>();
		player.SelfAudioSource = player.gameObject.AddComponent<AudioSource>();
		player.BulletWhistleSFX = Clip("BulletWhistle", 0.5f);
		player.PlayerDamaged = Clip("PlayerDamaged", 1f);
		player.FallDamage.Add(Clip("FallDamage", 1f));
		GameObject hitBox = s.Make("PlayerCollider", player.transform);
		hitBox.tag = "Player";
		hitBox.layer = PlayerLayer;
		Box(hitBox, new Vector3(0, -1.5f, 0), new Vector3(1.5f, 3.5f, 1.5f));
		player.MainCamera = s.Add<Camera>("Main Camera", root);
		Rigidbody cameraBody = player.MainCamera.gameObject.AddComponent<Rigidbody>();
		GameCameraManager cameras = s.Add<GameCameraManager>("GameCameraManager", root);
		cameras.MainCamera = player.MainCamera;
		GunManager gun = s.Add<GunManager>("GunManager", root);
		gun.GunModel = s.Make("GunModel", player.MainCamera.transform);

		// UI: root with drag camera, HUD, panels and end screens.
		s.UIRootObject = s.Make("UI Root", root);
		player.DraggableCamera = s.UIRootObject.AddComponent<UIDraggableCamera>();
		DragMoveCam drag = s.UIRootObject.AddComponent<DragMoveCam>();
		drag.SelfUIRoot = s.UIRootObject.AddComponent<UIRoot>();
		drag.MainCamera = cameraBody;
		player.IngameUI = s.Make("IngameUI", s.UIRootObject.transform);
		Transform hud = player.IngameUI.transform;
		player.HealthDisplay = s.Label("HealthDisplay", hud);
		player.TargetsDisplay = s.Label("TargetsDisplay", hud);
		player.LevelNumberDisplay = s.Label("LevelNumberDisplay", hud);
		player.NewWaveCountdown = s.Make("NewWaveCountdown", hud);
		player.NewWaveCountdown.SetActive(false);
		player.NextWaveLabel = s.Label("NextWaveLabel", player.NewWaveCountdown.transform);
		BloodScreenManager blood = s.Add<BloodScreenManager>("BloodScreenManager", root);
		blood.BloodOverlay = s.Add<UIWidget>("BloodOverlay", hud);
		s.Add<RadarManager>("RadarManager", root).RadarPanel = s.Make("Radar", hud);
		s.Add<TutorialManager>("TutorialManager", root).TutorialPanel = s.Make("Tutorial", hud);
		ScreenManager screens = s.Add<ScreenManager>("ScreenManager", root);
		foreach (string name in new[] { "LevelComplete", "LevelFailed", "ZombieModeEnd" })
		{
			GameObject panel = s.Make(name, s.UIRootObject.transform);
			panel.SetActive(false);
			s.Screens.Add(panel);
		}
		screens.ScreenPanels = s.Screens;
		screens.FailedReasonLabel = s.Label("FailedReasonLabel", s.Screens[1].transform);
		UILabel finalScores = s.Label("ZombieFinalScores", s.Screens[2].transform);
		finalScores.gameObject.AddComponent<SetZombieFinalScores>().SelfLabel = finalScores;
		s.Label("ZombieHighscore", s.Screens[2].transform).gameObject.AddComponent<SetZombieHighscore>();

		// Level select screen: its icons are anchored to points and re-anchored when it opens.
		s.LevelSelect = s.Make("LevelSelect", s.UIRootObject.transform);
		s.LevelSelect.SetActive(false);
		DelayedUpdate icons = s.LevelSelect.AddComponent<DelayedUpdate>();
		for (int i = 0; i < 3; i++)
		{
			UIWidget icon = s.Add<UIWidget>("LevelIcon" + i, s.LevelSelect.transform);
			icon.AnchorTarget = s.Make("IconAnchor" + i, s.UIRootObject.transform, new Vector3(100 * i, 50, 0)).transform;
			icons.LevelIcons.Add(icon);
		}

		// Mode, sky, sound.
		GamemodeManager modes = s.Add<GamemodeManager>("GamemodeManager", root);
		modes.BossLevels.Add(2);
		SkyboxManager sky = s.Add<SkyboxManager>("SkyboxManager", root);
		sky.Skybox = s.Add<Renderer>("Skybox", root);
		foreach (string name in new[] { "Normal", "Spooky", "Beach" })
			sky.SkyboxMaterials.Add(new Material(Shader.Find("Skybox/6 Sided")) { name = name });
		s.Sun = s.Add<Light>("Sun", root);
		sky.Lights.Add(s.Sun);
		Light fill = s.Add<Light>("Fill", root);
		fill.intensity = 0.5f;
		sky.Lights.Add(fill);
		SetSoundscapeSFX soundscape = s.Add<SetSoundscapeSFX>("Soundscape", root);
		soundscape.SelfSource = soundscape.gameObject.AddComponent<AudioSource>();
		soundscape.MenuSFX = Clip("Menu", 60);
		soundscape.SoldierModeSFX = Clip("SoldierMode", 60);
		soundscape.ZombieModeSFX = Clip("ZombieMode", 60);
		soundscape.BeachModeSFX = Clip("BeachMode", 60);
		soundscape.SoliderModeTransform = s.Make("SoldierSoundscape", root, new Vector3(0, 10, 50)).transform;
		soundscape.ZombieModeTransform = s.Make("ZombieSoundscape", root, new Vector3(0, 10, 60)).transform;
		soundscape.BeachModeTransform = s.Make("BeachSoundscape", root, new Vector3(0, 10, -1000)).transform;
		SetSFX sfx = s.Add<SetSFX>("SFX", root);
		sfx.SelfSource = sfx.gameObject.AddComponent<AudioSource>();
		sfx.MissionStartDrum = Clip("MissionStartDrum", 2);
		sfx.Beep = Clip("Beep", 0.2f);

		// Enemies, ships and covers.
		EnemyManager enemies = s.Add<EnemyManager>("EnemyManager", root);
		enemies.Taunts.Add(Clip("Taunt", 1.5f));
		enemies.ZombieTaunts.Add(Clip("Groan", 1.5f));
		ShipDestinationManager landing = s.Add<ShipDestinationManager>("ShipDestinationManager", root);
		landing.MaxXCoord = 100;
		CoverManager covers = s.Add<CoverManager>("CoverManager", root);
		foreach (Vector3 at in new[] { new Vector3(0, 0, 30), new Vector3(0, 0, -10), new Vector3(10, 0, 60) })
			covers.CoverInfo.Add(new CoverData { CoverTransform = s.Make("Cover", root, at).transform });

		player.AIPrefab_1 = s.Soldier("Soldier_1", ground, sight);
		player.AIPrefab_2 = s.Soldier("Soldier_2", ground, sight);
		player.AIZombiePrefab = s.Soldier("Zombie", ground, sight);
		player.ShipPrefab = s.Ship(ground);
		gun.BulletPrefab = s.Add<BulletHandler>("Bullet", s.Prefabs.transform).gameObject;

		// Level data: spawn points (the first is the player's) and patrol points.
		LevelDataManager levels = s.Add<LevelDataManager>("LevelDataManager", root);
		Vector3[][] spawns = Mode == GamemodeManager.Modes.Beach
			? new[] { new[] { new Vector3(0, 0, -950), new Vector3(0, 0, -1300), new Vector3(30, 0, -1300) },
					  new[] { new Vector3(0, 0, -950), new Vector3(0, 0, -1300), new Vector3(30, 0, -1300), new Vector3(60, 0, -1300) },
					  new[] { new Vector3(0, 0, -950), new Vector3(0, 0, -1300), new Vector3(30, 0, -1300) } }
			: new[] { new[] { Vector3.zero, new Vector3(0, 0, 30), new Vector3(10, 0, 30) },
					  new[] { Vector3.zero, new Vector3(0, 0, 60), new Vector3(20, 0, 80), new Vector3(40, 4, 40) },
					  new[] { Vector3.zero, new Vector3(0, 0, 50), new Vector3(15, 0, 50) } };
		for (int l = 0; l < spawns.Length; l++)
		{
			LevelDataManager.LevelData level = new LevelDataManager.LevelData();
			for (int i = 0; i < spawns[l].Length; i++)
			{
				LevelDataHandler spawn = s.Add<LevelDataHandler>("Spawn" + l + "_" + i, root, spawns[l][i]);
				spawn.IsPlayerSpawn = i == 0;
				level.SpawnPoints.Add(spawn);
			}
			if (l == 1 && Mode != GamemodeManager.Modes.Beach)
				foreach (Vector3 at in new[] { new Vector3(-30, 0, 60), new Vector3(30, 0, 100), new Vector3(0, 0, 120) })
					level.PatrolPoints.Add(s.Make("Patrol", root, at).transform);
			levels.Levels.Add(level);
		}

		// Props: a rope, a character of two skinned meshes, an animation tester, and beside it a ramp in
		// test mode, high enough that its tip meets no ground.
		s.Rope = s.Add<UpdateSelfRopePositions>("Rope", root);
		s.Rope.gameObject.AddComponent<Renderer>();
		s.Rope.LeftLineRenderer = s.Add<LineRenderer>("LeftRope", s.Rope.transform);
		s.Rope.RightLineRenderer = s.Add<LineRenderer>("RightRope", s.Rope.transform);
		for (int i = 0; i < 3; i++)
		{
			s.Rope.LeftRopeTransforms.Add(s.Make("LeftKnot", s.Rope.transform, new Vector3(-1, 5 - i, 0)).transform);
			s.Rope.RightRopeTransforms.Add(s.Make("RightKnot", s.Rope.transform, new Vector3(1, 5 - i, 0)).transform);
		}
		s.Rope.LeftLineRenderer.positionCount = s.Rope.RightLineRenderer.positionCount = 3;
		s.Character = s.Make("Character", root);
		s.Character.AddComponent<SkinnedMeshCombiner>();
		s.SkinnedPart("Body", 4, 64, new Vector3(0, 1, 0));
		s.SkinnedPart("Head", 3, 32, new Vector3(0, 2, 0));
		s.AnimationTester = s.Make("AnimationTester", root);
		Animation testerAnimation = s.AnimationTester.AddComponent<Animation>();
		testerAnimation.AddClip(new AnimationClip { length = 2 }, "Idle");
		testerAnimation.AddClip(new AnimationClip { length = 3 }, "T-pose");
		s.AnimationTester.AddComponent<DebugTestAnimations>();
		s.TestRamp = s.Ramp("TestRamp", root, new Vector3(5, 10, 0), 20, ground);
		s.TestRamp.TestMode = true;

		s.Root.SetActive(true);
		return s;
	}

	void SkinnedPart(string name, int vertexCount, int textureWidth, Vector3 position)
	{
		SkinnedMeshRenderer part = Add<SkinnedMeshRenderer>(name, Character.transform, position);
		part.sharedMesh = new Mesh { vertices = new Vector3[vertexCount], uv = new Vector2[vertexCount], boneWeights = new BoneWeight[vertexCount] };
		for (int i = 0; i < vertexCount; i++)
		{
			part.sharedMesh.vertices[i] = new Vector3(i, 0, 0);
			part.sharedMesh.uv[i] = new Vector2(i % 2, i / 2 % 2);
			part.sharedMesh.boneWeights[i] = new BoneWeight { boneIndex0 = 0, boneIndex1 = 1, weight0 = 1 };
		}
		part.bones = new[] { Make(name + "Bone0", Character.transform, position).transform, Make(name + "Bone1", Character.transform, position).transform };
		part.material = new Material(Shader.Find("Diffuse")) { mainTexture = new Texture2D(textureWidth, 64) };
	}

	GameObject Soldier(string name, LayerMask ground, LayerMask sight)
	{
		EnemyHandler soldier = Add<EnemyHandler>(name, Prefabs.transform);
		soldier.SelfAnimation = soldier.gameObject.AddComponent<Animation>();
		foreach (string clip in SoldierClips)
			soldier.SelfAnimation.AddClip(new AnimationClip { length = clip.Contains("firing") ? 0.5f : 1.5f }, clip);
		soldier.SelfAudioSource = soldier.gameObject.AddComponent<AudioSource>();
		soldier.SelfGunAudioSource = soldier.gameObject.AddComponent<AudioSource>();
		soldier.AIGunFire = Clip("AIGunFire", 0.3f);
		soldier.AIGunReload = Clip("AIGunReload", 1.5f);
		soldier.SelfAgent = soldier.gameObject.AddComponent<NavMeshAgent>();
		soldier.LineOfSightLayerMask = sight;
		soldier.HeadTransform = Make("Head", soldier.transform, new Vector3(0, 1.7f, 0)).transform;
		soldier.MuzzleFlash = Add<vp_MuzzleFlash>("MuzzleFlash", soldier.transform, new Vector3(0.3f, 1.4f, 0.8f));
		Add<Rigidbody>("Spine", soldier.transform, new Vector3(0, 1.2f, 0));
		Add<Rigidbody>("Legs", soldier.transform, new Vector3(0, 0.5f, 0));
		soldier.SelfRotateToGroundNormal = soldier.gameObject.AddComponent<RotateToGroundNormal>();
		soldier.SelfRotateToGroundNormal.GroundLayerMask = ground;
		soldier.GroundAlignmentTransform = soldier.transform;
		return soldier.gameObject;
	}

	GameObject Ship(LayerMask ground)
	{
		ShipHandler ship = Add<ShipHandler>("Ship", Prefabs.transform);
		ship.SelfNavAgent = ship.gameObject.AddComponent<NavMeshAgent>();
		ship.SelfNavAgent.speed = 20;
		ship.SelfNavAgent.baseOffset = 1;
		ship.SelfNavAgent.stoppingDistance = 1;
		ship.SelfNavAgent.enabled = false;
		ship.SelfRigidbody = ship.gameObject.AddComponent<Rigidbody>();
		// The main ramp would swing below level, so on land it stops where its tip meets the ground.
		ship.MainRampController = Ramp("MainRamp", ship.transform, new Vector3(0, 1, 4), 20, ground);
		ship.SmallRampController = Ramp("SmallRamp", ship.transform, new Vector3(0, 1, -4), 0, ground);
		ship.ExitPosition = Make("ExitPosition", ship.transform, new Vector3(0, 0, 20)).transform;
		return ship.gameObject;
	}

	RampController Ramp(string name, Transform parent, Vector3 hinge, float openAngle, LayerMask ground)
	{
		RampController ramp = Add<RampController>(name, parent, hinge);
		ramp.FullOpenAngle = openAngle;
		ramp.SelfMesh = ramp.gameObject.AddComponent<MeshFilter>();
		ramp.SelfMesh.sharedMesh = BoxMesh(new Vector3(4, 0.5f, 6));
		ramp.InitialAngle = ramp.FullClosedAngle;
		ramp.TimeToRaiseLower = 25;
		ramp.GroundLayerMask = ground;
		ramp.transform.localEulerAngles = new Vector3(ramp.FullClosedAngle, 0, 0);
		return ramp;
	}

	/// <summary>The menu's part: sets the mode and level and enters the level.</summary>
	public static void EnterLevel(GamemodeManager.Modes Mode, int Level)
	{
		GamemodeManager.Instance.SetMode(Mode);
		GamemodeManager.Instance.CurrentLevel = Level;
		PlayerManager.Instance.PlayerEnterLevel();
	}
}
