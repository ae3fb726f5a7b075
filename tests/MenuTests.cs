// One test per menu feature (scenes LOGIN and Main), played through the example's scenes and commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The player's ways into the menus (the example's scenes and commands) and the sign-in stand-in, asked directly.
public abstract class MenuTest : GameTest {
	protected static void Start() {
		// Every scene is registered before LOGIN is loaded. The two frames let the scene's objects
		// start.
		Scenes.RegisterAll();
		Application.LoadLevel("LOGIN");
		Frames(2);
	}

	// A restart of the program: everything gone but the PlayerPrefs file (and the sign-in stand-in's accounts).
	protected static void Restart() {
		EngineHost.Reset();
		Start();
	}

	protected static void Click(string path) {
		// Host.Execute answers with an empty string on success, so any other reply fails the test
		// and shows what went wrong.
		Assert.Equal("", Host.Execute("click " + path));
	}

	protected static void Click(Component c) {
		// Every pointer-click handler on the component's object is called directly. This reaches
		// objects with no fixed path, such as match spots built at run time.
		foreach (IPointerClickHandler h in c.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(EventSystem.current));
	}

	protected static void Type(string path, string text) {
		Assert.Equal("", Host.Execute("type " + path + " " + text));
	}

	// As a guest, through region EU, into the lobby (scene Main); the remote commands run first (other players' rooms).
	protected static void Lobby(params string[] remote) {
		Start();
		// Each remote command has to answer with a room before the guest enters, so those rooms
		// exist when the lobby lists them.
		foreach (string command in remote) Assert.StartsWith("room ", Host.Execute("remote " + command));
		Click("Canvas/Login/Main/Guest");
		Click("Canvas/UserInfo/Regions/EU");
		Assert.True(Until(() => Application.loadedLevelName == "Main"));
		Frames(2);
	}

	/// <summary>
	/// Null while the popup is hidden, so tests can check both the text and that the popup closed.
	/// </summary>
	protected static string Popup { get { return Feedback.instance.FeedbackObj.activeSelf ? Feedback.instance.FeedbackText.text : null; } }
	protected static Account Me { get { return Authentication.instance.MyAccount; } }

	protected static string NewUser() {
		// "u" plus ten hex digits of a new Guid gives a name that accounts from earlier runs do
		// not already use.
		return "u" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.example";
	}

	// A form posted to the sign-in stand-in itself (UseSignIn points http_proxy at it).
	internal static string Post(string page, params string[] fields) {
		WWWForm form = new WWWForm();
		// Fields come as name/value pairs, so their count must be even: an odd count reads past
		// the end at fields[i + 1].
		for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
		WWW www = new WWW(Environment.GetEnvironmentVariable("http_proxy") + "/" + page, form);
		// WWW works in the background, so the reply is polled until it is done.
		Assert.True(Until(() => www.isDone));
		return www.text;
	}

	internal static string NewAccount(string password = "pw", params string[] stats) {
		UseSignIn();
		string user = NewUser();
		// The password is sent through Encryption.Encrypt, the form the server checks, as
		// PasswordHash shows.
		Post("register.php", "username", user, "password", Encryption.Encrypt(password));
		if (stats.Length > 0) {
			// The login reply is success;token;…, so index 1 is the token that push.php needs.
			string token = Post("login.php", "username", user, "password", Encryption.Encrypt(password)).Split(';')[1];
			// The stats come after the token as more name/value pairs, for example "kills", "10".
			Post("push.php", new[] { "token", token }.Concat(stats).ToArray());
		}
		return user;
	}

	// The account as the stand-in stores it: username;kills;deaths;level;played;won;lost;zombieKills;botKills.
	internal static string[] Stored(string user) {
		// Records are separated by spaces and fields by ';'. First throws if the user has no
		// record.
		return Post("leaderboard.php", "id", "Played").Split(' ').Select(r => r.Split(';')).First(r => r[0] == user);
	}

	protected static void LogIn(string user, string password) {
		Type("Canvas/Login/Main/Username", user);
		Type("Canvas/Login/Main/Password", password);
		Click("Canvas/Login/Main/Login");
		// A log-in counts as done once the login panel hides.
		Assert.True(Until(() => !LoginInterface.instance.gameObject.activeSelf));
	}

