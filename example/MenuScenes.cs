// The menu scenes as the engine loads them: LOGIN (the persistent objects, the login, register and
// welcome panels, and the lobby canvas a login feeds) and Main (the lobby). Each root is built
// inactive, its children and fields set, then activated, so Awake sees the serialized fields.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the LOGIN and Main menu scenes in code; RegisterPrefabs must run before Lobby, which
/// hands out the slot prefabs it makes.
/// </summary>
public static class MenuScenes {
	// The game's weapons: name, rank needed, demo lock (the first three are added on start).
	static readonly (string name, int level, string demo)[] weapons = {
		("Pistol", 1, null), ("Rifle", 1, null), ("Shotgun", 1, null), ("Sniper", 5, null), ("Rocket", 1, "Full version only")
	};

	/// <summary>
	/// In declaration order, the same order as the WeaponId of each loadout slot and the entries of
	/// GameResources.GameWeapons.
	/// </summary>
	public static IEnumerable<string> WeaponNames { get { return weapons.Select(w => w.name); } }

	/// <summary>
	/// Set only by RegisterPrefabs; until then Lobby gives the match list and ranking null slot
	/// prefabs.
	/// </summary>
	static GameObject matchSlot, rankingSlot;

	// The slot prefabs of the match list and of the ranking.
	public static void RegisterPrefabs() {
		matchSlot = Build.Prefab("ui/MatchSlot", go => {
			go.AddComponent<Image>();
			MatchSpot s = go.AddComponent<MatchSpot>();
			s.HoverColor = Color.yellow;
			// A copy of the map list, so each slot prefab gets its own.
			s.displayableMapNames = new List<string>(Scenes.Maps);
			s.MatchName = Build.Text("Name", go.transform);
			s.MapName = Build.Text("Map", go.transform);
			s.Players = Build.Text("Players", go.transform);
			s.lockObject = Build.Text("Lock", go.transform, "Password").gameObject;
			s.lockObject.SetActive(false);
			// The password part stays hidden until the slot shows it.
			s.PassObject = Build.Obj("Pass", go.transform, false);
			s.PasswordInput = Build.Field("Input", s.PassObject.transform);
			s.PasswordAdvice = Build.Text("Advice", s.PassObject.transform, "Enter the password, then join.");
			// A persistent listener, as the editor would set, on the slot's own MatchSpot.
			go.AddComponent<Button>().onClick.AddPersistentListener(s, "JoinMatch");
		});
		rankingSlot = Build.Prefab("ui/RankingSlot", go => {
			RankingPlayerSpot r = go.AddComponent<RankingPlayerSpot>();
			Transform t = go.transform;
			r.Rank = Build.Text("Rank", t);
			r.LevelAndUsername = Build.Text("Name", t);
			r.gamesPlayed = Build.Text("Played", t);
			r.Kills = Build.Text("Kills", t);
			r.Deaths = Build.Text("Deaths", t);
			r.Won = Build.Text("Won", t);
			r.Lost = Build.Text("Lost", t);
			r.zombieKills = Build.Text("ZombieKills", t);
			r.botKills = Build.Text("BotKills", t);
			r.RankSprite = Build.Add<Image>("RankIcon", t);
		});
	}

