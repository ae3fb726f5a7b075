// The rules, branches and error paths the match features rest on (experience, bullets, explosions, teams, round end,
// waves, vehicles, player damage, remote copies, the player's motor, the bots), played in the example's map scenes.
using System.Linq;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Each test starts from the reset state GameTest gives and enters a match through MatchTest's
/// helpers, so nothing carries over from one test to the next.
/// </summary>
public class MatchRuleTests : MatchTest {
	// The local player joins a TDM room that others opened (they are on Red, its master the first), once spawned.
	static void Join(params string[] red) {
		Lobby();
		// The host command must answer with text beginning "room " for the remote room to exist
		// before the local join. The names after the mode and the size of 8 become its players.
		Assert.StartsWith("room ", Host.Execute("remote open eu Busy Desert TDM 8 " + string.Join(" ", red)));
		PhotonNetwork.JoinRoom("Busy");
		// Remote players get the same properties Other gives a spawned player, so team counts
		// include them though they have no player object, as Teams_CountsAndBalance shows.
		foreach (PhotonPlayer p in PhotonNetwork.otherPlayers)
			PhotonCloud.SetPlayerProperties(p, new Hashtable { { "TeamName", "Red" }, { "level", 1 }, { "Kills", 0 }, { "Deaths", 0 }, { "Ping", 40 } });
		// Menu is checked first because the menu instance can be missing until the map scene is
		// up. Until keeps stepping frames while the join and the spawn complete.
		Assert.True(Until(() => Menu && Menu.Player));
	}

	// An explosion as a projectile spawns it: the shooter's own copy (damage) or a remote copy (show only).
	static void Explode(Vector3 at, bool remote = false) {
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Explosion"), at, Quaternion.identity);
		// isRemote is set before any frame runs, so the explosion's first update already knows
		// whether this copy may deal damage.
		go.GetComponent<ExplosionDamage>().isRemote = remote;
		Frames(2);
	}

	static string Popup { get { return Text("Ingame/Popup"); } }

	/// <summary>
	/// Experience starts at 0 at level 1. A gain of 1.5 stays below the rank-up point, while 1.6 in
	/// all reaches it, and experience then starts again at 0 instead of keeping any remainder. Each
	/// gain's popup names the spree reached so far.
	/// </summary>
	[Fact]
	public void GetExp_RankUpThresholdCapAndSprees() {
		Match("DM");
		GameResources res = GameResources.instance;
		res.GetExp(1.5f);
		Assert.Equal(new object[] { 1, 1.5f, "First Blood!" }, new object[] { Me.level, Me.experience, Popup });
		res.GetExp(0.1f);
		Assert.Equal(new object[] { 2, 0f, "Double Kill!" }, new object[] { Me.level, Me.experience, Popup });
		res.GetExp(1);
		Assert.Equal("Killing Spree!", Popup);
		// After 21 seconds without a gain the spree is over, so the next gain is announced as
		// First Blood again.
		Run("wait 21");
		res.GetExp(1);
		Assert.Equal("First Blood!", Popup);
		// At level 50 a gain of 1000 leaves the level at 50. The room's level property keeps the 2
		// written at the earlier rank-up.
		Me.level = 50;
		res.GetExp(1000);
		Assert.Equal(50, Me.level);
		Assert.Equal(2, Mine["level"]);
	}

	// A kill that ranks up pushes the account's progress with that kill counted.
	[Fact]
	public void GetExp_RankUpOnAKillPushesTheKill() {
		string user = MenuTest.NewAccount();
		Match("DM");
		Me.IsGuest = false;
		Me.token = MenuTest.Post("login.php", "username", user, "password", Encryption.Encrypt("pw")).Split(';')[1];
		// One point of experience comes first, so that the experience of the kill made by the
		// three head shots completes the rank-up to level 2.
		GameResources.instance.GetExp(1);
		HeadShots(Other("Bob", "Blue", new Vector3(50, 0, 50)), 3);
		Assert.Equal(2, Me.level);
		// The progress goes out over HTTP and its answer comes back on another thread, so the test
		// steps frames until the stored record's second field reads "1".
		Assert.True(Until(() => MenuTest.Stored(user)[1] == "1"));
	}