	// Fills the register form and sends it.
	protected static void Register(string user, string password, string confirm) {
		// The register panel is opened only from the main panel, so repeated calls can fill the
		// form again.
		if (LoginInterface.instance.Main.activeSelf) Click("Canvas/Login/Main/Register");
		Type("Canvas/Login/Register/Email", user);
		Type("Canvas/Login/Register/Password", password);
		Type("Canvas/Login/Register/Confirm", confirm);
		Click("Canvas/Login/Register/Create");
	}

	protected static MatchSpot Spot(string room) {
		// Only active spots are searched. The result is null until the list is filled, which is
		// why tests wait on it.
		return LobbyInterface.instance.FindMatchScrollRectContent.GetComponentsInChildren<MatchSpot>().FirstOrDefault(s => s.room.name == room);
	}

	protected static string[] Loadout() {
		return ConnectMenu.instance.Loadout.Select(w => w.Name).ToArray();
	}
}

public class MenuTests : MenuTest {
	[Fact]
	public void PlayAsGuest() {
		// These prefs are set before Start so the guest is built from them.
		PlayerPrefs.SetString("CustomName", "Ace");
		PlayerPrefs.SetInt("Level", 3);
		PlayerPrefs.SetInt("Kills", 7);
		Start();
		Click("Canvas/Login/Main/Guest");
		Frames(2);
		WelcomeWindowBehaviour w = WelcomeWindowBehaviour.instance;
		Assert.False(UIHandler.instance.LoginInterface.activeSelf);
		Assert.True(UIHandler.instance.UserInfoAndRegionSelect.activeSelf);
		Assert.Equal("Welcome back, Ace!", w.Welcome.text);
		Assert.Equal("3", w.Level.text);
		// The experience bar's maximum depends on the level, 3 here.
		Assert.Equal(4.5f, w.experience.maxValue);
		Assert.Same(Resources.Load<Sprite>("icons/3"), w.Rank.sprite);
		Assert.Contains("Kills: 7", w.Statistics.text);
		Me.kills++;
		// Restart keeps only PlayerPrefs, so showing 8 kills afterwards proves the increment was
		// stored there.
		Restart();
		Click("Canvas/Login/Main/Guest");
		Frames(2);
		Assert.Contains("Kills: 8", WelcomeWindowBehaviour.instance.Statistics.text);
		Assert.Equal("Ace", PhotonNetwork.player.name);
	}

	[Fact]
	public void RegisterAccount() {
		UseSignIn();
		// The local 5 kills must end up on the server account after Keep.
		PlayerPrefs.SetInt("Kills", 5);
		Start();
		string user = NewUser();
		Register(user, "pw1", "pw1");
		Assert.True(Until(() => LoginInterface.instance.Feedback.text == "Account created!\nLogging in automatically..."));
		Assert.False(LoginInterface.instance.Register.activeSelf);
		// Keep carries the guest's progress into the new account, unlike Reset.
		Click("Canvas/Login/Keep");
		Assert.True(Until(() => !LoginInterface.instance.gameObject.activeSelf));
		Assert.False(Me.IsGuest);
		Assert.Equal(user, Me.username);
		// Index 1 of the stored record is kills.
		Assert.True(Until(() => Stored(user)[1] == "5"));
	}

	[Fact]
	public void LogInToAccount() {
		// The server holds 10 kills and the local file 4. The higher value, 10, is shown.
		string user = NewAccount("pw", "kills", "10");
		PlayerPrefs.SetInt("Kills", 4);
		Start();
		LogIn(user, "pw");
		Frames(1);
		Assert.False(Me.IsGuest);
		Assert.Equal(user, PlayerPrefs.GetString("username"));
		// The name field shows the username's part before '@'.
		Assert.Equal(user.Split('@')[0], LobbyInterface.instance.PlayerNameField.text);
		Assert.Equal("Kills: 10", Stats.i.kills.text);
		Assert.True(LobbyInterface.instance.Players.activeSelf);
		Assert.True(Until(() => LobbyInterface.instance.RankingScrollRectContent.GetComponentsInChildren<RankingPlayerSpot>().Any(s => s.account.username == user)));
	}