	public static void LoginScene() {
		EventSystemRoot();
		// The persistent objects come first, so the returned Authentication can be wired to the
		// login buttons below.
		Authentication auth = Persistent();
		// The welcome panel is up from the start (its Start makes the default guest), the login panel over it.
		GameObject canvas = Root("Canvas");
		canvas.AddComponent<Canvas>();
		UIHandler ui = canvas.AddComponent<UIHandler>();
		canvas.AddComponent<MenuButtonHandler>();

		GameObject login = Build.Obj("Login", canvas.transform);
		LoginInterface li = login.AddComponent<LoginInterface>();
		li.Feedback = Build.Text("Feedback", login.transform);
		li.Main = Build.Obj("Main", login.transform);
		Transform main = li.Main.transform;
		li.Username = Build.Field("Username", main);
		li.Password = Build.Field("Password", main);
		Menu("Login", main, ButtonAction.Login, "login");
		Menu("Register", main, ButtonAction.ShowRegister, "login");
		Menu("Guest", main, ButtonAction.PlayAsGuest, "login");
		// A plain listener reading the password field when clicked.
		Build.Button("HashTest", main, () => Encryption.OutputTest(li.Password.text));
		Build.Field("Recover", main).onEndEdit.AddPersistentListener(auth, "Recover");
		li.Register = Build.Obj("Register", login.transform, false);
		Transform reg = li.Register.transform;
		li.RegisterUsername = Build.Field("Email", reg);
		li.RegisterPassword = Build.Field("Password", reg);
		li.RegisterPasswordConfirm = Build.Field("Confirm", reg);
		Menu("Create", reg, ButtonAction.Register, "login");
		Menu("Back", reg, ButtonAction.GoLoginMain, "login");
		// Keep and Reset call Authentication methods of those names.
		Wire("Keep", login.transform, auth, "Keep");
		Wire("Reset", login.transform, auth, "Reset");

		GameObject info = Build.Obj("UserInfo", canvas.transform);
		WelcomeWindowBehaviour w = info.AddComponent<WelcomeWindowBehaviour>();
		Transform i = info.transform;
		w.Welcome = Build.Text("Welcome", i);
		w.Username = Build.Text("Username", i);
		w.experience = Build.Add<Slider>("Experience", i);
		w.Level = Build.Text("Level", i);
		w.Statistics = Build.Text("Statistics", i);
		w.Rank = Build.Add<Image>("Rank", i);
		w.gamesWon = Build.Text("GamesWon", i);
		w.gamesLost = Build.Text("GamesLost", i);
		w.botkills = Build.Text("BotKills", i);
		w.gamesPlayed = Build.Text("GamesPlayed", i);
		Regions(i);
		// The UIHandler learns both panels before the canvas is activated, so its Awake sees them.
		ui.LoginInterface = login;
		ui.UserInfoAndRegionSelect = info;
		canvas.SetActive(true);

		// No MenuButtonHandler on this lobby: the Canvas already carries the scene's one.
		Lobby(false);
	}

	public static void MainScene() {
		EventSystemRoot();
		// Main has no login canvas, so the lobby brings its own MenuButtonHandler.
		Lobby(true);
		GameObject guard = Root("SiteLock");
		guard.AddComponent<ProtectionArmy>();
		guard.AddComponent<ProtectionQuanerio>();
		guard.AddComponent<ProtectionSydebex>();
		guard.SetActive(true);
		GameObject ads = Root("Ads");
		ads.AddComponent<AdsStart>();
		ads.SetActive(true);
	}

	// The objects that stay from scene to scene: those that keep themselves, with the ones they carry.
	static Authentication Persistent() {
		GameObject a = Root("Authentication");
		// Fields are set while the root is inactive; it is activated only after, so Awake sees
		// them.
		Authentication auth = a.AddComponent<Authentication>();
		auth.possibleGuestNames = new List<string> { "Rookie", "Ghost", "Maverick", "Viper", "Falcon", "Nomad" };
		// The account in use until a guest is made or a login succeeds: a guest, so nothing is pushed for it.
		auth.MyAccount = new Account { IsGuest = true };
		a.SetActive(true);

		GameObject g = Root("GameResources");
		GameResources res = g.AddComponent<GameResources>();
		// One Weapon for each entry; the first three are given on start, each has a blank icon
		// named after it and loads its prefab from "weapons/" plus its name.
		for (int n = 0; n < weapons.Length; n++)
			res.GameWeapons.Add(new Weapon { Name = weapons[n].name, LevelRequired = weapons[n].level, AddOnStart = n < 3, Icon = Blank(weapons[n].name),
				Prefab = Resources.Load<GameObject>("weapons/" + weapons[n].name), OffsetFromCamera = new Vector3(0.3f, -0.3f, 0.5f) });
		res.ExpForKill = 1;
		res.levelUpClip = AudioClip.Create("LevelUp", 1.5f);
		// Eleven clips, "Spree1" to "Spree11".
		res.KillSpreeClips = Enumerable.Range(1, 11).Select(n => AudioClip.Create("Spree" + n, 1f)).ToArray();
		g.SetActive(true);

		GameObject f = Root("Feedback");
		f.AddComponent<Canvas>();
		Feedback fb = f.AddComponent<Feedback>();
		// The popup starts hidden, with the text and the close button inside it.
		fb.FeedbackObj = Build.Obj("Popup", f.transform, false);
		fb.FeedbackText = Build.Text("Text", fb.FeedbackObj.transform);
		Build.Button("Close", fb.FeedbackObj.transform, Feedback.ClosePopup);
		// Handed to the VersionChecker below as its popup.
		GameObject versionPopup = Build.Obj("VersionPopup", f.transform, false);
		Build.Text("Text", versionPopup.transform, "A newer version of the game is out: please update.");
		f.SetActive(true);

		GameObject c = Root("ConnectMenu");
		ConnectMenu cm = c.AddComponent<ConnectMenu>();
		// One ConnectMenu entry per map, with a blank 320 by 180 preview named after the map.
		cm.allMaps = Scenes.Maps.Select(m => new ConnectMenu.AllMaps { mapName = m, mapPreview = new Texture2D(320, 180) { name = m } }).ToList();
		cm.blackScreen = new Texture2D(1, 1) { name = "Black" };
		cm.Serverchoose = Build.Obj("ServerChoose", c.transform, false);
		Build.Text("Title", cm.Serverchoose.transform, "Choose a region");
		// The same three region buttons as the welcome panel.
		Regions(cm.Serverchoose.transform);
		Build.Add<Settings>("Settings", c.transform);
		Build.Add<Audio>("Audio", c.transform);
		Build.Add<VersionChecker>("VersionChecker", c.transform).popup = versionPopup;
		c.SetActive(true);
		// Returned for LoginScene's wiring.
		return auth;
	}