	/// <summary>
	/// The bot has 100 health. A shot marked as dealing no damage only turns the bot on its
	/// shooter. Each damaging shot takes 34, so two shots leave 32 and the third kills.
	/// </summary>
	[Fact]
	public void Bullet_BotAggroAndKillingBlow() {
		Match("YouVsBots");
		GameObject bob = Other("Bob", "Red", new Vector3(30, 0, 10));
		MultiplayerAi bot = Bot("Zombie", new Vector3(80, 0, 80), true);
		Assert.Null(bot.objectToAttack);
		// Bob's harmless shot still makes Bob the target, and the health stays at 100.
		Shoot(Chest(bot) + Vector3.left * 5, Chest(bot), bob, false);
		Assert.Equal(100, bot.health);
		Assert.Same(bob, bot.objectToAttack);
		for (int i = 0; i < 2; i++) Shoot(Chest(bot) + Vector3.left * 5, Chest(bot), Menu.Player);
		Assert.Equal(new object[] { 32, 0, 0 }, new object[] { bot.health, Mine["Kills"], RoomProps["Team1Score"] });
		Assert.True(bot.hitMark.activeSelf);
		// The player's hits do not take the target away from Bob, who drew the bot first.
		Assert.Same(bob, bot.objectToAttack);
		Shoot(Chest(bot) + Vector3.left * 5, Chest(bot), Menu.Player);
		// bot == null goes through the engine Object's equality, which treats a destroyed object
		// as null. The kill counts for the player and adds to Team1Score.
		Assert.True(bot == null);
		Assert.Equal(new object[] { 1, 1 }, new object[] { Mine["Kills"], RoomProps["Team1Score"] });
	}

	/// <summary>
	/// The player stands at the Red spawn point (10,0,10) with 100 hp. Bob's shot from 4 ahead is
	/// stopped and lights the spawn shield. His shot from 1.5 ahead reaches the head for 50. The
	/// player's own shot from the same spot spares him.
	/// </summary>
	[Fact]
	public void Bullet_PlayersShieldsAndObjects() {
		Match("YouVsBots");
		GameObject bob = Other("Bob", "Red", new Vector3(30, 0, 30));
		PlayerDamage me = Menu.Player.GetComponent<PlayerDamage>();
		Vector3 head = new Vector3(10, 2.05f, 10), chest = new Vector3(10, 1.2f, 10);
		Shoot(head + Vector3.forward * 4, head, bob);
		Assert.Equal(100f, me.currentHp);
		Assert.InRange(GameObject.Find("Room/RedSpawn/Shield").GetComponent<Renderer>().material.color.a, 0.5f, 1);
		Shoot(head + Vector3.forward * 1.5f, head, Menu.Player);
		Assert.Equal(100f, me.currentHp);
		Shoot(head + Vector3.forward * 1.5f, head, bob);
		Assert.Equal(50f, me.currentHp);
		Rigidbody tank = Object.FindObjectOfType<VehicleBehaviour>().GetComponent<Rigidbody>();
		Vector3 front = tank.position + Vector3.up * 1.2f;
		// A hit on the front of the tank leaves a metal impact and pushes the tank back along z.
		Shoot(front + Vector3.forward * 5, front, bob);
		Assert.NotNull(GameObject.Find("Metal(Clone)"));
		Assert.True(tank.velocity.z < -1);

		// Bot shots (no shooter, byAi) take 10 each, so 50 becomes 40. The loop stops once the
		// player is gone, after four more shots, and a kill by a bot adds to Team2Score.
		Shoot(chest + Vector3.forward * 1.5f, chest, null, false, true);
		Assert.Equal(40f, me.currentHp);
		for (int i = 0; i < 5 && Menu.Player; i++) Shoot(chest + Vector3.forward * 1.5f, chest, null, false, true);
		Assert.True(Menu.Player == null);
		Assert.Equal(1, RoomProps["Team2Score"]);
	}