	[Fact]
	public void LeaderboardAndRank() {
		// Kill counts this high put both accounts above any left over from earlier runs.
		string best = NewAccount("pw", "kills", "1000001");
		string me = NewAccount("pw", "kills", "1000000", "gamesPlayed", "1000000");
		Start();
		LogIn(me, "pw");
		// Sorting by kills must put best first and this account second.
		Click("Lobby/Players/Ranking/Kills");
		Transform list = LobbyInterface.instance.RankingScrollRectContent;
		Assert.True(Until(() => list.childCount > 1 && list.GetChild(0).GetComponent<RankingPlayerSpot>().account.username == best));
		RankingPlayerSpot first = list.GetChild(0).GetComponent<RankingPlayerSpot>(), second = list.GetChild(1).GetComponent<RankingPlayerSpot>();
		// The "1. " prefix is the level, not the place; the place is the separate Rank text
		// checked below.
		Assert.Equal("1. " + best.Split('@')[0], first.LevelAndUsername.text);
		Assert.Equal("1000001", first.Kills.text);
		Assert.Equal(new[] { "1", "2" }, new[] { first.Rank.text, second.Rank.text });
		Assert.Equal("1. " + me.Split('@')[0], second.LevelAndUsername.text);
		// This account is second by kills but shows ranking 1 here, so the welcome ranking does
		// not follow the kills list.
		Assert.True(Until(() => WelcomeWindowBehaviour.instance.Statistics.text.StartsWith("Ranking: 1\n")));
		Frames(1);
		Assert.Equal("Rank: #1", LobbyInterface.instance.Rank.text);
	}

	[Fact]
	public void PushProgress() {
		string user = NewAccount();
		Start();
		LogIn(user, "pw");
		Me.kills = 42;
		// Space is pressed on every poll until the stored kills read 42.
		Assert.True(Until(() => {
			EngineInput.PressKey(KeyCode.Space);
			return Stored(user)[1] == "42";
		}));
	}

	[Fact]
	public void RecoverPassword() {
		string user = NewAccount();
		Start();
		// Typing into the recover field sends the request, and an invalid address is caught before
		// anything is posted.
		Type("Canvas/Login/Main/Recover", "not-an-address");
		Assert.Equal("Please enter a valid email address!", Popup);
		Type("Canvas/Login/Main/Recover", user);
		Assert.True(Until(() => Popup == "We have sent you a recovery email please check your inbox/spam folders."));
	}

	[Fact]
	public void ConnectToRegion() {
		// Starting with chooseserve false shows that the Region button is what sets it.
		ConnectMenu.chooseserve = false;
		Lobby("open eu Busy Desert DM 8 Ann Bob");
		Assert.Equal("Europe", ConnectMenu.instance.regionConnected);
		Assert.True(LobbyInterface.instance.Find.activeSelf);
		Assert.Equal("> Lobby -> Europe", LobbyInterface.instance.LobbyInfo.text);
		// The remote room holds Ann and Bob, so 2 players are playing. The online total of 3 adds
		// this player.
		Assert.Equal("<color=yellow>2</color> Players Playing", LobbyInterface.instance.OnlinePlayers.text);
		Assert.Equal("<color=yellow>1</color> Open Rooms", Stats.i.openRooms.text);
		Assert.Equal("<color=yellow>3</color> Online Players", Stats.i.playersOnline.text);
		Click("Lobby/Menu/Region");
		Assert.True(LobbyInterface.instance.ChangeRegion.activeSelf);
		Assert.True(ConnectMenu.chooseserve);
		Click("ConnectMenu/ServerChoose/Regions/US");
		Assert.True(Until(() => ConnectMenu.instance.regionConnected == "USA" && PhotonNetwork.connected && LobbyInterface.instance.Find.activeSelf));
		Frames(1);
		// The US region has no rooms, since the remote room was opened in eu.
		Assert.Equal("<color=yellow>0</color> Open Rooms", Stats.i.openRooms.text);
	}

