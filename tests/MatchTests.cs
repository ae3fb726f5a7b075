// One test per match feature (the map scenes), played through the example's scenes, prefabs and commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The ways into a match: LOGIN as a guest, a region, then a match created from the lobby; other players through PhotonCloud.
public abstract class MatchTest : GameTest {
	/// <summary>
	/// Every command must answer with empty text. Any other answer, such as an error, fails the
	/// test at that command.
	/// </summary>
	protected static void Run(params string[] commands) {
		foreach (string c in commands) Assert.Equal("", Host.Execute(c));
	}

	protected static void Lobby() {
		Scenes.RegisterAll();
		Application.LoadLevel("LOGIN");
		Frames(2);
		// Guest sign-in, then the EU region. The move to the Main scene happens over later frames,
		// so Until waits for it.
		Run("click Canvas/Login/Main/Guest", "click Canvas/UserInfo/Regions/EU");
		Assert.True(Until(() => Application.loadedLevelName == "Main"));
	}

	// A match of that mode created from the lobby (after the given lobby commands), once the local player has spawned.
	protected static void Match(string mode, params string[] lobby) {
		Lobby();
		// The mode is chosen before the extra lobby commands run, so those commands change the
		// room about to be created, as RoundEnd does with the round time.
		Run("click Lobby/Menu/Create", "click Lobby/Create/Modes/" + mode);
		Run(lobby);
		Run("click Lobby/Create/CreateRoom");
		// Menu is checked first because the menu instance can be missing until the map scene
		// loads.
		Assert.True(Until(() => Menu && Menu.Player));
	}

	protected static RoomMultiplayerMenu Menu { get { return RoomMultiplayerMenu.instance; } }
	protected static IngameInterface Hud { get { return IngameInterface.instance; } }
	protected static Account Me { get { return Authentication.instance.MyAccount; } }
	/// <summary>
	/// Mine and RoomProps are the live property tables of the local player and the room.
	/// SpawnAndHud writes Mine directly to check what a respawn keeps.
	/// </summary>
	protected static Hashtable Mine { get { return PhotonNetwork.player.customProperties; } }
	protected static Hashtable RoomProps { get { return PhotonNetwork.room.customProperties; } }

	// Another player joins the room on a team (with the properties the game sets) and spawns at a point.
	protected static GameObject Other(string name, string team, Vector3 at, int level = 1) {
		// These are the team, level, counts and ping a player carries in the game, so scoreboards
		// and team counts treat the newcomer as a real player.
		PhotonPlayer p = PhotonCloud.JoinLocalRoom(name, new Hashtable { { "TeamName", team }, { "level", level }, { "Kills", 0 }, { "Deaths", 0 }, { "Ping", 40 } });
		// The object is owned by p, so the local client holds it as a remote copy, as
		// PlayerNetworkController_RemoteCopies checks.
		GameObject go = PhotonCloud.InstantiateFor(p, "Player", at, Quaternion.identity);
		Frames(2);
		return go;
	}

	// A bot as the master spawns it over the network.
	protected static MultiplayerAi Bot(string prefab, Vector3 at, bool patrols = false) {
		// The local client spawns the bot as master of the room it created.
		MultiplayerAi ai = PhotonNetwork.Instantiate(prefab, at, Quaternion.identity, 0).GetComponent<MultiplayerAi>();
		// patrols is set before the first frame runs, so the bot starts with the wanted behaviour.
		ai.patrols = patrols;
		Frames(1);
		return ai;
	}

	// A bot's chest, at the height of a player's gun.
	protected static Vector3 Chest(Component bot) {
		return bot.transform.position + Vector3.up;
	}

	// A shot from `from` towards `to`: a vehicle gun's (doDamage), a remote copy's (no damage) or a bot's (byAi).
	protected static void Shoot(Vector3 from, Vector3 to, GameObject shooter, bool damage = true, bool byAi = false) {
		// The bullet faces `to`. Its fields are set before any frame runs, then two frames let it
		// fly and hit.
		Bullet b = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Bullet"), from, Quaternion.LookRotation(to - from))).GetComponent<Bullet>();
		b.doDamage = damage;
		b.firedByAi = byAi;
		b.shooter = shooter;
		Frames(2);
	}