	/// <summary>
	/// The player is on Red with Ann, and Bob is on Blue. The remote copy leaves Bob at 100. The
	/// shooter's copy hurts Bob by falloff. Ann, 3 from the blast, takes nothing as a teammate.
	/// </summary>
	[Fact]
	public void Explosion_FalloffTeamRuleAndRemoteCopies() {
		Match("TDM");
		PlayerDamage bob = Other("Bob", "Blue", new Vector3(48, 0, 50)).GetComponent<PlayerDamage>();
		PlayerDamage ann = Other("Ann", "Red", new Vector3(56, 0, 50)).GetComponent<PlayerDamage>();
		Explode(new Vector3(53, 2.05f, 50), true);
		Assert.Equal(100f, bob.currentHp);
		Explode(new Vector3(53, 2.05f, 50));
		// Each hit box in reach takes the blast at its own distance: the head and the body.
		Assert.Equal(100 - (1 - 4.75f / 6) * 100 - (1 - System.MathF.Sqrt(4.5f * 4.5f + 0.25f * 0.25f) / 6) * 100, bob.currentHp, 3);
		Assert.Equal(100f, ann.currentHp);
	}

	/// <summary>
	/// Host and Ann hold Red, so the player is put on Blue at (30,0,10). A move that would leave
	/// Red 3 against Blue 0 is refused, and the same object stays. Once Bob and Carl make Blue 3
	/// against Red 2, the move goes through and respawns him at (10,0,10).
	/// </summary>
	[Fact]
	public void Teams_CountsAndBalance() {
		Join("Host", "Ann");
		Assert.Equal("Blue", Mine["TeamName"]);
		Assert.Equal(new Vector3(30, 0, 10), Menu.Player.transform.position);
		GameObject me = Menu.Player;
		Run("key Tab");
		Frames(1);
		Assert.Equal(new[] { "Red: 2", "Blue: 1" }, new[] { Text("Ingame/Scores/RedName"), Text("Ingame/Scores/BlueName") });
		Run("click Ingame/Menu/JoinRed");
		Frames(1);
		Assert.Equal("Blue", Mine["TeamName"]);
		Assert.Same(me, Menu.Player);
		// Players who joined without an object still count in the team totals.
		foreach (string name in new[] { "Bob", "Carl" }) PhotonCloud.JoinLocalRoom(name, new Hashtable { { "TeamName", "Blue" } });
		Run("click Ingame/Menu/JoinRed");
		Frames(2);
		Assert.Equal("Red", Mine["TeamName"]);
		Assert.Equal(new Vector3(10, 0, 10), Menu.Player.transform.position);
		Run("key Tab");
		Frames(1);
		Assert.Equal(new[] { "Red: 3", "Blue: 2" }, new[] { Text("Ingame/Scores/RedName"), Text("Ingame/Scores/BlueName") });
	}

	/// <summary>
	/// A StartTime an hour back ends the round within two frames. Team rows decide by Team1Score
	/// against Team2Score. In DM, Bob's 3 kills beat the player's 0. In Survival, 0 to 0 is still
	/// expected as a win. gamesPlayed counts every row, and gamesWon only the won ones.
	/// </summary>
	[Theory]
	[InlineData("TDM", 2, 1, "Your Team Won!", 1)]
	[InlineData("TDM", 1, 2, "Your Team Lost", 0)]
	[InlineData("TDM", 1, 1, "Draw!", 0)]
	[InlineData("YouVsBots", 3, 1, "Your Team Won!", 1)]
	[InlineData("DM", 0, 0, "Bob won!", 0)]
	[InlineData("Survival", 0, 0, "Your Team Won!", 1)]
	public void RoundEnd_WinTextPerMode(string mode, int red, int blue, string text, int won) {
		Match(mode);
		Other("Bob", "Blue", new Vector3(30, 0, 40));
		PhotonCloud.SetPlayerProperties(PhotonNetwork.otherPlayers[0], new Hashtable { { "Kills", 3 } });
		// The master's scores, and a round that started an hour ago.
		PhotonNetwork.room.SetCustomProperties(new Hashtable { { "Team1Score", red }, { "Team2Score", blue }, { "StartTime", PhotonNetwork.time - 3600 } });
		Frames(2);
		Assert.True(Hud.WinScreen.activeSelf);
		Assert.Equal(new[] { 1, won }, new[] { Me.gamesPlayed, Me.gamesWon });
		Assert.Equal(text, Hud.WinText.text);
		// The draw sound is present only when the result is a draw.
		Assert.Equal(text == "Draw!", Audio.instance.transform.Find("SOUND_Draw") != null);
	}