	[Fact]
	public void ChooseLoadout() {
		// first_time is set so the saved slots are used. Slot i holds a weapon index or -1, so
		// slots 1 and 2 give Rifle and Shotgun.
		PlayerPrefs.SetInt("first_time", 1);
		for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("loadoutslot_" + i, i == 1 || i == 2 ? i : -1);
		Lobby();
		Assert.Equal(new[] { "Rifle", "Shotgun" }, Loadout());
		Click("Lobby/Menu/Loadout");
		Frames(1);
		Click("Lobby/Loadout/Shotgun");
		Click("Lobby/Loadout/Pistol");
		// Taking off the Shotgun clears slot 2 to -1, and adding the Pistol writes index 0 into
		// slot 0.
		Assert.Equal(-1, PlayerPrefs.GetInt("loadoutslot_2"));
		Assert.Equal(0, PlayerPrefs.GetInt("loadoutslot_0"));
		Restart();
		Assert.Equal(new[] { "Pistol", "Rifle" }, Loadout());
		// The start weapons are saved: one taken off, the others come back.
		PlayerPrefs.DeleteKey("first_time");
		EngineHost.Reset();
		Lobby();
		Click("Lobby/Menu/Loadout");
		Frames(1);
		Click("Lobby/Loadout/Rifle");
		Restart();
		Assert.Equal(new[] { "Pistol", "Shotgun" }, Loadout());
		// The loadout goes into the match: the spawned player holds the Pistol, the Shotgun put away.
		Lobby();
		Click("Lobby/Menu/Create");
		Click("Lobby/Create/CreateRoom");
		Assert.True(Until(() => RoomMultiplayerMenu.instance && RoomMultiplayerMenu.instance.Player));
		WeaponScript[] held = RoomMultiplayerMenu.instance.Player.GetComponentsInChildren<WeaponScript>(true);
		// Each held weapon's name is paired with whether it is active: only the first loadout
		// weapon is drawn.
		Assert.Equal(new[] { "Pistol(Clone)True", "Shotgun(Clone)False" }, held.Select(w => w.name + w.gameObject.activeSelf));
	}

	[Fact]
	public void CreateMatch() {
		Lobby();
		Click("Lobby/Menu/Create");
		Click("Lobby/Create/Modes/TDM");
		Click("Lobby/Create/Map/Village");
		// Previous from Village gives Harbor.
		Click("Lobby/Create/Map/Previous");
		Assert.Equal("Map: Harbor", LobbyInterface.instance.MapName.text);
		// One step each way from the defaults gives 40 minutes and 12 players.
		Click("Lobby/Create/RoundTime/Next");
		Click("Lobby/Create/MaxPlayers/Previous");
		Assert.Equal("40", LobbyInterface.instance.RoundTime.text.text);
		Assert.Equal("12", LobbyInterface.instance.MaxPlayers.text.text);
		Click("Lobby/Create/MaxAi2/Next");
		Assert.Equal(4, ConnectMenu.instance.maxAi);
		Type("Lobby/Create/RoomName", "Alpha");
		Type("Lobby/Create/Password", "pw");
		Click("Lobby/Create/CreateRoom");
		Assert.True(Until(() => Application.loadedLevelName == "Harbor"));
		Room room = PhotonNetwork.room;
		// The room name is the typed name followed by ": " and the mode.
		Assert.Equal("Alpha: TDM", room.name);
		Assert.Equal(12, room.maxPlayers);
		Assert.Equal("Harbor", room.customProperties["MapName"]);
		Assert.Equal(40, room.customProperties["RoundDuration"]);
		Assert.Equal("TDM", room.customProperties["GameMode"]);
		Assert.Equal("pw", room.customProperties["Password"]);
		Assert.Equal(1, room.customProperties["Version"]);
	}

