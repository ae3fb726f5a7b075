// A map scene, as the engine loads it: each root built inactive, its children and fields set, then all
// activated, so Awake sees the serialized fields. In a room it is a match (teams, in-game menus, waves,
// vehicles, nameplates); with no room it is a singleplayer map: the player at its spawn, an AI bot, a Save.
// Layout (metres, the ground's top at y 0, everything in +x +z, spawns facing +z): the tank stands ahead of
// the Red spawn with a rank-locked and a demo-locked wreck on either side and the kill zone behind; the
// helicopter ahead of the Blue spawn; the ladder ahead of the singleplayer spawn with a mine behind it and
// the AI bot a little beyond its aggro radius; a second mine lies in the tank's way.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public static class MapScene {
	// The map's waves as saved data: each entry a JsonUtility XmlWaveAi (repeats merge into one).
	static readonly XmlSaveWaves[] savedWaves = {
		new XmlSaveWaves("Wave 1: the dead walk", new[] { WaveAi("Zombie", 1), WaveAi("Zombie", 1) }),
		new XmlSaveWaves("Wave 2: they brought guns", new[] { WaveAi("Zombie", 2), WaveAi("GunBot", 1) })
	};

	static string WaveAi(string prefab, int count) {
		return "{\"prefab\":\"" + prefab + "\",\"numberToSpawn\":" + count + "}";
	}

	public static void Build(string mapName) {
		bool online = PhotonNetwork.room != null;
		List<GameObject> roots = new List<GameObject>();
		System.Func<string, GameObject> root = name => {
			GameObject g = B.Obj(name, null, false);
			roots.Add(g);
			return g;
		};

		root("EventSystem").AddComponent<EventSystem>();
		// The overview camera: the first camera tagged MainCamera, so Camera.main for the whole map (nothing
		// turns it off when a player spawns). Its 20 degree pitch keeps LadderPlayer climbing up, not down.
		GameObject cam = root("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(45, 25, -30);
		cam.transform.rotation = Quaternion.Euler(20, 0, 0);
		GameObject ground = root("Ground");
		ground.tag = "Ground";
		Prefabs.Box(ground, new Vector3(50, -0.5f, 50), new Vector3(120, 1, 120));
		GameObject flag = World(root, mapName);

		// ---- the in-game canvas
		GameObject ui = root("Ingame");
		ui.AddComponent<Canvas>();
		ui.AddComponent<MenuButtonHandler>();
		IngameInterface ii = ui.AddComponent<IngameInterface>();
		Transform t = ui.transform;

		ii.Menu = B.Obj("Menu", t, false);
		ii.Menu.AddComponent<TiltWindow>();
		Transform menu = ii.Menu.transform;
		Menu("Resume", menu, ButtonAction.IngameResume);
		Menu("Settings", menu, ButtonAction.IngameSettings);
		Menu("ChangeTeam", menu, ButtonAction.IngameChangeTeam);
		Menu("Disconnect", menu, ButtonAction.IngameDisconnect);
		ii.ffaJoinButtonText = Picker("JoinRed", menu, 0, "Join Red");
		Picker("JoinBlue", menu, 1, "Join Blue");

		ii.Scores = B.Obj("Scores", t, false);
		ScoreBoard sb = ii.ScoreBoard = ii.Scores.AddComponent<ScoreBoard>();
		sb.TeamAName = B.Text("RedName", ii.Scores.transform);
		sb.TeamBName = B.Text("BlueName", ii.Scores.transform);
		sb.TeamAContent = B.Obj("Red", ii.Scores.transform).transform;
		sb.TeamBContent = B.Obj("Blue", ii.Scores.transform).transform;
		sb.ScorePlayerSlot = Resources.Load<GameObject>("ui/ScoreSlot");
		ii.ScoresDM = B.Obj("ScoresDM", t, false);
		ScoreboardDM dm = ii.DMBoard = ii.ScoresDM.AddComponent<ScoreboardDM>();
		dm.ScrollContent = B.Obj("List", ii.ScoresDM.transform).transform;
		dm.ScorePlayerSlot = sb.ScorePlayerSlot;
		ii.leadingPlayerScore = B.Text("Leader", ii.ScoresDM.transform);

		ii.Settings = B.Obj("Settings", t, false);
		Transform se = ii.Settings.transform;
		ii.Sensitivity = B.Settings(se, out ii.QualityLevel);
		ii.Sensitivity.minValue = 0.1f;
		ii.Sensitivity.maxValue = 10;
		B.Button("Back", se, null).onClick.AddPersistentListener(ii, "SetScreen", 0);

		ii.TimeAndScoresTDM = B.Obj("TimeTDM", t, false);
		ii.Time = B.Text("Time", ii.TimeAndScoresTDM.transform);
		ii.TeamAScore = B.Text("RedScore", ii.TimeAndScoresTDM.transform);
		ii.TeamBScore = B.Text("BlueScore", ii.TimeAndScoresTDM.transform);
		ii.TimeAndScoresDM = B.Obj("TimeDM", t, false);
		ii.TimeDM = B.Text("Time", ii.TimeAndScoresDM.transform);
		ii.BestPlayerScore = B.Text("Best", ii.TimeAndScoresDM.transform);
		ii.WinScreen = B.Obj("WinScreen", t, false);
		ii.WinText = B.Text("WinText", ii.WinScreen.transform);
		Menu("Leave", ii.WinScreen.transform, ButtonAction.IngameDisconnect);
		ii.WinSound = Prefabs.Sound("Win", 3);
		ii.LoseSound = Prefabs.Sound("Lose", 3);
		ii.DrawSound = Prefabs.Sound("Draw", 3);

		GameObject feedback = B.Obj("Feedback", t);
		feedback.AddComponent<Image>();
		feedback.AddComponent<IngameFeedback>();
		B.Text("Text", feedback.transform);
		B.Add<PopupInfoMessage>("Popup", t).gameObject.AddComponent<Text>();
		B.Text("RankUp", t, "Rank Up!").gameObject.SetActive(false);
		B.Text("Exp", t).gameObject.SetActive(false);
		GameObject reloading = B.Add<Image>("Reloading", t).gameObject;
		reloading.AddComponent<ReloadingSpriteBehaviour>();
		Prefabs.Child(reloading, "Tip", 0, 20, 0);
		NameplatesHandler plates = B.Add<NameplatesHandler>("Nameplates", t);
		plates.NameplatePrefab = Resources.Load<GameObject>("ui/Nameplate");
		// The handler pairs scene controllers with the room's players, which a singleplayer map has not.
		plates.enabled = online;
		FloatingImage marker = B.Add<Image>("Marker", t).gameObject.AddComponent<FloatingImage>();
		marker.anchorGo = flag;
		marker.offset = new Vector3(0, 3.5f, 0);
		marker.DontShowWhenBlocked = true;
		B.Text("Label", marker.transform, "Objective");

		Transform hud = B.Obj("WaveHud", t).transform;
		Text countdown = B.Text("Countdown", hud), message = B.Text("Message", hud);

		// ---- the match
		GameObject room = root("Room");
		RoomMultiplayerMenu rmm = room.AddComponent<RoomMultiplayerMenu>();
		rmm.team_1 = Team("Red", room, 10);
		rmm.team_2 = Team("Blue", room, 30);
		rmm.rankUpText = t.Find("RankUp").gameObject;
		rmm.expText = t.Find("Exp").GetComponent<Text>();

		GameObject spectators = root("Spectators");
		spectators.AddComponent<WaveHumanSpectatorManager>().HUD = hud.gameObject;
		spectators.AddComponent<WaveZombieSpectatorManager>().HUD = hud.gameObject;

		GameObject waves = root("Waves");
		waves.AddComponent<PhotonView>();
		waves.AddComponent<AudioSource>().playOnAwake = false;
		MultiplayerWaveManager wm = waves.AddComponent<MultiplayerWaveManager>();
		wm.timeBetweenWaves = 10;
		wm.waveSpawnPoints = new List<Transform>();
		for (int i = 0; i < 3; i++) wm.waveSpawnPoints.Add(Prefabs.Child(waves, "Spawn" + (i + 1), 40 + 10 * i, 0, 40).transform);
		wm.aiAlive = new List<GameObject>();
		wm.zombieWaves = new List<Wave>();
		foreach (XmlSaveWaves saved in savedWaves) {
			Wave w = new Wave(saved.msg, saved.Ai);
			w.sound = Prefabs.Sound("WaveMusic", 30);
			w.spawnPoints = new List<Transform>(wm.waveSpawnPoints);
			wm.zombieWaves.Add(w);
		}
		wm.WaveMultiplayerWinSound = Prefabs.Sound("WavesWon", 3);
		wm.startWaveSound = Prefabs.Sound("WaveStart", 2);
		wm.endWaveSound = Prefabs.Sound("WaveEnd", 2);
		wm.timeBetweenWavesCountdownText = countdown;
		wm.waveMessagePopupText = message;
		wm.currentWaveText = B.Text("Wave", hud);
		wm.aiRemainingText = B.Text("Remaining", hud);
		wm.survivorsAliveText = B.Text("Survivors", hud);
		wm.spectatorsText = B.Text("Spectators", hud);
		wm.killsText = B.Text("Kills", hud);

		GameObject vehicles = root("Vehicles");
		VehicleHandler vh = vehicles.AddComponent<VehicleHandler>();
		vh.SpawnPoints.Add(VehicleSpawn(vehicles, "TankSpawn", "Tank", 10));
		vh.SpawnPoints.Add(VehicleSpawn(vehicles, "HelicopterSpawn", "Helicopter", 30));

		// ---- singleplayer: the player at its spawn with the loadout, the AI bot, the Save and the way on
		if (!online) {
			Transform spawn = Prefabs.Child(room, "SingleplayerSpawn", 70, 0, 10).transform;
			GameObject player = (GameObject)Object.Instantiate(Resources.Load("Player"), spawn.position, spawn.rotation);
			player.name = "Player";
			rmm.Player = player;
			rmm.ArmPlayer();
			Object.Instantiate(Resources.Load("AI"), new Vector3(82, 1, 20), Quaternion.identity).name = "AI";
			// The Save carries over to the next map (it drops itself when the singleplayer menu loads).
			if (!Save.Instance) {
				GameObject saveGo = root("Save");
				Object.DontDestroyOnLoad(saveGo);
				Save save = saveGo.AddComponent<Save>();
				save.levelName = mapName;
				save.spGameMode = "SpWave";
				save.enemyType = "AI";
				save.maxAi = 3;
				save.playerPos = spawn.position;
				save.playerHealth = 100;
				save.currentWave = 1;
				save.waves = new XmlSaveWavesContainer(savedWaves);
				save.saveTime = System.DateTime.Now;
			}
			Menu("Continue", root("Singleplayer").transform, ButtonAction.ContinueToNextMap);
		}

		foreach (GameObject r in roots) r.SetActive(true);
	}

	// The world: props, the ladder, the kill zone and the mines; returns the marker's flag.
	static GameObject World(System.Func<string, GameObject> root, string mapName) {
		GameObject props = root("Props");
		GameObject flag = Prefabs.Child(props, "Flag", 30, 0, 50);
		Prefabs.Box(flag, new Vector3(0, 1.5f, 0), new Vector3(0.4f, 3, 0.4f));
		GameObject windmill = Prefabs.Child(props, "Windmill", 20, 3, 40);
		windmill.AddComponent<ZALVITIA.Rotator>();
		Prefabs.Child(windmill, "Blade", 2, 0, 0);
		GameObject water = Prefabs.Child(props, "Water", 60, 0, 40);
		water.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = mapName + " Water" };
		water.AddComponent<ScrollingUVs_Layers>();
		GameObject crates = Prefabs.Child(props, "Crates", 25, 0, 30);
		crates.AddComponent<EnableRandomChild>();
		for (int i = 0; i < 3; i++) Prefabs.Child(crates, "Crate" + (i + 1), i * 1.5f, 0, 0).SetActive(false);
		GameObject locked = Prefabs.Child(props, "LockedTank", 3, 0, 15);
		locked.tag = "Metal";
		Prefabs.Box(locked, new Vector3(0, 1, 0), new Vector3(3, 2, 3));
		locked.AddComponent<LevelRequirement>().Level = 10;
		GameObject demo = Prefabs.Child(props, "DemoTank", 17, 0, 15);
		demo.tag = "Metal";
		Prefabs.Box(demo, new Vector3(0, 1, 0), new Vector3(3, 2, 3));
		demo.AddComponent<DemoRequirement>().Requirement = "Full version only";

		// The ladder: a wall, and a thin trigger on its face (a climber latches within reach of the wall).
		GameObject ladder = root("Ladder");
		ladder.transform.position = new Vector3(70, 0, 13);
		Prefabs.Box(ladder, new Vector3(0, 3, 0.5f), new Vector3(4, 6, 1));
		Prefabs.Box(ladder, new Vector3(0, 2.5f, -0.15f), new Vector3(2, 5, 0.3f), true);
		ladder.AddComponent<Ladder>();

		GameObject kill = root("KillZone");
		kill.transform.position = new Vector3(10, 0, 5.5f);
		Prefabs.Box(kill, new Vector3(0, 1, 0), new Vector3(4, 2, 1));
		kill.AddComponent<KillPlayerIfTouch>();

		GameObject mines = root("Mines");
		Mine(mines, "Mine1", 70, 7.5f);
		Mine(mines, "Mine2", 10, 45);
		return flag;
	}

	// A mine: a still projectile that bursts when something runs into it.
	static void Mine(GameObject parent, string name, float x, float z) {
		GameObject m = Prefabs.Child(parent, name, x, 0.5f, z);
		m.AddComponent<Rigidbody>().isKinematic = true;
		Prefabs.Box(m, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f));
		Projectile p = m.AddComponent<Projectile>();
		p.explosion = Resources.Load<GameObject>("Explosion");
		p.timeOut = 1e6f;
		p.objectsToDestroy = new GameObject[0];
	}

	// A team, its spawn (on the ground, facing +z) and the spawn's protection.
	static Team Team(string name, GameObject room, float x) {
		GameObject spawn = Prefabs.Child(room, name + "Spawn", x, 0, 10);
		GameObject shield = Prefabs.Child(spawn, "Shield", 0, 1.5f, 0);
		Prefabs.Box(shield, Vector3.zero, new Vector3(4, 3, 4), true);
		shield.AddComponent<MeshRenderer>();
		SpawnProtection sp = shield.AddComponent<SpawnProtection>();
		sp.Team = name;
		sp.HitClip = Prefabs.Sound("ShieldHit", 0.5f);
		Team team = new Team { teamName = name };
		team.spawnPoints.Add(spawn.transform);
		return team;
	}

	static VehicleSpawnPoint VehicleSpawn(GameObject parent, string name, string prefab, float x) {
		VehicleSpawn vs = Prefabs.Child(parent, name, x, 0, 15).AddComponent<VehicleSpawn>();
		vs.VehicleToSpawn = Resources.Load<GameObject>(prefab);
		return new VehicleSpawnPoint { point = vs.transform };
	}

	static MenuButton Menu(string name, Transform parent, ButtonAction action) {
		GameObject go = B.Obj(name, parent);
		go.transform.localPosition = new Vector3(0, -40 * parent.childCount, 0);
		go.AddComponent<Image>();
		MenuButton b = go.AddComponent<MenuButton>();
		b.action = action;
		b.kind = "ingame";
		return b;
	}

	static Text Picker(string name, Transform parent, int team, string label) {
		MenuButton b = Menu(name, parent, ButtonAction.JoinTeam);
		b.gameObject.AddComponent<TeamPicker>().TeamID = team;
		return B.Text("Text", b.transform, label);
	}
}