	/// <summary>
	/// The player dies during wave 1, and killing its two bots brings him back. Wave 2 then sends
	/// three bots, one at a time under a limit of 1, so botkills ends at 5: two plus three.
	/// </summary>
	[Fact]
	public void Survival_WavesProgressToAWin() {
		Match("Survival");
		MultiplayerWaveManager waves = MultiplayerWaveManager.instance;
		// Holding S from 10.5 seconds, once the first wave has begun, until the player object is
		// gone leaves no survivor.
		Run("wait 10.5", "hold S");
		Assert.True(Until(() => !Menu.Player));
		Run("release S");
		Frames(1);
		Assert.Equal("Survivors alive: 0", Text("Ingame/WaveHud/Survivors"));
		KillAll(waves, 2);
		// With wave 1 cleared, the dead player is back and the ten-second countdown to wave 2
		// shows.
		Assert.True(Menu.Player != null);
		Assert.Equal("The next wave begins in 10 seconds.", Text("Ingame/WaveHud/Countdown"));
		// Wave 2 of 2 keeps to the manager's AI limit, and once won the manager stops without an error.
		waves.maxAILimit = 1;
		Run("wait 10.5");
		Assert.Equal("Wave 2: they brought guns", Text("Ingame/WaveHud/Message"));
		Assert.Equal("Wave#: 2/2", Text("Ingame/WaveHud/Wave"));
		KillAll(waves, 1);
		KillAll(waves, 1);
		Assert.False(Hud.WinScreen.activeSelf);
		// The last kill ends the final wave. Log catches what is printed then, and no exception
		// text may appear in it.
		Assert.DoesNotContain("Exception", Log(() => KillAll(waves, 1)));
		Assert.True(Hud.WinScreen.activeSelf);
		Assert.Equal("Your Team Won!", Hud.WinText.text);
		Assert.Equal(new[] { 1, 5 }, new[] { Me.gamesWon, Me.botkills });
	}