	[Fact]
	public void FindAndJoinMatch() {
		// The Moon room must stay off the list, while the other two appear.
		Lobby("open eu Open Desert DM", "open eu Locked Village DM Password=secret", "open eu Elsewhere Moon DM");
		Assert.True(Until(() => Spot("Open") != null && Spot("Locked") != null));
		Assert.Null(Spot("Elsewhere"));
		// A remote room with no listed players shows 1 of the default 8.
		Assert.Equal("1/8", Spot("Open").Players.text);
		Assert.False(Spot("Open").lockObject.activeSelf);
		Assert.True(Spot("Locked").lockObject.activeSelf);
		Image image = Spot("Open").GetComponent<Image>();
		Spot("Open").OnPointerEnter(new PointerEventData(EventSystem.current));
		Assert.Equal(Color.yellow, image.color);
		Spot("Open").OnPointerExit(new PointerEventData(EventSystem.current));
		Assert.Equal(Color.white, image.color);
		// A room opened after the list was built shows only after Refresh.
		Assert.StartsWith("room ", Host.Execute("remote open eu Late Harbor DM"));
		Frames(1);
		Click("Lobby/Find/Refresh");
		Frames(1);
		Assert.NotNull(Spot("Late"));
		Click(Spot("Open"));
		Assert.True(Until(() => Application.loadedLevelName == "Desert"));
		Assert.Equal("Open", PhotonNetwork.room.name);
	}

	[Fact]
	public void ChangeSettings() {
		Lobby();
		Click("Lobby/Menu/Settings");
		LobbyInterface li = LobbyInterface.instance;
		// The default quality is High. Medium is stored as 2.
		Assert.Equal("High", li.QualityLevel.text);
		Click("Lobby/Settings/QualityNext");
		Assert.Equal("Very High", li.QualityLevel.text);
		Click("Lobby/Settings/QualityPrevious");
		Click("Lobby/Settings/QualityPrevious");
		Assert.Equal("Medium", li.QualityLevel.text);
		Assert.Equal(2, PlayerPrefs.GetInt("quality"));
		Assert.Equal("", Host.Execute("slide Lobby/Settings/Sensitivity 0.5"));
		// The label shows the slider value as a percentage before the value is applied.
		Assert.Equal("50%", GameObject.Find("Lobby/Settings/SensitivityValue").GetComponent<Text>().text);
		Click("Lobby/Settings/Sensitivity");
		Assert.Equal(0.5f, Settings.instance.Sensitivity);
		// 15 is above the highest sensitivity and is lowered to 10, so the range is 0.1 to 10.
		Assert.Equal("", Host.Execute("slide Lobby/Settings/Sensitivity 15"));
		Click("Lobby/Settings/Sensitivity");
		Assert.Equal(10f, Settings.instance.Sensitivity);
		Assert.Equal(10f, PlayerPrefs.GetFloat("sensitivity"));
		Click("Lobby/Settings/ZQSD");
		Assert.Equal(KeyboardStyle.zqsd, Settings.instance.style);
		Click("Lobby/Settings/WASD");
		Assert.Equal(KeyboardStyle.wasd, Settings.instance.style);
	}

	[Fact]
	public void PlayerName() {
		Lobby();
		Type("Lobby/Player/Name", "Zed");
		Assert.Equal("Zed", PlayerPrefs.GetString("CustomName"));
		Assert.Equal("Zed", PhotonNetwork.player.name);
		// An empty name is refused: the field and the stored name keep "Zed".
		Type("Lobby/Player/Name", "");
		Assert.Equal("Zed", LobbyInterface.instance.PlayerNameField.text);
		Assert.Equal("Zed", PlayerPrefs.GetString("CustomName"));
		Restart();
		// After a restart, the guest takes its name from the stored CustomName.
		Assert.Equal("Zed", Me.username);
		Assert.Equal("Welcome back, Zed!", WelcomeWindowBehaviour.instance.Welcome.text);
	}

	[Fact]
	public void LobbyScreens() {
		PlayerPrefs.SetInt("GamesPlayed", 3);
		PlayerPrefs.SetInt("Kills", 2);
		Lobby();
		LobbyInterface li = LobbyInterface.instance;
		GameObject[] panels = { li.Loadout, li.Create, li.Find, li.Players, li.Settings, li.ChangeRegion, li.HowToPlay, li.Credits };
		string[] buttons = { "Loadout", "Create", "Find", "Players", "Settings", "Region", "HowToPlay", "Credits" };
		for (int i = 0; i < buttons.Length; i++) {
			Click("Lobby/Menu/" + buttons[i]);
			// Each button must leave exactly its own panel open.
			Assert.Equal(new[] { panels[i] }, panels.Where(p => p.activeSelf));
			// Players is left out of the button check.
			if (buttons[i] != "Players") Assert.Equal(buttons[i], MenuButtonHandler.instance.ActiveButtons.Single(b => b.kind == "lobby").button.name);
		}
		Assert.Equal("Games played: 3", Stats.i.gamesPlayed.text);
		Assert.Equal("Kills: 2", Stats.i.kills.text);
	}