	// The lobby canvas: LobbyInterface with every panel, the stats, loadout, create, match list and ranking.
	static void Lobby(bool ownButtonHandler) {
		GameObject root = Root("Lobby");
		root.AddComponent<Canvas>();
		// Only true when the scene has no other MenuButtonHandler.
		if (ownButtonHandler) root.AddComponent<MenuButtonHandler>();
		LobbyInterface li = root.AddComponent<LobbyInterface>();
		Transform t = root.transform;

		Transform menu = Build.Obj("Menu", t).transform;
		Menu("Loadout", menu, ButtonAction.ShowLoadout, "lobby");
		Menu("Create", menu, ButtonAction.ShowCreate, "lobby");
		Menu("Find", menu, ButtonAction.ShowFind, "lobby");
		// Opens screen 2 of the lobby directly rather than through a ButtonAction.
		Wire("Players", menu, li, "SetScreen", 2);
		Menu("Settings", menu, ButtonAction.OpenMenuSettings, "lobby");
		Menu("Region", menu, ButtonAction.OpenChangeRegion, "lobby");
		Menu("HowToPlay", menu, ButtonAction.HowToPlay, "lobby");
		Menu("Credits", menu, ButtonAction.Credits, "lobby");

		Transform me = Build.Obj("Player", t).transform;
		li.PlayerNameField = Build.Field("Name", me);
		// The field itself is the argument passed to SetCustomPlayerName.
		li.PlayerNameField.onEndEdit.AddPersistentListener(li, "SetCustomPlayerName", li.PlayerNameField);
		li.ExperienceBar = Build.Add<Slider>("Experience", me);
		li.Level = Build.Text("Level", me);
		li.Rank = Build.Text("Rank", me);
		li.RankSprite = Build.Add<Image>("RankIcon", me);
		li.gamesWon = Build.Text("GamesWon", me);
		li.gamesLost = Build.Text("GamesLost", me);
		li.OnlinePlayers = Build.Text("OnlinePlayers", me);

		Stats st = Build.Add<Stats>("Stats", t);
		Transform s = st.transform;
		st.kills = Build.Text("Kills", s);
		st.deaths = Build.Text("Deaths", s);
		st.zombieKills = Build.Text("ZombieKills", s);
		st.botkills = Build.Text("BotKills", s);
		st.experiance = Build.Text("Experience", s);
		st.gamesPlayed = Build.Text("GamesPlayed", s);
		st.gamesWon = Build.Text("GamesWon", s);
		st.gamesLost = Build.Text("GamesLost", s);
		st.openRooms = Build.Text("OpenRooms", s);
		st.playersOnline = Build.Text("PlayersOnline", s);

		li.Loadout = Build.Obj("Loadout", t, false);
		// Three blank sprites, shared by every loadout slot.
		Sprite selected = Blank("selected"), unselected = Blank("unselected"), locked = Blank("locked");
		for (int n = 0; n < weapons.Length; n++) {
			GameObject slot = Build.Obj(weapons[n].name, li.Loadout.transform);
			slot.AddComponent<Image>();
			WeaponSlot ws = slot.AddComponent<WeaponSlot>();
			// n is the weapon's index, matching GameWeapons and WeaponNames.
			ws.WeaponId = n;
			ws.selected = selected;
			ws.unselected = unselected;
			ws.locked = locked;
			ws.Ico = Build.Add<Image>("Icon", slot.transform);
			// Shows the rank the weapon needs, e.g. "Rank 5" for the Sniper.
			ws.Lock = Build.Text("Lock", slot.transform, "Rank " + weapons[n].level).gameObject;
			slot.AddComponent<LevelRequirement>().Level = weapons[n].level;
			// Only weapons with a demo text get a DemoRequirement; here that is the Rocket.
			if (weapons[n].demo != null) slot.AddComponent<DemoRequirement>().Requirement = weapons[n].demo;
		}

		li.Create = Build.Obj("Create", t, false);
		Transform cr = li.Create.transform;
		Transform modes = Build.Obj("Modes", cr).transform;
		foreach (string mode in new[] { "DM", "TDM", "Survival", "YouVsBots" }) {
			// ButtonAction.None, so the mode is set by the SetGameModeButton beside it.
			MenuButton m = Menu(mode, modes, ButtonAction.None, "mode");
			m.gameObject.AddComponent<SetGameModeButton>().ModeToSet = mode;
		}
		Transform map = Build.Obj("Map", cr).transform;
		li.MapName = Build.Text("Name", map);
		li.MapPreview = Build.Add<Image>("Preview", map);
		Wire("Next", map, li, "NextMap");
		Wire("Previous", map, li, "PreviousMap");
		// One button per map, each carrying its index in Scenes.Maps as MapId and calling
		// UpdateMapPreview.
		for (int n = 0; n < Scenes.Maps.Length; n++) Wire(Scenes.Maps[n], map, li, "UpdateMapPreview").gameObject.AddComponent<MapSlotButton>().MapId = n;
		li.RoundTime = Stepper("RoundTime", cr, SettingType.RoundTime);
		li.MaxPlayers = Stepper("MaxPlayers", cr, SettingType.MaxPlayers);
		// Three AI count lists, only MaxAi2 active at first; its values step through 2, 4, 6 and
		// 8.
		li.MaxAiOption = AiList("MaxAi", cr, false, 1, 2, 3);
		li.MaxAiOption2 = AiList("MaxAi2", cr, true, 2, 4, 6, 8);
		li.MaxAiOption3 = AiList("MaxAi3", cr, false, 4, 6, 8, 10, 12);
		li.youvsbotMaxPlayers = Build.Obj("BotMatchPlayers", cr, false);
		MaxPlayer mp = li.youvsbotMaxPlayers.AddComponent<MaxPlayer>();
		mp.text = Build.Text("Value", mp.transform);
		// A bot match allows 1 to 4 players.
		mp.numbers = new[] { 1, 2, 3, 4 };
		Wire("Next", mp.transform, mp, "Next");
		Wire("Previous", mp.transform, mp, "Previous");
		li.MatchName = Build.Field("RoomName", cr);
		// A plain listener that ignores the typed text and calls SetMapName.
		li.MatchName.onEndEdit.AddListener(text => li.SetMapName());
		li.MatchPassword = Build.Field("Password", cr);
		Menu("CreateRoom", cr, ButtonAction.CreateRoom, "create");

		li.Find = Build.Obj("Find", t, false);
		li.LobbyInfo = Build.Text("Info", li.Find.transform);
		li.FindMatchScrollRectContent = Build.Obj("List", li.Find.transform).transform;
		li.MatchSlot = matchSlot;
		Menu("Refresh", li.Find.transform, ButtonAction.RefreshServerList, "find");

		li.Players = Build.Obj("Players", t, false);
		Transform ranking = Build.Obj("Ranking", li.Players.transform).transform;
		Build.Text("Guest", li.Players.transform, "Log in to keep your progress on the server.").gameObject.SetActive(false);
		// Each ranking button passes its id string to GetLeaderboard.
		foreach (string id in new[] { "Played", "Won", "Kills", "Level" }) Wire(id, ranking, li, "GetLeaderboard", id);
		li.RankingScrollRectContent = Build.Obj("List", ranking).transform;
		li.RankingSlot = rankingSlot;

		li.Settings = Build.Obj("Settings", t, false);
		Transform se = li.Settings.transform;
		li.Sensitivity = Build.Settings(se, out li.QualityLevel);
		// The lobby allows up to 20, the in-game menu only up to 10.
		li.Sensitivity.maxValue = 20;
		// The label's UpdateLabel is called on each change of the slider.
		li.Sensitivity.onValueChanged.AddPersistentListener(Build.Add<ShowSliderValue>("SensitivityValue", se), "UpdateLabel");

		li.ChangeRegion = Build.Obj("ChangeRegion", t, false);
		Build.Text("Text", li.ChangeRegion.transform, "Pick a region in the region chooser.");
		li.HowToPlay = Build.Obj("HowToPlay", t, false);
		Build.Text("Text", li.HowToPlay.transform, "Move with WASD (or ZQSD), look with the mouse, shoot with the left button, aim with the right; E enters vehicles, Tab shows the scores.");
		li.Credits = Build.Obj("Credits", t, false);
		Build.Text("Text", li.Credits.transform, "Made by the game's team.");
		Wire("Website", li.Credits.transform, li.Credits.AddComponent<OpenLinkAndQuit>(), "Open", "https://www.portal-one.example");
		root.SetActive(true);
	}

