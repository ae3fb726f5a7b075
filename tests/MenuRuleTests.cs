// The rules, branches and error paths the menu features rest on (sign-in, account data, ranking, match list, loadout,
// steppers, settings) and the mends that touch the menus.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuRuleTests : MenuTest {
	/// <summary>
	/// Register and log-in replies only show up here after their request finishes, so the tests
	/// wait on this text with Until instead of reading it once.
	/// </summary>
	static string Said { get { return LoginInterface.instance.Feedback.text; } }

	[Fact]
	public void Register_ErrorMessages() {
		// The account is created before Start, so the last case below has a name that is already
		// taken.
		string taken = NewAccount();
		Start();
		// Each row holds email, password, confirmation and the expected feedback, and it differs
		// from a valid triple in one field only.
		string[][] cases = {
			new[] { "no-address", "a", "a", "Invalid Email.\nPlease enter a valid Email." },
			new[] { "new@mail.example", "", "a", "Invalid Password." },
			new[] { "new@mail.example", "a", "", "Invalid Password Confirmation." },
			new[] { "new@mail.example", "a", "b", "Passwords doesn't match!" },
			new[] { taken, "a", "a", "An account with that Username already exists." },
		};
		// After the first case the register panel is already open, and Register opens it only when
		// the main panel shows, so every case reuses the same form.
		foreach (string[] c in cases) {
			Register(c[0], c[1], c[2]);
			Assert.True(Until(() => Said == c[3]), c[3]);
		}
		// None of the failed attempts may sign the player in.
		Assert.True(Me.IsGuest);
	}

	[Fact]
	public void Register_ResetDropsGuestProgress() {
		UseSignIn();
		// The guest starts with 5 kills, set before Start so the LOGIN scene reads them.
		PlayerPrefs.SetInt("Kills", 5);
		Start();
		Register(NewUser(), "pw", "pw");
		Assert.True(Until(() => Said.StartsWith("Account created")));
		// Reset, unlike Keep in RegisterAccount, drops what the guest had: both the account and
		// the PlayerPrefs value go back to 0.
		Click("Canvas/Login/Reset");
		Assert.True(Until(() => !Me.IsGuest));
		Assert.Equal(0, Me.kills);
		Assert.Equal(0, PlayerPrefs.GetInt("Kills"));
	}

	// A saved account (signed in last time) gets its progress, bot kills included, before the new one signs in.
	[Fact]
	public void Register_WhileSignedIn_PushesSavedAccount() {
		string saved = NewAccount();
		Start();
		// Logging in here is what makes this account the saved one.
		LogIn(saved, "pw");
		Me.botkills = 9;
		// Restart keeps only the PlayerPrefs file, so what the next session knows of the saved
		// account comes from there.
		Restart();
		string user = NewUser();
		Register(user, "pw", "pw");
		// This waits longer than the default, because the saved account's progress is sent before
		// the new account signs in.
		Assert.True(Until(() => Me.username == user, 8000));
		Assert.Equal(0, Me.botkills);
		// Stored gives the fields as
		// username;kills;deaths;level;played;won;lost;zombieKills;botKills, so index 8 is the bot
		// kills that were pushed for the saved account.
		Assert.Equal("9", Stored(saved)[8]);
	}

	[Fact]
	public void LogIn_ErrorMessages() {
		string user = NewAccount();
		Start();
		// Each row holds username, password and the expected feedback.
		string[][] cases = {
			new[] { "", "pw", "Invalid Username." },
			new[] { user, "", "Invalid Password" },
			new[] { user, "wrong", "Incorrect Credentials" },
		};
		foreach (string[] c in cases) {
			Type("Canvas/Login/Main/Username", c[0]);
			Type("Canvas/Login/Main/Password", c[1]);
			Click("Canvas/Login/Main/Login");
			Assert.True(Until(() => Said == c[2]), c[2]);
		}
		// After every failure the player is still a guest and the login panel stays open.
		Assert.True(Me.IsGuest);
		Assert.True(LoginInterface.instance.gameObject.activeSelf);
	}

	/// <summary>
	/// Each call builds a new guest from the current PlayerPrefs, so the test can change keys
	/// between calls and see the result.
	/// </summary>
	static string GuestName() {
		AccountUtility.GenerateGuest();
		return Me.username;
	}

	[Fact]
	public void Guest_NamedFromPlayerPrefs() {
		Start();
		PlayerPrefs.SetString("CustomName", "Ace");
		PlayerPrefs.SetString("username", "sam@mail.example");
		// CustomName wins over the saved username.
		Assert.Equal("Ace", GuestName());
		PlayerPrefs.DeleteKey("CustomName");
		Assert.Equal("sam", GuestName());
		PlayerPrefs.DeleteKey("username");
		// With neither key, the name is drawn from the built-in guest name list.
		Assert.Contains(GuestName(), Authentication.instance.possibleGuestNames);
		// The first time, a saved account's name comes before a guest name, a kept custom name before both.
		PlayerPrefs.DeleteKey("SWAT_LastTime");
		PlayerPrefs.SetString("username", "sam@mail.example");
		Assert.Equal("sam", GuestName());
		PlayerPrefs.DeleteKey("SWAT_LastTime");
		PlayerPrefs.SetString("CustomName", "Ace");
		Assert.Equal("Ace", GuestName());
		// The chosen name also becomes the Photon player name, and a player with a custom name is
		// still a guest.
		Assert.Equal("Ace", PhotonNetwork.player.name);
		Assert.True(Me.IsGuest);
	}

	[Fact]
	public void Guest_AnyGuestNameCanBeDrawn() {
		Start();
		HashSet<string> drawn = new HashSet<string>();
		// 200 draws are expected to reach every name. The set removes repeats.
		for (int i = 0; i < 200; i++) drawn.Add(GuestName());
		// Both sides are sorted because a HashSet has no defined order. Equality also fails if any
		// drawn name is missing from the list.
		Assert.Equal(Authentication.instance.possibleGuestNames.OrderBy(n => n), drawn.OrderBy(n => n));
	}

	// Each stat keeps the higher of the local (PlayerPrefs) and the server's value; games lost follow.
	[Fact]
	public void AccountData_MergedWithLocalProgress() {
		PlayerPrefs.SetInt("Level", 2);
		PlayerPrefs.SetInt("Kills", 9);
		PlayerPrefs.SetInt("GamesPlayed", 12);
		Account a = new Account { IsGuest = true, _level = 2, _kills = 9, _gamesPlayed = 12 };
		// The reply signs the account in. The server's level 4 beats the local 2. The local 9
		// kills and 12 games played beat the server's lower values. Games lost come out as 12
		// played − 7 won = 5.
		AccountUtility.ParseAccountData(a, "success;tok;sam@mail.example;4;3;5;6;10;7;0;2;8");
		Assert.False(a.IsGuest);
		Assert.Equal("tok", a.token);
		Assert.Equal("sam@mail.example", a.username);
		Assert.Equal(new[] { 4, 9, 6, 12, 7, 5, 2, 8 }, new[] { a.level, a.kills, a.deaths, a.gamesPlayed, a.gamesWon, a.gamesLost, a.zombieKills, a.botkills });
		// The merged values are written back to PlayerPrefs, including Deaths, which was never set
		// locally.
		Assert.Equal(4, PlayerPrefs.GetInt("Level"));
		Assert.Equal(6, PlayerPrefs.GetInt("Deaths"));
		// The Photon name is the username's local part.
		Assert.Equal("sam", PhotonNetwork.player.name);
	}

	[Fact]
	public void AccountData_KeepsHigherLocalExperience() {
		PlayerPrefs.SetFloat("Experience", 5.5f);
		Account a = new Account { IsGuest = true, _experience = 5.5f };
		// The local 5.5 experience beats the reply's value and is kept.
		AccountUtility.ParseAccountData(a, "success;tok;sam@mail.example;1;3;0;0;0;0;0;0;0");
		Assert.Equal(5.5f, a.experience);
	}

	static LeaderboardAccount Record(string data) {
		LeaderboardAccount a = new LeaderboardAccount();
		AccountUtility.ParseRankingData(a, data);
		return a;
	}

	static RankingPlayerSpot[] Slots() {
		// Passing true also finds slots whose objects are inactive.
		return LobbyInterface.instance.RankingScrollRectContent.GetComponentsInChildren<RankingPlayerSpot>(true);
	}

	[Fact]
	public void Leaderboard_RecordsParsedAndShown() {
		Start();
		// "eve;x" has too few fields and leaves the username empty.
		LeaderboardAccount bob = Record("bob@mail.example;5;2;3;10;6;4;1;7"), broken = Record("eve;x"), amy = Record("amy;1;1;1;1;1;0;0;0");
		Assert.Equal(new[] { 5, 2, 3, 10, 6, 4, 1, 7 }, new[] { bob.kills, bob.deaths, bob.level, bob.gamesPlayed, bob.gamesWon, bob.gamesLost, bob.zombieKills, bob.botKills });
		Assert.Equal("", broken.username);
		// Feeding the broken record as well checks that it is skipped and does not stop the
		// others.
		LobbyInterface.instance.FeedRanking(new[] { bob, broken, amy });
		Frames(1);
		RankingPlayerSpot[] slots = Slots();
		// Only two slots appear: the broken record gets none. Each label is level, a dot, and the
		// name before '@', so bob at level 3 shows "3. bob".
		Assert.Equal(new[] { "3. bob", "1. amy" }, slots.Select(s => s.LevelAndUsername.text));
		RankingPlayerSpot s0 = slots[0];
		// The slot shows the stats in its own order and leaves the level out: played 10, kills 5,
		// deaths 2, won 6, lost 4, zombie 1, bot 7.
		Assert.Equal(new[] { "10", "5", "2", "6", "4", "1", "7" }, new[] { s0.gamesPlayed, s0.Kills, s0.Deaths, s0.Won, s0.Lost, s0.zombieKills, s0.botKills }.Select(t => t.text));
		// The rank icon is loaded by level, so level 3 uses "icons/3".
		Assert.Same(Resources.Load<Sprite>("icons/3"), s0.RankSprite.sprite);
	}

	[Fact]
	public void JoinMatch_Branches() {
		// "Full" allows 2 players and already holds Ann and Bob. "Newer" has Version 2, above the
		// client's own rooms, which CreateMatch shows as Version 1. "Locked" needs a password.
		Lobby("open eu Full Desert DM 2 Ann Bob", "open eu Newer Desert DM Version=2", "open eu Locked Village Survival Password=secret");
		Assert.True(Until(() => Spot("Full") != null && Spot("Newer") != null && Spot("Locked") != null));
		List<Weapon> loadout = ConnectMenu.instance.Loadout;
		// With an empty loadout, both joining and creating must be refused.
		loadout.Clear();
		Click(Spot("Locked"));
		Assert.Equal("Select at least one weapon on your loadout before entering a match!", Popup);
		Click("Lobby/Menu/Create");
		Click("Lobby/Create/CreateRoom");
		Assert.Equal("Select at least one weapon on your loadout before creating a match!", Popup);
		// Index 1 is the Rifle, as the final loadout check shows.
		loadout.Add(GameResources.instance.GameWeapons[1]);
		Click("Lobby/Menu/Find");
		// One frame lets the Find panel rebuild its list before the spots are clicked.
		Frames(1);
		Click(Spot("Full"));
		Assert.Equal("Room full!", Popup);
		Click(Spot("Newer"));
		// A newer room opens the version popup and hides the lobby, so the lobby is reactivated by
		// hand before the test goes on.
		Assert.True(VersionChecker.instance.popup.activeSelf);
		Assert.False(LobbyInterface.instance.gameObject.activeSelf);
		LobbyInterface.instance.gameObject.SetActive(true);
		MatchSpot locked = Spot("Locked");
		Click(locked);
		// The first click on a locked room only shows the password field. The next click checks
		// what was typed.
		Assert.True(locked.PassObject.activeSelf);
		locked.PasswordInput.text = "nope";
		Click(locked);
		Assert.Equal("Incorrect Password!", locked.PasswordAdvice.text);
		// A wrong password leaves the player out of every room.
		Assert.Null(PhotonNetwork.room);
		locked.PasswordInput.text = "secret";
		Click(locked);
		Assert.True(Until(() => PhotonNetwork.room != null));
		Assert.Equal("Locked", PhotonNetwork.room.name);
		// Inside the match the loadout holds all three weapons, not the player's single Rifle.
		Assert.Equal(new[] { "Pistol", "Rifle", "Shotgun" }, Loadout());
		// The loan ends with the match: the player's own weapons come back.
		Assert.True(Until(() => Application.loadedLevelName == "Village"));
		// An empty reply means the key was handled.
		Assert.Equal("", Host.Execute("key Tab"));
		Frames(1);
		Click("Ingame/Menu/Disconnect");
		Assert.True(Until(() => Application.loadedLevelName == "Main"));
		Frames(1);
		Assert.Equal(new[] { "Rifle" }, Loadout());
	}

	static void ShowLoadout() {
		Click("Lobby/Menu/Loadout");
		Frames(1);
	}

	[Fact]
	public void WeaponSlot_Locks() {
		// Level 5 unlocks the sniper for the first half of this test.
		PlayerPrefs.SetInt("Level", 5);
		Lobby();
		ShowLoadout();
		// The three start weapons fill the loadout: nothing more is added.
		Click("Lobby/Loadout/Sniper");
		Assert.Equal("You can't equip more than 2 weapons at the same time!", Popup);
		// Clicking a selected slot takes its weapon off.
		Click("Lobby/Loadout/Shotgun");
		Click("Lobby/Loadout/Rifle");
		Click("Lobby/Loadout/Pistol");
		Assert.Equal(new[] { "Pistol" }, Loadout());
		Assert.True(GameObject.Find("Lobby/Loadout/Pistol").GetComponent<WeaponSlot>().IsSelected);
		Click("Lobby/Loadout/Rocket");
		Assert.Equal("Requirement:\nFull version only", Popup);
		Click("Lobby/Loadout/Sniper");
		Assert.Equal(new[] { "Pistol", "Sniper" }, Loadout());
		// Below rank 5 the sniper is locked.
		Me.level = 1;
		Application.LoadLevel("Main");
		Frames(1);
		ShowLoadout();
		Click("Lobby/Loadout/Sniper");
		Assert.NotNull(GameObject.Find("Lobby/Loadout/Sniper/Lock"));
		Assert.Equal("Requirement:\nRank 5", Popup);
	}

	static void Press(string path, int times) {
		for (int i = 0; i < times; i++) Click(path);
	}

	[Fact]
	public void Steppers_StayWithinTheirOptions() {
		Lobby();
		Click("Lobby/Menu/Create");
		ConnectMenu cm = ConnectMenu.instance;
		LobbyInterface li = LobbyInterface.instance;
		// Every stepper is pressed more times than it has options, so the value must stop at each
		// end and stay there.
		Press("Lobby/Create/RoundTime/Previous", 9);
		Assert.Equal("1", li.RoundTime.text.text);
		Press("Lobby/Create/RoundTime/Next", 9);
		Assert.Equal("60", li.RoundTime.text.text);
		// The shown 60 and the stored 7 differ, so the text is not the stored number itself.
		Assert.Equal(7, cm.roundDuration);
		Press("Lobby/Create/MaxPlayers/Previous", 8);
		Assert.Equal("2", li.MaxPlayers.text.text);
		Press("Lobby/Create/MaxPlayers/Next", 8);
		Assert.Equal("14", li.MaxPlayers.text.text);
		Assert.Equal(6, cm.maxPlayers);
		Press("Lobby/Create/MaxAi2/Previous", 5);
		Assert.Equal(2, cm.maxAi);
		Press("Lobby/Create/MaxAi2/Next", 5);
		Assert.Equal(8, cm.maxAi);
		// The bot mode swaps in its own players stepper, whose range is 1 to 4.
		Click("Lobby/Create/Modes/YouVsBots");
		Frames(1);
		MaxPlayer bots = li.youvsbotMaxPlayers.GetComponent<MaxPlayer>();
		Press("Lobby/Create/BotMatchPlayers/Next", 5);
		Assert.Equal("4", bots.text.text);
		Press("Lobby/Create/BotMatchPlayers/Previous", 5);
		Assert.Equal("1", bots.text.text);
		Assert.Equal(1, cm.maxPlayers);
		Press("Lobby/Create/MaxAi3/Next", 6);
		Assert.Equal(12, cm.maxAi);
	}

	// Mends: a bot match holds 12 players, and the chosen mode is remembered (one PlayerPrefs name).
	[Fact]
	public void CreateRoom_BotMatchAndRememberedMode() {
		Lobby();
		Click("Lobby/Menu/Create");
		Click("Lobby/Create/Modes/YouVsBots");
		Click("Lobby/Create/CreateRoom");
		Assert.True(Until(() => PhotonNetwork.room != null));
		// The bot room holds 12 players, whatever the player stepper showed.
		Assert.Equal(12, PhotonNetwork.room.maxPlayers);
		Assert.Equal("YouVsBots", PhotonNetwork.room.customProperties["GameMode"]);
		// Resetting the engine and going back to the lobby leaves only PlayerPrefs, which must
		// hold the mode.
		EngineHost.Reset();
		Lobby();
		Click("Lobby/Menu/Create");
		Frames(1);
		Assert.Equal("YouVsBots", ConnectMenu.instance.gameMode);
		Assert.True(LobbyInterface.instance.youvsbotMaxPlayers.activeSelf);
	}

	[Fact]
	public void Settings_ClampedAndKept() {
		Lobby();
		Click("Lobby/Menu/Settings");
		// Starting from the default "High", three steps down pass Medium and Low and reach "Very
		// Low".
		Press("Lobby/Settings/QualityPrevious", 3);
		// 0.01 is below the lowest allowed sensitivity. Clicking the slider applies the value,
		// which is raised to 0.1.
		Assert.Equal("", Host.Execute("slide Lobby/Settings/Sensitivity 0.01"));
		Click("Lobby/Settings/Sensitivity");
		Assert.Equal(0.1f, Settings.instance.Sensitivity);
		// Quality, the stored sensitivity and the slider position must all come back after a
		// restart.
		Restart();
		Assert.Equal("Very Low", LobbyInterface.instance.QualityLevel.text);
		Assert.Equal(0.1f, Settings.instance.Sensitivity);
		Assert.Equal(0.1f, LobbyInterface.instance.Sensitivity.value);
	}

}