	[Fact]
	public void Popups() {
		Start();
		// The popup is still shown after 30 frames and gone after 61.
		Feedback.ShowPopup("Saved", 1f);
		Frames(30);
		Assert.Equal("Saved", Popup);
		Frames(31);
		Assert.Null(Popup);
		Feedback.ShowPopup("Again", 10f);
		// Close hides the popup long before its 10 second timer runs out.
		Click("Feedback/Popup/Close");
		Assert.Null(Popup);

		// The in-game banner and info line, as a map scene holds them.
		GameObject hud = new GameObject("Hud"), line = new GameObject("Line"), info = new GameObject("Info");
		// The objects stay inactive while their components are added, so Awake runs on activation
		// with the Image and Text already present.
		hud.SetActive(false);
		info.SetActive(false);
		line.transform.SetParent(hud.transform);
		Image banner = hud.AddComponent<Image>();
		Text bannerText = line.AddComponent<Text>();
		hud.AddComponent<IngameFeedback>();
		Text infoText = info.AddComponent<Text>();
		info.AddComponent<PopupInfoMessage>();
		hud.SetActive(true);
		info.SetActive(true);
		Frames(1);
		IngameFeedback.instance.ShowFeedback("Wave 2", 0.5f);
		PopupInfoMessage.instance.ShowMessage("Rank Up!", Color.yellow);
		Frames(1);
		Assert.True(banner.enabled && bannerText.enabled);
		Assert.Equal("Wave 2", bannerText.text);
		Assert.Equal("Rank Up!", infoText.text);
		Assert.Equal(Color.yellow, infoText.color);
		Frames(30);
		// After 30 more frames, the 0.5 second banner is hidden and the info line is cleared.
		Assert.False(banner.enabled || bannerText.enabled);
		Assert.Equal("", infoText.text);
	}

	[Fact]
	public void SiteLockLinksAds() {
		// Log captures everything written while the lobby opens and the credits link is used.
		string text = Log(() => {
			Lobby();
			Click("Lobby/Menu/Credits");
			Click("Lobby/Credits/Website");
		});
		Assert.Contains("Application.OpenURL: https://www.portal-two.example", text);
		Assert.Contains("Application.OpenURL: http://www.portal-three.example", text);
		// The first site sent to twice: by its site lock, then by the credits link, which quits.
		int credits = text.LastIndexOf("Application.OpenURL: https://www.portal-one.example");
		Assert.True(credits > text.IndexOf("Application.OpenURL: https://www.portal-one.example"));
		Assert.True(text.IndexOf("Application.Quit", credits) > credits);
		Assert.True(Advertisement.isInitialized);
	}

	[Fact]
	public void PasswordHash() {
		const string hash = "5ebe2294ecd0e0f08eab7690d2a6ee69";
		// Encrypt always gives the same output for the same input.
		Assert.Equal(hash, Encryption.Encrypt("secret"));
		UseSignIn();
		Start();
		string user = NewUser();
		Authentication.instance.Register(user, "secret", "secret");
		Assert.True(Until(() => LoginInterface.instance.Feedback.text.StartsWith("Account created")));
		// The server accepts the hashed form and rejects the plain password, so the client must
		// hash before it sends.
		Assert.StartsWith("success;", Post("login.php", "username", user, "password", hash));
		Assert.Equal("incorrect", Post("login.php", "username", user, "password", "secret"));
		Type("Canvas/Login/Main/Password", "secret");
		// The HashTest button logs the hash of what is typed in the password field.
		Assert.Contains("Encrypt Output Test: " + hash, Log(() => Click("Canvas/Login/Main/HashTest")));
	}
}
