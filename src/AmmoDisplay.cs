/*
 * Tells the rest of the game what the local player is controlling: itself (Player) or a vehicle
 * (Vehicle, with CurrentVehicle set). Vehicles set it when entered and left; bots read it to pick
 * their target. Only the local player's copy (or the singleplayer player) becomes the instance; that
 * is decided on Start, once the network has given the copy its owner.
 */
using UnityEngine;

public class AmmoDisplay : MonoBehaviour {
	public static AmmoDisplay instance;
	public AmmoDisplayMode mode = AmmoDisplayMode.Player;
	public GameObject CurrentVehicle;

	void Start() {
		PhotonView view = transform.root.gameObject.GetPhotonView();
		if (PhotonNetwork.room == null || view == null || view.isMine) {
			instance = this;
		}
	}
}
