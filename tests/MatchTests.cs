// One test per match job of JOBS.md (17-35: the map scenes), played through the example's scenes, prefabs and commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The ways into a match: LOGIN as a guest, a region, then a match created from the lobby; other players through PhotonCloud.
public abstract class MatchTest : GameTest {
	protected static void Run(params string[] commands) {
		foreach (string c in commands) Assert.Equal("", Host.Execute(c));
	}

	protected static void Lobby() {
		Scenes.RegisterAll();
		Application.LoadLevel("LOGIN");
		Frames(2);
		Run("click Canvas/Login/Main/Guest", "click Canvas/UserInfo/Regions/EU");
		Assert.True(Until(() => Application.loadedLevelName == "Main"));
	}

	// A match of that mode created from the lobby (after the given lobby commands), once the local player has spawned.
	protected static void Match(string mode, params string[] lobby) {
		Lobby();
		Run("click Lobby/Menu/Create", "click Lobby/Create/Modes/" + mode);
		Run(lobby);
		Run("click Lobby/Create/CreateRoom");
		Assert.True(Until(() => Menu && Menu.Player));
	}

	protected static RoomMultiplayerMenu Menu { get { return RoomMultiplayerMenu.instance; } }
	protected static IngameInterface Hud { get { return IngameInterface.instance; } }
	protected static Account Me { get { return Authentication.instance.MyAccount; } }
	protected static Hashtable Mine { get { return PhotonNetwork.player.customProperties; } }
	protected static Hashtable RoomProps { get { return PhotonNetwork.room.customProperties; } }

	// Another player joins the room on a team (with the properties the game sets) and spawns at a point.
	protected static GameObject Other(string name, string team, Vector3 at, int level = 1) {
		PhotonPlayer p = PhotonCloud.JoinLocalRoom(name, new Hashtable { { "TeamName", team }, { "level", level }, { "Kills", 0 }, { "Deaths", 0 }, { "Ping", 40 } });
		GameObject go = PhotonCloud.InstantiateFor(p, "Player", at, Quaternion.identity);
		Frames(2);
		return go;
	}

	// A bot as the master spawns it over the network.
	protected static MultiplayerAi Bot(string prefab, Vector3 at) {
		GameObject go = PhotonNetwork.Instantiate(prefab, at, Quaternion.identity, 0);
		Frames(1);
		return go.GetComponent<MultiplayerAi>();
	}

	// A shot from `from` towards `to`, as a vehicle's gun (doDamage) or a bot's gun (firedByAi) fires it.
	protected static void Shoot(Vector3 from, Vector3 to, GameObject shooter, bool firedByAi = false) {
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Bullet"), from, Quaternion.LookRotation(to - from));
		Bullet b = go.GetComponent<Bullet>();
		b.doDamage = !firedByAi;
		b.firedByAi = firedByAi;
		b.shooter = shooter;
		Frames(2);
	}

	protected static string Text(string path) {
		return GameObject.Find(path).GetComponent<Text>().text;
	}
}

public class MatchTests : MatchTest {
	[Fact]
	public void Job17_SpawnAndHud() {
		Match("TDM");
		Assert.Equal("Red", Mine["TeamName"]);
		Assert.Equal(new object[] { 1, 0, 0 }, new[] { Mine["level"], Mine["Kills"], Mine["Deaths"] });
		Assert.NotNull(Mine["Ping"]);
		Assert.Equal("Red", Menu.Player.GetComponent<PlayerNetworkController>().playerTeam);
		Assert.Equal(new Vector3(10, 0, 10), Menu.Player.transform.position);
		Assert.Equal(0, RoomProps["Team1Score"]);
		Frames(60);
		Assert.Equal("19:59", Text("Ingame/TimeTDM/Time"));
		Assert.Equal("0", Text("Ingame/TimeTDM/RedScore"));
	}

	[Fact]
	public void Job18_Scoreboard() {
		Match("TDM");
		Other("Bob", "Blue", new Vector3(30, 0, 10));
		Run("key Tab");
		Frames(2);
		Assert.True(Hud.Scores.activeSelf);
		Assert.Equal("Blue: 1", Text("Ingame/Scores/BlueName"));
		Assert.Equal(new[] { "Bob" }, Slots(Hud.ScoreBoard.TeamBContent));
		Assert.Equal(new[] { PhotonNetwork.player.name }, Slots(Hud.ScoreBoard.TeamAContent));
		Run("key Tab");
		Frames(1);
		Assert.False(Hud.Scores.activeSelf);
	}

	static string[] Slots(Transform list) {
		return list.Cast<Transform>().Select(t => t.GetComponent<ScorePlayerSlot>().Playername.text).ToArray();
	}

