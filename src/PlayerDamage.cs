/*
 * The player's health. Damage from hit boxes, kill zones and destroyed vehicles (TotalDamage) and
 * from bots (ICEDoDamage) reaches every copy of the player by RPC. A hit that kills is credited on
 * the client that dealt it, the way Bullet credits bot kills: Kills property, account kills,
 * experience and, in TDM, the killer's team score. Below zero health (as Bullet and the bots count
 * it) every copy leaves the survivors list; the owner counts a death, shows the team choice and
 * removes the player over the network. With no room (singleplayer) the damage is applied here and the player object destroyed below zero.
 */
using UnityEngine;

public class PlayerDamage : Photon.MonoBehaviour {
	public float currentHp = 100f;

	public void TotalDamage(float damage) {
		if (currentHp < 0) {
			return;
		}
		if (PhotonNetwork.room == null) {
			GetPlayerDamage(damage);
			return;
		}
		if (!photonView.isMine && currentHp - damage < 0) {
			CreditKill();
		}
		photonView.RPC("GetPlayerDamage", PhotonTargets.All, damage);
	}

	// Bots are run by the master client, so their hits count there only.
	public void ICEDoDamage(float damage) {
		if (currentHp < 0) {
			return;
		}
		if (PhotonNetwork.room == null) {
			GetPlayerDamage(damage);
		} else if (PhotonNetwork.isMasterClient) {
			photonView.RPC("GetPlayerDamage", PhotonTargets.All, damage);
		}
	}

	void CreditKill() {
		Authentication.instance.MyAccount.kills++;
		GameResources.instance.GetExp(GameResources.instance.ExpForKill);

		CountUp("Kills");

		string myTeam = (string)PhotonNetwork.player.customProperties["TeamName"];
		if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM" && GetComponent<PlayerNetworkController>().playerTeam != myTeam) {
			string key = myTeam == RoomMultiplayerMenu.instance.team_1.teamName ? "Team1Score" : "Team2Score";
			ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
			roomProperties[key] = (int)PhotonNetwork.room.customProperties[key] + 1;
			PhotonNetwork.room.SetCustomProperties(roomProperties);
		}
	}

	// Adds one to a whole-number property of the local player, the way Bullet counts kills.
	static void CountUp(string key) {
		object value = PhotonNetwork.player.customProperties[key];
		int valueIncrease = (value == null ? 0 : (int)value) + 1;
		PhotonNetwork.player.customProperties[key] = valueIncrease;
		ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
		playerProperties[key] = valueIncrease;
		PhotonNetwork.player.SetCustomProperties(playerProperties);
	}

	[PunRPC]
	void GetPlayerDamage(float damage) {
		if (currentHp < 0) {
			return;
		}
		currentHp -= damage;
		if (currentHp >= 0) {
			return;
		}
		if (WaveHumanSpectatorManager.instance) {
			WaveHumanSpectatorManager.instance.PlayerDied(gameObject);
		}
		if (PhotonNetwork.room == null) {
			Destroy(gameObject);
			return;
		}
		if (!photonView.isMine) {
			return;
		}

		CountUp("Deaths");
		Authentication.instance.MyAccount.deaths++;

		// A driver killed with the vehicle gets the mouse look back for the next life.
		if (AmmoDisplay.instance && AmmoDisplay.instance.mode == AmmoDisplayMode.Vehicle) {
			Settings.instance.Sensitivity = Settings.instance.OriginalSensitivity;
		}
		IngameInterface.instance.FeedScoreboard();
		IngameInterface.instance.SetScreen(1);
		PhotonNetwork.Destroy(gameObject);
	}
}