	// A singleplayer map: LOGIN, then the map loaded with no room.
	protected static void Singleplayer() {
		Scenes.RegisterAll();
		Application.LoadLevel("LOGIN");
		Frames(2);
		// The map loads with no room joined, after LOGIN has run two frames.
		Application.LoadLevel("Desert");
		Frames(2);
	}

	protected static string Text(string path) {
		// A path that finds nothing makes this read throw, failing the test there.
		return GameObject.Find(path).GetComponent<Text>().text;
	}
}

public class MatchTests : MatchTest {
	[Fact]
	public void SpawnAndHud() {
		// The counts of a match played before stay on the player; a new match starts at 0, a respawn keeps them.
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Kills", 3 }, { "Deaths", 1 } });
		Match("TDM");
		Assert.Equal("Red", Mine["TeamName"]);
		// The new match starts at level 1 with 0 kills and 0 deaths, despite the 3 and 1 set
		// before it.
		Assert.Equal(new object[] { 1, 0, 0 }, new[] { Mine["level"], Mine["Kills"], Mine["Deaths"] });
		Mine["Kills"] = 2;
		// A respawn on Red keeps the kills set to 2.
		Menu.SpawnPlayer("Red");
		Assert.Equal(2, Mine["Kills"]);
		Assert.NotNull(Mine["Ping"]);
		Assert.Equal("Red", Menu.Player.GetComponent<PlayerNetworkController>().playerTeam);
		Assert.Equal(new Vector3(10, 0, 10), Menu.Player.transform.position);
		Assert.Equal(0, RoomProps["Team1Score"]);
		// 60 frames of 1/60 s make one second, so the 20-minute clock shows 19:59.
		Frames(60);
		Assert.Equal("19:59", Text("Ingame/TimeTDM/Time"));
		Assert.Equal("0", Text("Ingame/TimeTDM/RedScore"));
	}

