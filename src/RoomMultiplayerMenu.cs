/*
 * Runs a match in a map scene. Once the map has loaded it turns the network message queue back on;
 * the master starts the round by setting the room's Team1Score and Team2Score to 0 and its StartTime.
 * It spawns the local player on a team (player properties TeamName, level, Kills, Deaths, Ping),
 * armed with the lobby's loadout, counts the teams, in YouVsBots keeps the creator's number of bots in
 * the map (the master spawns them as the wave manager does), and every frame counts the round down
 * from the room's RoundDuration (minutes), feeding IngameInterface's time and score texts. At the end it shows the win screen and counts the
 * account's games played, won or lost. With no room (a singleplayer map) it does nothing networked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomMultiplayerMenu : MonoBehaviour {
	public static RoomMultiplayerMenu instance;

	// Resources name of the player prefab, instantiated over the network.
	public string playerPrefab = "Player";
	// Path from the player's root to the object under its camera that holds the weapons (the vehicle
	// detector hides it while driving).
	public string weaponHolder = "Camera/Weapons";
	public Team team_1 = new Team();
	public Team team_2 = new Team();

	// The local player's object; null while dead (once the destroy takes effect at the end of the frame)
	// or not in a team.
	public GameObject Player;
	public bool isPaused;
	public int team1Score;
	public int team2Score;
	public string leadingPlayer = string.Empty;

	public GameObject rankUpText;
	public Text expText;
	// How long the rank-up and experience texts stay on screen.
	public float messageTime = 2f;

	private float rankUpShown;
	private float expShown;
	private bool roundOver;
	// Set once the player has spawned in this match: Kills and Deaths carry over respawns, not matches.
	private bool spawned;

	void Awake() {
		instance = this;
		if (PhotonNetwork.room == null) {
			return;
		}
		// ConnectMenu stops the queue while the map loads.
		PhotonNetwork.isMessageQueueRunning = true;
	}

	void Update() {
		HideAfter(rankUpText, ref rankUpShown);
		HideAfter(expText ? expText.gameObject : null, ref expShown);
		if (PhotonNetwork.room == null || roundOver || !IngameInterface.instance) {
			return;
		}
		// The master starts the round (also a master that took over a room whose round had not started).
		if (PhotonNetwork.isMasterClient && PhotonNetwork.room.customProperties["StartTime"] == null) {
			ExitGames.Client.Photon.Hashtable round = new ExitGames.Client.Photon.Hashtable();
			round["Team1Score"] = 0;
			round["Team2Score"] = 0;
			round["StartTime"] = PhotonNetwork.time;
			PhotonNetwork.room.SetCustomProperties(round);
		}
		if (PhotonNetwork.isMasterClient && (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots") {
			KeepBots(MultiplayerWaveManager.instance);
		}
		team1Score = ToInt(PhotonNetwork.room.customProperties["Team1Score"]);
		team2Score = ToInt(PhotonNetwork.room.customProperties["Team2Score"]);
		int bestKills = -1;
		foreach (PhotonPlayer p in PhotonNetwork.playerList) {
			int kills = ToInt(p.customProperties["Kills"]);
			if (kills > bestKills) {
				leadingPlayer = p.name;
				bestKills = kills;
			}
		}

		object start = PhotonNetwork.room.customProperties["StartTime"];
		object duration = PhotonNetwork.room.customProperties["RoundDuration"];
		if (start == null || duration == null) {
			return;
		}
		double left = ToInt(duration) * 60 - (PhotonNetwork.time - System.Convert.ToDouble(start));
		int seconds = Mathf.Max(0, Mathf.CeilToInt((float)left));
		string time = (seconds / 60) + ":" + (seconds % 60).ToString("00");
		SetText(IngameInterface.instance.Time, time);
		SetText(IngameInterface.instance.TimeDM, time);
		SetText(IngameInterface.instance.TeamAScore, team1Score.ToString());
		SetText(IngameInterface.instance.TeamBScore, team2Score.ToString());
		SetText(IngameInterface.instance.BestPlayerScore, leadingPlayer + ": " + bestKills);
		SetText(IngameInterface.instance.leadingPlayerScore, leadingPlayer + ": " + bestKills);
		if (left <= 0) {
			EndRound();
		}
	}

	void EndRound() {
		roundOver = true;
		IngameInterface.instance.SetScreen(4);
		isPaused = true;
		GameResources.instance.CursorLocked = false;
		bool won = Won();
		Authentication.instance.MyAccount.gamesPlayed++;
		if (won) {
			Authentication.instance.MyAccount.gamesWon++;
		} else {
			Authentication.instance.MyAccount.gamesLost++;
		}
		AudioClip clip = won ? IngameInterface.instance.WinSound : IngameInterface.instance.WinText.text == "Draw!" ? IngameInterface.instance.DrawSound : IngameInterface.instance.LoseSound;
		if (clip) {
			Audio.instance.PlaySound(clip, 1, transform.position);
		}
	}

	// The same outcome the win screen tells.
	bool Won() {
		string mode = (string)PhotonNetwork.room.customProperties["GameMode"];
		if (mode == "TDM") {
			if ((string)PhotonNetwork.player.customProperties["TeamName"] == team_1.teamName) {
				return team1Score > team2Score;
			}
			return team2Score > team1Score;
		}
		if (mode == "YouVsBots") {
			return team1Score > team2Score;
		}
		if (mode == "Survival") {
			return WaveHumanSpectatorManager.instance.players.Count > 0;
		}
		return PhotonNetwork.player.name == leadingPlayer;
	}

	public int Team1Count() {
		return TeamCount(team_1.teamName, null);
	}

	public int Team2Count() {
		return TeamCount(team_2.teamName, null);
	}

	int TeamCount(string teamName, PhotonPlayer except) {
		int count = 0;
		foreach (PhotonPlayer p in PhotonNetwork.playerList) {
			if (p != except && (string)p.customProperties["TeamName"] == teamName) {
				count++;
			}
		}
		return count;
	}

	// True when that team, without the local player, already has more players than the other one,
	// so joining it would leave it more than one player ahead.
	public bool IsDisbalanced(string teamName) {
		string other = teamName == team_1.teamName ? team_2.teamName : team_1.teamName;
		return TeamCount(teamName, PhotonNetwork.player) > TeamCount(other, PhotonNetwork.player);
	}

	public void SpawnPlayer(string teamName) {
		if (PhotonNetwork.room == null) {
			return;
		}
		RemovePlayer();

		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		properties["TeamName"] = teamName;
		properties["level"] = Authentication.instance.MyAccount.level;
		properties["Kills"] = spawned ? ToInt(PhotonNetwork.player.customProperties["Kills"]) : 0;
		properties["Deaths"] = spawned ? ToInt(PhotonNetwork.player.customProperties["Deaths"]) : 0;
		spawned = true;
		properties["Ping"] = PhotonNetwork.GetPing();
		PhotonNetwork.player.SetCustomProperties(properties);

		Team team = teamName == team_2.teamName ? team_2 : team_1;
		Transform point = team.spawnPoints.Count > 0 ? team.spawnPoints[Random.Range(0, team.spawnPoints.Count)] : transform;
		Player = PhotonNetwork.Instantiate(playerPrefab, point.position, point.rotation, 0);
		Player.GetComponent<PlayerNetworkController>().playerTeam = teamName;
		ArmPlayer();
		IngameInterface.instance.SetScreen(-1);
	}

	// Puts the loadout's weapons under the player's camera, each at its offset: the first in hand, the
	// others put away (WeaponScript switches them).
	public void ArmPlayer() {
		Transform holder = Player.transform.Find(weaponHolder);
		foreach (Weapon w in ConnectMenu.instance.Loadout) {
			GameObject weapon = (GameObject)Instantiate(w.Prefab, holder);
			weapon.transform.localPosition = w.OffsetFromCamera;
			weapon.SetActive(w == ConnectMenu.instance.Loadout[0]);
		}
	}

	// A bot that died has left the wave manager's list; a new one of the first wave's kinds takes its
	// place at one of the wave spawn points.
	void KeepBots(MultiplayerWaveManager waves) {
		if (waves.aiAlive.Count >= ConnectMenu.instance.maxAi) {
			return;
		}
		List<WaveAi> kinds = waves.zombieWaves[0].Ai;
		Transform point = waves.waveSpawnPoints[Random.Range(0, waves.waveSpawnPoints.Count)];
		waves.aiAlive.Add(PhotonNetwork.Instantiate(kinds[Random.Range(0, kinds.Count)].prefab.name, point.position, Quaternion.identity, 0));
	}

	// Removes the current player (if any) and spawns it again on the given team.
	public void SwapTeams(string teamName) {
		SpawnPlayer(teamName);
	}

	void RemovePlayer() {
		if (!Player) {
			return;
		}
		if (WaveHumanSpectatorManager.instance) {
			WaveHumanSpectatorManager.instance.PlayerDied(Player);
		}
		PhotonNetwork.Destroy(Player);
		Player = null;
	}

	void HideAfter(GameObject shown, ref float shownFor) {
		if (!shown || !shown.activeSelf) {
			shownFor = 0;
			return;
		}
		shownFor += Time.deltaTime;
		if (shownFor >= messageTime) {
			shown.SetActive(false);
		}
	}

	static void SetText(Text text, string value) {
		if (text) {
			text.text = value;
		}
	}

	static int ToInt(object value) {
		return value == null ? 0 : System.Convert.ToInt32(value);
	}
}
