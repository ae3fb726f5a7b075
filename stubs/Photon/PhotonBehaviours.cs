// Stands in for PUN's Photon.MonoBehaviour (photonView) and Photon.PunBehaviour (the network callbacks as virtual methods).
namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	/// <summary>
	/// Declares fewer callbacks than PUN's PunBehaviour, which also has OnPhotonRandomJoinFailed
	/// and others.
	/// </summary>
	public class PunBehaviour : MonoBehaviour {
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
	}
}