	static GameObject Root(string name) {
		// Roots start inactive so their fields can be set before they wake.
		return Build.Obj(name, null, false);
	}

	static void EventSystemRoot() {
		GameObject es = Root("EventSystem");
		es.AddComponent<EventSystem>();
		// Activated at once, since it has nothing to set.
		es.SetActive(true);
	}

	static Sprite Blank(string name) {
		// A blank 32 by 32 texture, whole, with the pivot at its lower-left corner.
		Sprite s = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), Vector2.zero);
		s.name = name;
		return s;
	}

	// A button whose click calls target.method(arguments), wired as the editor wires it.
	static Button Wire(string name, Transform parent, Object target, string method, params object[] arguments) {
		Button b = Build.Button(name, parent, null);
		// Added as a persistent listener, so it shows in onClick as one set in the editor would.
		b.onClick.AddPersistentListener(target, method, arguments);
		return b;
	}

	static MenuButton Menu(string name, Transform parent, ButtonAction action, string kind) {
		GameObject go = Build.Obj(name, parent);
		// Unlike MapScene's menu buttons, these are gray, take their kind from the caller and are
		// yellow when selected.
		go.AddComponent<Image>().color = Color.gray;
		MenuButton b = go.AddComponent<MenuButton>();
		b.action = action;
		b.kind = kind;
		b.SelectedColor = Color.yellow;
		return b;
	}

	static void Regions(Transform parent) {
		// Three region buttons under one "Regions" object, used by the welcome panel and the
		// region chooser.
		Transform r = Build.Obj("Regions", parent).transform;
		Menu("US", r, ButtonAction.JoinRegionUS, "region");
		Menu("EU", r, ButtonAction.JoinRegionEU, "region");
		Menu("AS", r, ButtonAction.JoinRegionAS, "region");
	}

	static IntegerSettingController Stepper(string name, Transform parent, SettingType type) {
		// A stepper: value text plus Next and Previous buttons that call the controller.
		IntegerSettingController c = Build.Add<IntegerSettingController>(name, parent);
		c.type = type;
		c.text = Build.Text("Value", c.transform);
		Wire("Next", c.transform, c, "Next");
		Wire("Previous", c.transform, c, "Previous");
		return c;
	}

	static GameObject AiList(string name, Transform parent, bool active, params int[] numbers) {
		// Same layout as Stepper, with its own list of values; active only when asked.
		GameObject go = Build.Obj(name, parent, active);
		ListHandlerMaxAi h = go.AddComponent<ListHandlerMaxAi>();
		h.text = Build.Text("Value", go.transform);
		h.numbers = numbers;
		Wire("Next", go.transform, h, "Next");
		Wire("Previous", go.transform, h, "Previous");
		return go;
	}
}