	// Kills the bots alive (as many as the wave lets live at once) with killing shots.
	static void KillAll(MultiplayerWaveManager waves, int alive) {
		// This fails unless exactly `alive` bots are up, which checks the limit the wave keeps.
		Assert.Equal(alive, waves.aiAlive.Count);
		// The loop walks a copy of aiAlive, so changes the kills make to the list cannot disturb
		// it. 100 damage through the buffered RPC is the killing amount.
		foreach (GameObject ai in waves.aiAlive.ToArray()) ai.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, 100);
		// Three frames let the deaths and the manager's bookkeeping run.
		Frames(3);
	}

	/// <summary>
	/// A level-1 player pressing E at a tank that needs rank 10 gets the rank message and stays
	/// out, with the ammo display left in player mode. An added demo requirement shows its own text
	/// instead.
	/// </summary>
	[Fact]
	public void Vehicles_RankAndDemoLocksHold() {
		Match("TDM");
		VehicleBehaviour tank = Object.FindObjectOfType<VehicleBehaviour>();
		tank.gameObject.AddComponent<LevelRequirement>().Level = 10;
		Run("key E");
		Frames(2);
		Assert.Equal("Cannot use until Rank 10", Text("Ingame/Feedback/Text"));
		Assert.Equal(AmmoDisplayMode.Player, AmmoDisplay.instance.mode);
		tank.gameObject.AddComponent<DemoRequirement>().Requirement = "Full version only";
		Run("key E");
		Frames(2);
		Assert.Equal("Full version only", Text("Ingame/Feedback/Text"));
		Assert.Null(tank.PlayerInside);
		Assert.Equal(AmmoDisplayMode.Player, AmmoDisplay.instance.mode);
	}

	/// <summary>
	/// The blast destroys the tank with the driver inside and counts his death. It also restores
	/// the 1.5 sensitivity that driving sets to 0. The tank returns at its origin x of 10 between 9
	/// and 10.5 seconds later, after the blast has gone.
	/// </summary>
	[Fact]
	public void Vehicles_DestroyedWithTheDriverThenRespawned() {
		Match("TDM");
		Frames(2);
		VehicleBehaviour tank = Object.FindObjectOfType<VehicleBehaviour>();
		Run("key E");
		Frames(2);
		Assert.Same(Menu.Player, tank.PlayerInside);
		Explode(tank.transform.position + Vector3.up);
		Assert.True(tank == null);
		Assert.True(Menu.Player == null);
		Assert.Equal(1, Mine["Deaths"]);
		Assert.Equal(1.5f, Settings.instance.Sensitivity);
		Run("wait 9");
		Assert.Null(Object.FindObjectOfType<ExplosionDamage>());
		Assert.Null(Object.FindObjectOfType<VehicleBehaviour>());
		Run("wait 1.5");
		Assert.Equal(10f, Object.FindObjectOfType<VehicleBehaviour>().transform.position.x);
	}

	/// <summary>
	/// Head shots take 50 each. One leaves Bob at 50, and the second kills him for a kill and
	/// Team1Score. Ann is on the player's side: her death adds to his kills but leaves Team1Score
	/// at 1.
	/// </summary>
	[Fact]
	public void PlayerDamage_KillsCreditTheShootersSide() {
		Match("TDM");
		GameObject bob = Other("Bob", "Blue", new Vector3(50, 0, 50)), ann = Other("Ann", "Red", new Vector3(60, 0, 50));
		HeadShots(bob, 1);
		Assert.Equal(50f, bob.GetComponent<PlayerDamage>().currentHp);
		Assert.Equal(0, Mine["Kills"]);
		HeadShots(bob, 2);
		Assert.Equal(new object[] { 1, 1, 1 }, new object[] { Mine["Kills"], Me.kills, RoomProps["Team1Score"] });
		// The dead Bob leaves the spectator list, which keeps the player and Ann in that order.
		Assert.Equal(new[] { Menu.Player, ann }, WaveHumanSpectatorManager.instance.players);
		Assert.NotNull(bob);
		HeadShots(ann, 3);
		Assert.Equal(new object[] { 2, 2, 1 }, new object[] { Mine["Kills"], Me.kills, RoomProps["Team1Score"] });
	}

	/// <summary>
	/// Bot hits through ICEDoDamage are ignored while Host is master. Once Host leaves and the
	/// player becomes master, the same 10 counts.
	/// </summary>
	[Fact]
	public void PlayerDamage_BotHitsCountOnTheMasterOnly() {
		Join("Host");
		PlayerDamage me = Menu.Player.GetComponent<PlayerDamage>();
		me.ICEDoDamage(10);
		Assert.Equal(100f, me.currentHp);
		PhotonCloud.Leave(PhotonNetwork.otherPlayers[0]);
		Frames(1);
		Assert.True(PhotonNetwork.isMasterClient);
		me.ICEDoDamage(10);
		Assert.Equal(90f, me.currentHp);
	}

	/// <summary>
	/// 2.05 above the feet is the head height these tests use, and each shot starts 3 to the left
	/// of it.
	/// </summary>
	static void HeadShots(GameObject player, int count) {
		Vector3 head = player.transform.position + Vector3.up * 2.05f;
		for (int i = 0; i < count; i++) Shoot(head + Vector3.left * 3, head, Menu.Player);
	}

	/// <summary>
	/// Bob's object is a remote copy, so his movement scripts and camera are off, while the vehicle
	/// detector and ammo display stay on the local player.
	/// </summary>
	[Fact]
	public void PlayerNetworkController_RemoteCopies() {
		Match("TDM");
		GameObject bob = Other("Bob", "Blue", new Vector3(30, 0, 30));
		Assert.Equal("Blue", bob.GetComponent<PlayerNetworkController>().playerTeam);
		Assert.False(bob.GetComponent<FPScontroller>().enabled || bob.GetComponent<LadderPlayer>().enabled);
		Assert.False(bob.transform.Find("Camera").gameObject.activeSelf);
		Assert.Same(Menu.Player.transform, VehicleDetector.instance.transform.root);
		Assert.Same(Menu.Player, AmmoDisplay.instance.gameObject);
		Assert.Equal(new[] { Menu.Player, bob }, WaveHumanSpectatorManager.instance.players);
		// What Bob's client tells the others when it gets into a vehicle, then out of it.
		bob.GetPhotonView().RPC("SetOnVehicle", PhotonTargets.All);
		// Getting in hides the body renderer and turns off the collider. The teleport out brings
		// both back.
		Assert.False(bob.transform.Find("Body").GetComponent<Renderer>().enabled || bob.GetComponent<Collider>().enabled);
		bob.GetPhotonView().RPC("TeleportPosition", PhotonTargets.All, new Vector3(40, 0, 30));
		Assert.Equal(new Vector3(40, 0, 30), bob.transform.position);
		Assert.True(bob.transform.Find("Body").GetComponent<Renderer>().enabled && bob.GetComponent<Collider>().enabled);
	}

	/// <summary>
	/// While the in-game menu is open, movement keys do nothing. After the ZQSD layout is picked, W
	/// and A do nothing, and Q and Z move at 6 units a second: 0.5 s takes x from 10 to 7, and 0.25
	/// s takes z from 10 to 11.5.
	/// </summary>
	[Fact]
	public void FPScontroller_KeyboardStyleAndPause() {
		Match("TDM");
		Transform me = Menu.Player.transform;
		Run("key Tab");
		Frames(1);
		Run("hold D", "wait 0.3", "release D");
		Assert.Equal(new Vector3(10, 0, 10), me.position);
		Run("click Ingame/Menu/Settings", "click Ingame/Settings/ZQSD", "click Ingame/Settings/Back", "click Ingame/Menu/Resume");
		Run("hold W", "hold A", "wait 0.3", "release W", "release A");
		Assert.Equal(new Vector3(10, 0, 10), me.position);
		Run("hold Q", "wait 0.5", "release Q", "hold Z", "wait 0.25", "release Z");
		Assert.Equal(7f, me.position.x, 1);
		Assert.Equal(11.5f, me.position.z, 1);
	}

	/// <summary>
	/// The singleplayer bot has 40 health. 10 damage leaves 30 and turns it on the player, and 30
	/// more kills it. Its ragdoll keeps the same skin.
	/// </summary>
	[Fact]
	public void AI_TargetsDamageAndRooms() {
		Singleplayer();
		AI ai = Object.FindObjectOfType<AI>();
		// With the ammo display in vehicle mode and the player walked away, the bot stays Idle.
		AmmoDisplay.instance.mode = AmmoDisplayMode.Vehicle;
		Run("hold D", "wait 1", "release D", "wait 1");
		Assert.Equal(AI.States.Idle, ai.state);
		ai.ApplyDamage(10);
		Assert.Equal(30, ai.health);
		Assert.Same(Menu.Player, ai.objectToAttack);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_AIHurt"));
		int skin = ai.GetComponent<randomTexture>().activeTexture;
		ai.ApplyDamage(30);
		Frames(2);
		Assert.True(ai == null);
		Assert.Equal(skin, GameObject.Find("AIRagdoll(Clone)").GetComponent<randomTexture>().activeTexture);

		// In a room, an AI prefab instantiated outside the network has no AI component left after
		// one frame.
		PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, "1");
		Frames(1);
		PhotonNetwork.CreateRoom("Bots", new RoomOptions(), null);
		GameObject bot = (GameObject)Object.Instantiate(Resources.Load("AI"));
		Frames(1);
		Assert.Null(bot.GetComponent<AI>());
	}

	[Fact]
	public void MultiplayerAi_GunBotShootsThroughWeaponSync() {
		Match("DM");
		Run("hold D", "wait 0.5", "release D");
		MultiplayerAi bot = Bot("GunBot", new Vector3(30, 0, 10));
		PlayerDamage me = Menu.Player.GetComponent<PlayerDamage>();
		Assert.True(Until(() => me.currentHp < 100));
		// Each gun-bot hit takes 10, so the health stays a multiple of 10.
		Assert.Equal(0f, me.currentHp % 10);
		Assert.NotNull(Audio.instance.transform.Find("SOUND_BotGun"));
	}
}
