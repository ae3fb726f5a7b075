// Stand-in only (no PUN counterpart): the in-process cloud's controls for the example host and the tests.
// Other clients are plain data: they open rooms, join the local client's room, set their properties,
// own networked objects and leave, and the local client hears of it as PUN would tell it.
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonCloud {
	// Every region emptied, the local client disconnected, messages dropped, view ids restarted.
	public static void Reset() { PhotonNetwork.Reset(); }

	// A room opened by other clients (the first named player is its master); it shows in the region's room list.
	public static Room OpenRoom(CloudRegionCode region, string name, Hashtable props, int maxPlayers, params string[] playerNames) {
		if (PhotonNetwork.RoomsOf(region).Exists(r => r.name == name)) throw new InvalidOperationException("A room named " + name + " exists already.");
		Room room = new Room(region, name, props, maxPlayers);
		foreach (string playerName in playerNames ?? new string[0]) room.AddPlayer(new PhotonPlayer(false, 0, playerName));
		PhotonNetwork.RoomsOf(region).Add(room);
		return room;
	}

	// Another client joins the local client's room: OnPhotonPlayerConnected.
	public static PhotonPlayer JoinLocalRoom(string playerName, Hashtable props) {
		Room room = PhotonNetwork.room;
		if (room == null) throw new InvalidOperationException("The local client is not in a room.");
		if (!room.open || room.IsFull) throw new InvalidOperationException("The room " + room.name + " is closed or full.");
		PhotonPlayer p = room.AddPlayer(new PhotonPlayer(false, 0, playerName));
		p.customProperties.Merge(props);
		PhotonNetwork.Send("OnPhotonPlayerConnected", p);
		return p;
	}

	public static void SetPlayerProperties(PhotonPlayer player, Hashtable props) {
		player.SetCustomProperties(props);
	}

	// A networked object owned by another player of the local room (its isMine is false here).
	public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation) {
		if (owner == null || owner.room == null || owner.room != PhotonNetwork.room) throw new InvalidOperationException("The owner is not in the local client's room.");
		return PhotonNetwork.Spawn(owner, prefabName, position, rotation, null);
	}

	// The player leaves its room: their objects go (at once, before the room drops the player), a leaving
	// master hands over (OnMasterClientSwitched), then OnPhotonPlayerDisconnected. The local player leaves as LeaveRoom does.
	public static void Leave(PhotonPlayer player) {
		Room room = player.room;
		if (room == null) return;
		if (player.isLocal) {
			PhotonNetwork.LeaveRoom();
			return;
		}
		if (room == PhotonNetwork.room)
			foreach (PhotonView v in new System.Collections.Generic.List<PhotonView>(PhotonNetwork.views.Values))
				if (v != null && v.instantiated && v.ownerId == player.ID) UnityEngine.Object.DestroyImmediate(v.gameObject);
		room.RemovePlayer(player);
		if (room.playerCount == 0) PhotonNetwork.RoomsOf(room.region).Remove(room);
		if (room != PhotonNetwork.room) {
			room.UpdateMaster();
			return;
		}
		if (room.UpdateMaster()) PhotonNetwork.Send("OnMasterClientSwitched", room.Master);
		PhotonNetwork.Send("OnPhotonPlayerDisconnected", player);
	}
}