	[Fact]
	public void Job19_IngameMenu() {
		Match("TDM");
		Run("key Tab");
		Frames(1);
		Run("click Ingame/Menu/Settings");
		Assert.True(Hud.Settings.activeSelf);
		Run("click Ingame/Settings/Back", "click Ingame/Menu/ChangeTeam");
		Frames(2);
		Assert.Equal("Blue", Mine["TeamName"]);
		Assert.Equal(new Vector3(30, 0, 10), Menu.Player.transform.position);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<PlayerNetworkController>());
		Assert.False(Hud.Menu.activeSelf || Menu.isPaused);
		Run("key Tab");
		Frames(1);
		Run("click Ingame/Menu/Resume");
		Assert.False(Hud.Menu.activeSelf || Menu.isPaused);
		Run("key Tab");
		Frames(1);
		Run("click Ingame/Menu/Disconnect");
		Assert.True(Until(() => Application.loadedLevelName == "Main"));
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void Job20_RoundEnd() {
		Match("DM", "click Lobby/Create/RoundTime/Previous", "click Lobby/Create/RoundTime/Previous", "click Lobby/Create/RoundTime/Previous", "click Lobby/Create/RoundTime/Previous", "click Lobby/Create/RoundTime/Previous");
		Assert.Equal(1, RoomProps["RoundDuration"]);
		DateTime t0 = DateTime.Now;
		Run("wait 59");
		Console.WriteLine("59 s took " + (DateTime.Now - t0));
		Assert.Equal("0:01", Text("Ingame/TimeDM/Time"));
		Assert.False(Hud.WinScreen.activeSelf);
		Run("wait 1.5");
		Assert.True(Hud.WinScreen.activeSelf);
		Assert.Equal(PhotonNetwork.player.name + " won!", Hud.WinText.text);
		Assert.Equal(new[] { 1, 1, 0 }, new[] { Me.gamesPlayed, Me.gamesWon, Me.gamesLost });
	}

