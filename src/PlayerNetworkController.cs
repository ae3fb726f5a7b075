/*
 * Sits on the player prefab. On start it takes its team from its owner's TeamName and registers with
 * the survivors list, which it leaves when its object goes. A copy owned by another player gets no
 * input and no camera of ours: its motor and ladder script are turned off and its camera object
 * deactivated (this is done on Start, once the network has given the copy its owner). Other clients learn by RPC when the player gets into a
 * vehicle (its copy is hidden) and where it got out (shown again there).
 */
using UnityEngine;

public class PlayerNetworkController : Photon.MonoBehaviour {
	public string playerTeam;

	void Start() {
		if (photonView.owner != null && photonView.owner.customProperties["TeamName"] != null) {
			playerTeam = (string)photonView.owner.customProperties["TeamName"];
		}
		if (WaveHumanSpectatorManager.instance) {
			WaveHumanSpectatorManager.instance.PlayerSpawned(gameObject);
		}
		if (PhotonNetwork.room == null || photonView.isMine) {
			return;
		}
		FPScontroller motor = GetComponent<FPScontroller>();
		if (motor) {
			motor.enabled = false;
		}
		LadderPlayer ladder = GetComponent<LadderPlayer>();
		if (ladder) {
			ladder.enabled = false;
		}
		Camera cam = GetComponentInChildren<Camera>(true);
		if (cam) {
			cam.gameObject.SetActive(false);
		}
		// This copy's detector made itself the instance when it woke; the local player's one counts.
		if (VehicleDetector.instance && VehicleDetector.instance.transform.root == transform) {
			GameObject local = RoomMultiplayerMenu.instance ? RoomMultiplayerMenu.instance.Player : null;
			VehicleDetector.instance = local ? local.GetComponentInChildren<VehicleDetector>() : null;
		}
	}

	void OnDestroy() {
		if (WaveHumanSpectatorManager.instance) {
			WaveHumanSpectatorManager.instance.PlayerDied(gameObject);
		}
	}

	[PunRPC]
	public void SetOnVehicle() {
		ShowBody(false);
	}

	[PunRPC]
	public void TeleportPosition(Vector3 position) {
		transform.position = position;
		ShowBody(true);
	}

	void ShowBody(bool shown) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.enabled = shown;
		}
		foreach (Collider c in GetComponentsInChildren<Collider>()) {
			c.enabled = shown;
		}
	}
}