	/// <summary>
	/// Tab opens and closes the scores. The player's Red list is TeamAContent, Bob's Blue list is
	/// TeamBContent, and Blue's header counts 1.
	/// </summary>
	[Fact]
	public void Scoreboard() {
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

	/// <summary>
	/// Change Team moves the player from Red to Blue and respawns him at the Blue point. Only one
	/// controller remains, and the menu closes unpaused. Resume also closes it, and Disconnect
	/// leaves the room for Main.
	/// </summary>
	[Fact]
	public void IngameMenu() {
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
	public void RoundEnd() {
		// Five Previous clicks bring the round duration down to 1 minute.
		Match("DM", Enumerable.Repeat("click Lobby/Create/RoundTime/Previous", 5).ToArray());
		Assert.Equal(1, RoomProps["RoundDuration"]);
		Run("wait 59");
		// After 59 seconds the clock reads 0:01. 1.5 seconds more ends the round, and the player,
		// alone in DM, wins.
		Assert.Equal("0:01", Text("Ingame/TimeDM/Time"));
		Assert.False(Hud.WinScreen.activeSelf);
		Run("wait 1.5");
		Assert.True(Hud.WinScreen.activeSelf);
		Assert.Equal(PhotonNetwork.player.name + " won!", Hud.WinText.text);
		Assert.Equal(new[] { 1, 1, 0 }, new[] { Me.gamesPlayed, Me.gamesWon, Me.gamesLost });
	}

	/// <summary>
	/// Pistol shots take 34 from a bot: 100 becomes 66, and two more kill it, worth +1 exp and
	/// leaving a ragdoll. Against Bob each shot takes 30: 70, then three more reach -20. Team1Score
	/// is 1 after two kills, so only Bob's kill counted for the team.
	/// </summary>
	[Fact]
	public void Bullets() {
		Match("TDM");
		// Clear of the tank ahead of the Red spawn, the player fires his pistol straight ahead.
		Run("hold D", "wait 0.5", "release D");
		MultiplayerAi bot = Bot("Zombie", new Vector3(13, 0, 25));
		Fire(1);
		Assert.Equal(66, bot.health);
		Fire(2);
		Assert.True(bot == null);
		Assert.Equal(new object[] { 1, 1, "+1 exp" }, new object[] { Mine["Kills"], Me.botkills, Menu.expText.text });
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<randomTexture>(), r => r.isRagdoll);
		PlayerDamage bob = Other("Bob", "Blue", new Vector3(13, 0, 25)).GetComponent<PlayerDamage>();
		Fire(1);
		Assert.Equal(70f, bob.currentHp);
		Fire(3);
		Assert.True(bob.currentHp < 0);
		Assert.Equal(new object[] { 2, 1 }, new object[] { Mine["Kills"], RoomProps["Team1Score"] });
		// The muzzle turned back on the player: his own bullet spares him.
		Menu.Player.GetComponentInChildren<WeaponSync>().firePoint.rotation = Quaternion.LookRotation(-Vector3.forward);
		// With the muzzle facing back along -z, the shot starts at the player and does him no
		// harm.
		Fire(1);
		Assert.Equal(100f, Menu.Player.GetComponent<PlayerDamage>().currentHp);
	}

	// Shots of the weapon in the local player's hand, each given the frames to reach its target.
	static void Fire(int shots) {
		for (int i = 0; i < shots; i++) {
			Run("key mouse0");
			// Three frames per shot let each bullet land before the next is fired.
			Frames(3);
		}
	}

	/// <summary>
	/// A rocket flying along +x from x 40 kills the bot at 50 and credits the kill. Ann at 55 is
	/// hurt to between 1 and 70. The explosion object is gone within 3 seconds.
	/// </summary>
	[Fact]
	public void Explosions() {
		Match("DM");
		PlayerDamage ann = Other("Ann", "Red", new Vector3(55, 0, 30)).GetComponent<PlayerDamage>();
		MultiplayerAi bot = Bot("Zombie", new Vector3(50, 0, 30));
		PhotonNetwork.Instantiate("Rocket", new Vector3(40, 1, 30), Quaternion.LookRotation(Vector3.right), 0);
		Assert.True(Until(() => bot == null));
		Assert.Equal(1, Mine["Kills"]);
		Assert.Equal(1, Me.kills);
		Assert.InRange(ann.currentHp, 1, 70);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<ExplosionDamage>());
		Run("wait 3");
		Assert.Null(UnityEngine.Object.FindObjectOfType<ExplosionDamage>());
		// A rocket that meets two walls in the same step explodes once.
		for (int i = 0; i < 2; i++) new GameObject("Wall").AddComponent<BoxCollider>().transform.position = new Vector3(45, 1, 60);
		PhotonNetwork.Instantiate("Rocket", new Vector3(40, 1, 60), Quaternion.LookRotation(Vector3.right), 0);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<ExplosionDamage>() != null));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<ExplosionDamage>());
	}

	/// <summary>
	/// Two single points rank the player up to 2, reset experience to 0 and write level 2 to the
	/// room. The rank-up text and sound appear. The text is gone after 2.5 seconds, and the DM
	/// board shows the "rank 2" sprite.
	/// </summary>
	[Fact]
	public void ExperienceAndRank() {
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

	/// <summary>
	/// Holding S until the player object is gone kills him. That counts one death, opens the menu
	/// and scores, and empties the spectator list. Joining Blue respawns him at (30,0,10) with 100
	/// hp and puts him back on the list.
	/// </summary>
	[Fact]
	public void PlayerDamageAndDeath() {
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
	public void MultiplayerBots() {
		Match("YouVsBots");
		// The master keeps the creator's number of bots (4) in the map: one the player kills scores for his
		// team, and another takes its place.
		Frames(5);
		GameObject[] bots = MultiplayerWaveManager.instance.aiAlive.ToArray();
		Assert.Equal(4, bots.Length);
		// A shot from 5 above at the feet kills the bot outright and scores 1 for the player's
		// team.
		Shoot(bots[0].transform.position + Vector3.up * 5, bots[0].transform.position, Menu.Player);
		Assert.Equal(1, RoomProps["Team1Score"]);
		Assert.Equal(4, MultiplayerWaveManager.instance.aiAlive.Count);
		// Three of the first four remain, and the fourth is a replacement.
		Assert.Equal(3, MultiplayerWaveManager.instance.aiAlive.Intersect(bots).Count());
		// They come for the player.
		PlayerDamage me = Menu.Player.GetComponent<PlayerDamage>();
		// Up to 10 seconds are allowed because the bots must walk to the player first.
		Assert.True(Until(() => me.currentHp < 100, 10000));
		MultiplayerAi bot = MultiplayerWaveManager.instance.aiAlive.Select(g => g.GetComponent<MultiplayerAi>()).OrderBy(b => Vector3.Distance(b.transform.position, Menu.Player.transform.position)).First();
		Assert.Same(Menu.Player, bot.objectToAttack);
		Assert.Equal(AiStates.Attack, bot.state);
		// The nearest bot attacks from within 1.6 of the player.
		Assert.InRange(Vector3.Distance(bot.transform.position, Menu.Player.transform.position), 0, 1.6f);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_ZombieAttack"));
	}

	[Fact]
	public void SurvivalWaves() {
		// The bot count chosen in the lobby, 2, reaches ConnectMenu. The countdown shows first,
		// and after 10 seconds wave 1 sends its 2 bots.
		Match("Survival");
		Assert.Equal(2, ConnectMenu.instance.maxAi);
		Frames(5);
		Assert.StartsWith("The next wave begins in ", Text("Ingame/WaveHud/Countdown"));
		Run("wait 10");
		Assert.Equal("Wave 1: the dead walk", Text("Ingame/WaveHud/Message"));
		Assert.Equal(2, MultiplayerWaveManager.instance.aiAlive.Count);
		Assert.Equal(2, WaveZombieSpectatorManager.instance.players.Count);
		Assert.Equal("Ai remaining: 2", Text("Ingame/WaveHud/Remaining"));
		// Survivors count the living players: 1, then 2 once Bob spawns, then 1 again after he
		// leaves.
		Assert.Equal("Survivors alive: 1", Text("Ingame/WaveHud/Survivors"));
		GameObject bob = Other("Bob", "Red", new Vector3(10, 0, 12));
		Assert.Equal("Survivors alive: 2", Text("Ingame/WaveHud/Survivors"));
		PhotonCloud.Leave(bob.GetPhotonView().owner);
		Frames(2);
		Assert.Equal("Survivors alive: 1", Text("Ingame/WaveHud/Survivors"));
	}

	[Fact]
	public void Vehicles() {
		Match("TDM");
		Frames(2);
		VehicleBehaviour tank = UnityEngine.Object.FindObjectOfType<VehicleBehaviour>();
		// "[E] To Enter" shows because the spawn point lies in reach of the tank's origin at
		// (10,0,15).
		Assert.Equal(new Vector3(10, 0, 15), tank.origin.transform.position);
		Assert.Equal("[E] To Enter", Text("Ingame/Feedback/Text"));
		Run("key E");
		Frames(2);
		Assert.Same(Menu.Player, tank.PlayerInside);
		Assert.Equal(AmmoDisplayMode.Vehicle, AmmoDisplay.instance.mode);
		// Driving sets sensitivity to 0 and turns off the player's CharacterController, and
		// getting out restores both.
		Assert.Equal(0f, Settings.instance.Sensitivity);
		Assert.False(Menu.Player.GetComponent<CharacterController>().enabled);
		Run("axis Vertical 1", "axis Horizontal -1");
		Frames(2);
		// For Vertical 1, wheels 1 and 3 take torque 25. For Horizontal -1, wheels 0 and 2 steer
		// -10.
		Assert.Equal(new[] { 0f, 25f, 0f, 25f }, tank.Wheels.Select(w => w.collider.motorTorque));
		Assert.Equal(new[] { -10f, 0f, -10f, 0f }, tank.Wheels.Select(w => w.collider.steerAngle));
		Run("axis Vertical 0", "axis Horizontal 0", "mouse 640 360", "hold mouse0");
		Frames(15);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_TankGun"));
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
		// Getting out puts the player about 5 to the tank's left, within 2.5 of that point.
		Assert.InRange(Vector3.Distance(Menu.Player.transform.position, tank.transform.position - tank.transform.right * 5), 0, 2.5f);
	}

	[Fact]
	public void Helicopter() {
		Match("TDM");
		Run("key Tab");
		Frames(1);
		// The player changes to Blue, whose spawn lies in reach of the helicopter.
		Run("click Ingame/Menu/JoinBlue");
		Frames(3);
		HelicopterBehaviour heli = UnityEngine.Object.FindObjectOfType<HelicopterBehaviour>();
		Rigidbody body = heli.GetComponent<Rigidbody>();
		// The body stays frozen until someone drives it.
		Assert.Equal(RigidbodyConstraints.FreezeAll, body.constraints);
		Assert.Equal("[E] To Enter", Text("Ingame/Feedback/Text"));
		Run("key E");
		Frames(2);
		Assert.True(heli.IsBeingDriven);
		Assert.True(heli.GetComponent<AudioSource>().isPlaying);
		float y = heli.transform.position.y;
		Run("hold Space", "wait 1", "release Space", "hold W", "wait 1", "release W");
		// One second of Space lifts it 1 to 20, and one of W takes z to between 16 and 40.
		Assert.InRange(heli.transform.position.y, y + 1, y + 20);
		Assert.InRange(heli.transform.position.z, 16, 40);
		Run("hold right", "wait 0.5", "release right");
		// Half a second of right turns it 30 degrees, 60 a second, checked to the nearest degree.
		Assert.Equal(30f, heli.transform.eulerAngles.y, 0);
		Run("mouse 640 360", "hold mouse0");
		Frames(12);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_HeliGun"));
		Run("release mouse0", "key 2");
		Frames(1);
		Assert.Same(heli.Weapons[1], heli.CurWeapon);
		Run("wait 0.5", "key E");
		Frames(2);
		Assert.False(heli.IsBeingDriven);
		Assert.Equal(AmmoDisplayMode.Player, AmmoDisplay.instance.mode);
	}

	[Fact]
	public void NameplatesAndMarkers() {
		Match("TDM");
		GameObject ann = Other("Ann", "Red", new Vector3(14, 0, 20), 3);
		// Cid, still choosing a team, has no player object: each object is paired with its own owner.
		PhotonCloud.JoinLocalRoom("Cid", new Hashtable());
		Other("Bob", "Blue", new Vector3(20, 0, 20));
		Frames(2);
		NameplateBehaviour annPlate = Plate("Ann");
		Assert.True(annPlate.gameObject.activeSelf);
		Assert.Equal("Ann", annPlate.GetComponent<Text>().text);
		// Ann's level of 3 gives her plate the "rank 3" sprite.
		Assert.Equal("rank 3", annPlate.transform.GetChild(0).GetComponent<Image>().sprite.name);
		// The plate sits at the screen point 2 above Ann's feet.
		Assert.Equal(Camera.main.WorldToScreenPoint(ann.transform.position + Vector3.up * 2), annPlate.transform.position);
		// Bob is on the other team, so his plate is hidden.
		Assert.False(Plate("Bob").gameObject.activeSelf);
		// Bob leaves: his object goes before the room drops him, and his plate with him.
		PhotonCloud.Leave(PhotonNetwork.otherPlayers.Last());
		Frames(1);
		Assert.DoesNotContain(NameplatesHandler.instance.NamePlates, n => n.player.name == "Bob");

		// At the Red spawn the tank blocks the flag from the player; in the open the marker shows.
		FloatingImage marker = UnityEngine.Object.FindObjectOfType<FloatingImage>();
		// An alpha of 0 means hidden and 255 means shown.
		Assert.Equal(0f, marker.GetComponent<CanvasRenderer>().GetAlpha());
		Menu.Player.transform.position = new Vector3(30, 0, 30);
		Frames(1);
		Assert.Equal(255f, marker.GetComponent<CanvasRenderer>().GetAlpha());
		Assert.Equal(Camera.main.WorldToScreenPoint(marker.anchorGo.transform.position + marker.offset), marker.transform.position);
		// While the local player is dead the marker is hidden, as when blocked.
		Menu.Player.GetComponent<PlayerDamage>().TotalDamage(101);
		Frames(2);
		Assert.Equal(0f, marker.GetComponent<CanvasRenderer>().GetAlpha());
		// The anchor moved far away keeps the marker hidden, and its first child is turned off.
		marker.anchorGo.transform.position = new Vector3(45, 0, -60);
		Frames(1);
		Assert.Equal(0f, marker.GetComponent<CanvasRenderer>().GetAlpha());
		Assert.False(marker.transform.GetChild(0).gameObject.activeSelf);
	}

	static NameplateBehaviour Plate(string player) {
		return NameplatesHandler.instance.NamePlates.Single(n => n.player.name == player).plateUI;
	}

	[Fact]
	public void Ladder() {
		Singleplayer();
		Transform me = Menu.Player.transform;
		Run("hold W");
		// W climbs the ladder past 2, and a short Space press jumps off so the player falls back
		// to the ground.
		Assert.True(Until(() => me.position.y > 2));
		Run("release W", "hold Space");
		Frames(2);
		Run("release Space");
		Assert.True(Until(() => me.position.y < 0.01f));
		Run("hold S", "wait 0.3", "release S", "hold W");
		// After a step back, W walks until z passes 13.5. One second later the player stands at
		// height 6.
		Assert.True(Until(() => me.position.z > 13.5f));
		Run("release W", "wait 1");
		Assert.InRange(me.position.y, 5.99f, 6.01f);
	}

	[Fact]
	public void PlayerLookAndWeapons() {
		// first_time is set to 1 before the match starts.
		PlayerPrefs.SetInt("first_time", 1);
		// Slots 0 and 3 get loadouts 0 and 3 and the rest -1, which the match turns into a pistol
		// and a sniper.
		for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("loadoutslot_" + i, i == 0 || i == 3 ? i : -1);
		Match("TDM");
		Transform me = Menu.Player.transform, pistol = me.Find("Camera/Weapons/Pistol(Clone)"), sniper = me.Find("Camera/Weapons/Sniper(Clone)");
		Run("hold D", "wait 0.5", "release D");
		// Half a second of D at 6 a second takes x from 10 to 13.
		Assert.InRange(me.position.x, 12.9f, 13.1f);
		Run("axis Mouse X 10", "axis Mouse Y 10");
		Frames(1);
		Run("axis Mouse X 0", "axis Mouse Y 0");
		Frames(1);
		// A mouse input of 10 turns the player 15 degrees and tilts the camera to 345, 15 up,
		// which is 10 times the 1.5 sensitivity.
		Assert.Equal(15f, me.eulerAngles.y, 2);
		Assert.Equal(345f, me.Find("Camera").localEulerAngles.x, 2);
		Run("key G");
		Frames(1);
		Assert.True(me.Find("Camera/Weapons").GetComponent<Flashlight>().flashLight.enabled);
		Run("key mouse0");
		Frames(1);
		Assert.True(pistol.GetComponent<Animation>().IsPlaying("Fire"));
		Assert.NotNull(Audio.instance.transform.Find("SOUND_PistolShot"));
		Run("key 2");
		Frames(1);
		Assert.True(pistol.GetComponent<Animation>().IsPlaying("TakeOut"));
		Assert.Equal(new[] { false, true }, new[] { pistol.gameObject.activeSelf, sniper.gameObject.activeSelf });
		Assert.True(sniper.GetComponent<Animation>().IsPlaying("TakeIn"));
		Run("hold mouse1");
		Frames(1);
		Assert.True(sniper.GetComponent<WeaponScript>().aimed);
		// While aiming, the sniper's model is hidden, and it shows again on release.
		Assert.False(sniper.Find("Model").gameObject.activeSelf);
		Run("release mouse1");
		Frames(1);
		Assert.True(sniper.Find("Model").gameObject.activeSelf);
		// The sniper's shot plays once.
		Run("key mouse0", "wait 0.5");
		Assert.False(sniper.GetComponent<Animation>().IsPlaying("Fire"));
		sniper.GetComponent<WeaponScript>().reloadTime = 0.5f;
		Run("key r");
		Frames(1);
		// A reload time of 0.5 plays the Reload clip at speed 2.
		Assert.Equal(2f, sniper.GetComponent<Animation>()["Reload"].speed);
		randomTexture skin = Bot("Zombie", new Vector3(50, 0, 50)).GetComponent<randomTexture>();
		// The zombie's leg mesh wears the legs texture of the skin it drew.
		Assert.Same(skin.possibleTextures[skin.activeTexture].legs, skin.leg02Mesh.material.GetTexture("_MainTex"));
	}

	[Fact]
	public void SingleplayerBot() {
		Singleplayer();
		AI ai = UnityEngine.Object.FindObjectOfType<AI>();
		Assert.NotNull(Save.Instance);
		// Two attack clips of their own speeds: each attack plays one at its own speed.
		Animation anim = ai.GetComponentInChildren<Animation>();
		// The added clip plays at speed 3 and the first at speed 2.
		AttackClip second = new AttackClip { name = "Attack2", animationClip = new AnimationClip("Attack2", 1), wrapMode = WrapMode.Once, speed = 3, secondsToDoAttack = 0.5f };
		anim.AddClip(second.animationClip, "Attack2");
		ai.attackClips = new[] { ai.attackClips[0], second };
		ai.attackClips[0].speed = 2;
		Run("hold D", "wait 0.5", "release D", "hold W", "wait 1", "release W");
		Assert.True(Until(() => ai.state == AI.States.Attack));
		Assert.Same(Menu.Player, ai.objectToAttack);
		Assert.True(Until(() => Vector3.Distance(ai.transform.position, Menu.Player.transform.position) < 3));
		Run("hold D", "wait 0.1", "release D");
		Assert.True(Until(() => Audio.instance.transform.Find("SOUND_AIAttack") != null));
		// The first attack takes 10.
		Assert.Equal(90f, Menu.Player.GetComponent<PlayerDamage>().currentHp);
		// 300 frames are 5 seconds of attacks. Every enabled attack state is checked each frame
		// against its own clip's speed.
		for (int i = 0; i < 300; i++) {
			Frames(1);
			foreach (AnimationState s in anim)
				if (s.enabled && s.name.StartsWith("Attack")) Assert.Equal(s.name == "Attack2" ? 3 : 2, s.speed);
		}
		// The attacks that follow take the player below 60.
		Assert.True(Menu.Player.GetComponent<PlayerDamage>().currentHp < 60);
		// A blast that kills it credits the kill and its experience.
		UnityEngine.Object.Instantiate(Resources.Load("Explosion"), ai.transform.position, Quaternion.identity);
		Frames(2);
		Assert.True(ai == null);
		Assert.Equal(1, Me.kills);
		// The blast's kill counts for the player and brings him to level 2.
		Assert.Equal(2, Me.level);
	}

	[Fact]
	public void ContinueToNextMap() {
		Singleplayer();
		// Continue carries the map's bot count of 3 to ConnectMenu and removes the save object.
		// Loading Desert makes it again, and the Singleplayer menu removes it.
		Assert.Equal(3, Save.Instance.maxAi);
		Run("click Singleplayer/Continue");
		Frames(1);
		Assert.Equal(3, ConnectMenu.instance.maxAi);
		Assert.True(Save.Instance == null);
		Application.LoadLevel("Desert");
		Frames(1);
		Assert.True(Save.Instance != null);
		Application.LoadLevel("Singleplayer menu");
		Frames(1);
		Assert.True(Save.Instance == null);
	}

	[Fact]
	public void WavesFromSavedData() {
		Singleplayer();
		// The waves go through a JSON round trip. Each saved entry becomes a Wave whose prefab
		// name resolves to the loaded GunBot or Zombie resource.
		XmlSaveWavesContainer saved = JsonUtility.FromJson<XmlSaveWavesContainer>(JsonUtility.ToJson(Save.Instance.waves));
		Wave first = new Wave(saved.xsw[0].msg, saved.xsw[0].Ai), second = new Wave(saved.xsw[1].msg, saved.xsw[1].Ai);
		Assert.Equal("Wave 2: they brought guns", second.msg);
		Assert.Equal(new[] { "Zombie 2" }, first.Ai.Select(a => a.prefab.name + " " + a.numberToSpawn));
		Assert.Equal(new[] { "Zombie 2", "GunBot 1" }, second.Ai.Select(a => a.prefab.name + " " + a.numberToSpawn));
		Assert.Same(Resources.Load<GameObject>("GunBot"), second.Ai[1].prefab);
	}

	[Fact]
	public void SmallBehaviours() {
		Match("DM");
		Transform mill = GameObject.Find("Props/Windmill").transform, reloading = GameObject.Find("Ingame/Reloading").transform;
		// Exactly one crate is active.
		Assert.Single(GameObject.Find("Props/Crates").transform.Cast<Transform>(), c => c.gameObject.activeSelf);
		MultiplayerAi bot = Bot("Zombie", new Vector3(50, 0, 50));
		Shoot(Chest(bot) + Vector3.left * 5, Chest(bot), Menu.Player);
		Shoot(new Vector3(40, 3, 60), new Vector3(40, 0, 60), Menu.Player);
		Assert.True(bot.hitMark.activeSelf);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_ZombieHurt"));
		Assert.NotNull(GameObject.Find("Ground(Clone)"));
		GameObject ragdoll = PhotonNetwork.Instantiate("ZombieRagdoll", new Vector3(60, 1, 50), Quaternion.identity, 0);
		GameObject local = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("AIRagdoll"));
		Material water = GameObject.Find("Props/Water").GetComponent<Renderer>().sharedMaterial;
		// The mouse at x 1280, the right edge where 640 is the centre, tilts the opened menu by 4
		// to 5 degrees.
		Run("mouse 1280 360", "key Tab");
		float spin = mill.eulerAngles.y, turn = reloading.eulerAngles.z, flow = water.GetTextureOffset("_MainTex").x;
		Run("wait 0.5");
		// In half a second the windmill turns 27.5 degrees (55 a second), the reloading icon 30
		// (60 a second), and the water offset moves 0.5 (1 a second).
		Assert.Equal(27.5f, Mathf.DeltaAngle(spin, mill.eulerAngles.y), 0);
		Assert.Equal(30f, Mathf.DeltaAngle(turn, reloading.eulerAngles.z), 0);
		Assert.Equal(0.5f, water.GetTextureOffset("_MainTex").x - flow, 2);
		Assert.InRange(Hud.Menu.transform.localEulerAngles.y, 4, 5);
		// The bot's hit mark goes within 0.5 seconds, the hurt sound within 1.5, the ground impact
		// within 3.5, and both ragdolls within 5.5.
		Assert.False(bot.hitMark.activeSelf);
		Run("wait 1");
		Assert.Null(Audio.instance.transform.Find("SOUND_ZombieHurt"));
		Run("wait 2");
		Assert.Null(GameObject.Find("Ground(Clone)"));
		Run("wait 2");
		Assert.True(ragdoll == null && local == null);
	}
}
