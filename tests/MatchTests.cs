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
}