	[Fact]
	public void Job21_Bullets() {
		Match("YouVsBots");
		MultiplayerAi bot = Bot("Zombie", new Vector3(50, 1, 30));
		Shoot(new Vector3(45, 1, 30), bot.transform.position, Menu.Player);
		Assert.Equal(66, bot.health);
		Assert.Equal(0, Mine["Kills"]);
		Shoot(bot.transform.position + Vector3.up * 4, bot.transform.position, Menu.Player);
		Assert.True(bot == null);
		Assert.Equal(1, Mine["Kills"]);
		Assert.Equal(1, RoomProps["Team1Score"]);
		Assert.Equal(1, Me.botkills);
		Assert.Equal("+1 exp", Menu.expText.text);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<randomTexture>(), r => r.isRagdoll);
	}

	[Fact]
	public void Job22_Explosions() {
		Match("DM");
		MultiplayerAi bot = Bot("Zombie", new Vector3(50, 1, 30));
		PhotonNetwork.Instantiate("Rocket", new Vector3(40, 1, 30), Quaternion.LookRotation(Vector3.right), 0);
		Assert.True(Until(() => bot == null));
		Assert.Equal(1, Mine["Kills"]);
		Assert.Equal(1, Me.kills);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<ExplosionDamage>());
		Run("wait 3");
		Assert.Null(UnityEngine.Object.FindObjectOfType<ExplosionDamage>());
	}

	[Fact]
	public void Job23_ExperienceAndRank() {
		Match("DM");
		GameResources.instance.GetExp(1);
		Assert.Equal(1f, Me.experience);
		Assert.Equal("First Blood!", Text("Ingame/Popup"));
		GameResources.instance.GetExp(1);
		Assert.Equal(new object[] { 2, 0f, 2 }, new object[] { Me.level, Me.experience, Mine["level"] });
		Assert.Equal("Double Kill!", Text("Ingame/Popup"));
		Assert.True(Menu.rankUpText.activeSelf);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_LevelUp"));
		Run("wait 2.5", "key Tab");
		Frames(1);
		Assert.False(Menu.rankUpText.activeSelf);
		Assert.Equal("rank 2", Hud.DMBoard.ScrollContent.GetChild(0).GetComponent<ScorePlayerSlot>().RankSprite.sprite.name);
	}

	[Fact]
	public void Job24_PlayerDamageAndDeath() {
		Match("TDM");
		GameObject me = Menu.Player;
		Run("hold S");
		Assert.True(Until(() => !Menu.Player));
		Run("release S");
		Frames(1);
		Assert.True(me == null);
		Assert.Equal(1, Mine["Deaths"]);
		Assert.Equal(1, Me.deaths);
		Assert.True(Hud.Menu.activeSelf && Hud.Scores.activeSelf);
		Assert.Empty(WaveHumanSpectatorManager.instance.players);
		Run("click Ingame/Menu/JoinBlue");
		Frames(2);
		Assert.Equal(new Vector3(30, 0, 10), Menu.Player.transform.position);
		Assert.Equal(100f, Menu.Player.GetComponent<PlayerDamage>().currentHp);
		Assert.Single(WaveHumanSpectatorManager.instance.players);
	}

	[Fact]
	public void Job25_MultiplayerBots() {
		Match("DM");
		MultiplayerAi bot = Bot("Zombie", new Vector3(16, 1, 10));
		PlayerDamage me = Menu.Player.GetComponent<PlayerDamage>();
		Assert.True(Until(() => me.currentHp < 100));
		Assert.Same(Menu.Player, bot.objectToAttack);
		Assert.Equal(AiStates.Attack, bot.state);
		Assert.InRange(Vector3.Distance(bot.transform.position, Menu.Player.transform.position), 0, 1.6f);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_ZombieAggro"));
		Assert.NotNull(Audio.instance.transform.Find("SOUND_ZombieAttack"));
	}

	[Fact]
	public void Job26_SurvivalWaves() {
		Match("Survival");
		Assert.Equal(2, ConnectMenu.instance.maxAi);
		Frames(5);
		Assert.StartsWith("The next wave begins in ", Text("Ingame/WaveHud/Countdown"));
		Run("wait 10");
		Assert.Equal("Wave 1: the dead walk", Text("Ingame/WaveHud/Message"));
		Assert.Equal(2, MultiplayerWaveManager.instance.aiAlive.Count);
		Assert.Equal(2, WaveZombieSpectatorManager.instance.players.Count);
		Assert.Equal("Ai remaining: 2", Text("Ingame/WaveHud/Remaining"));
		Assert.Equal("Survivors alive: 1", Text("Ingame/WaveHud/Survivors"));
	}

	[Fact]
	public void Job27_Vehicles() {
		Match("TDM");
		Frames(2);
		VehicleBehaviour tank = UnityEngine.Object.FindObjectOfType<VehicleBehaviour>();
		Assert.Equal(new Vector3(10, 0, 15), tank.origin.transform.position);
		Assert.Equal("[E] To Enter", Text("Ingame/Feedback/Text"));
		Run("key E");
		Frames(2);
		Assert.Same(Menu.Player, tank.PlayerInside);
		Assert.Equal(AmmoDisplayMode.Vehicle, AmmoDisplay.instance.mode);
		Assert.Equal(0f, Settings.instance.Sensitivity);
		Assert.False(Menu.Player.GetComponent<CharacterController>().enabled);
		Run("axis Vertical 1", "axis Horizontal -1");
		Frames(2);
		Assert.Equal(new[] { 0f, 25f, 0f, 25f }, tank.Wheels.Select(w => w.collider.motorTorque));
		Assert.Equal(new[] { -10f, 0f, -10f, 0f }, tank.Wheels.Select(w => w.collider.steerAngle));
		Run("axis Vertical 0", "axis Horizontal 0", "mouse 640 360", "hold mouse0");
		Frames(12);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Bullet>());
		Run("release mouse0", "key 2");
		Frames(1);
		Assert.Same(tank.Weapons[1], tank.CurWeapon);
		Run("wait 0.5", "key E");
		Frames(2);
		Assert.Null(tank.PlayerInside);
		Assert.Equal(AmmoDisplayMode.Player, AmmoDisplay.instance.mode);
		Assert.Equal(1.5f, Settings.instance.Sensitivity);
		Assert.True(Menu.Player.GetComponent<CharacterController>().enabled);
		Assert.InRange(Vector3.Distance(Menu.Player.transform.position, tank.transform.position - tank.transform.right * 5), 0, 2.5f);
	}

	[Fact]
	public void Job28_Helicopter() {
		Match("TDM");
		Run("key Tab");
		Frames(1);
		Run("click Ingame/Menu/JoinBlue");
		Frames(3);
		HelicopterBehaviour heli = UnityEngine.Object.FindObjectOfType<HelicopterBehaviour>();
		Rigidbody body = heli.GetComponent<Rigidbody>();
		Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
		Assert.Equal("[E] To Enter", Text("Ingame/Feedback/Text"));
		Run("key E");
		Frames(2);
		Assert.True(heli.IsBeingDriven);
		Assert.True(heli.GetComponent<AudioSource>().isPlaying);
		float y = heli.transform.position.y;
		Run("hold Space", "wait 1", "release Space", "hold W", "wait 1", "release W");
		Assert.InRange(heli.transform.position.y, y + 1, y + 20);
		Assert.InRange(heli.transform.position.z, 16, 40);
		Run("mouse 640 360", "hold mouse0");
		Frames(12);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Bullet>());
		Run("release mouse0", "key 2");
		Frames(1);
		Assert.Same(heli.Weapons[1], heli.CurWeapon);
		Run("wait 0.5", "key E");
		Frames(2);
		Assert.False(heli.IsBeingDriven);
		Assert.Equal(AmmoDisplayMode.Player, AmmoDisplay.instance.mode);
	}
}
