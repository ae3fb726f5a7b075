// Stands in for PUN's PhotonNetwork: the one local client of the in-process cloud (regions of rooms, see PhotonCloud).
// Operations change the cloud at once; their callbacks arrive with the next frame's messages, which wait while
// isMessageQueueRunning is false. Connecting completes on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork {
	internal static readonly Dictionary<CloudRegionCode, List<Room>> regions = new Dictionary<CloudRegionCode, List<Room>>();
	internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	internal static List<Action> queue = new List<Action>();
	internal static int lastViewId = 1000, lastSceneViewId;
	internal static CloudRegionCode? region;
	static Room currentRoom;
	static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");

	static PhotonNetwork() {
		EngineHost.FrameStarted += Pump;
		EngineHost.Resetting += PhotonCloud.Reset;
	}

	public static bool connected { get; private set; }
	public static bool isMessageQueueRunning { get; set; } = true;
	public static Room room { get { return currentRoom; } }
	public static PhotonPlayer player { get { return localPlayer; } }
	public static bool isMasterClient { get { return localPlayer.isMasterClient; } }
	/// <summary>
	/// Here this is the local Time.time while connected, so each client counts from its own start;
	/// in PUN it is the server's clock, which every client in a room shares.
	/// </summary>
	public static double time { get { return connected ? Time.time : 0; } }

	// Round trip to the cloud in milliseconds: an answer arrives with the next frame.
	public static int GetPing() { return connected ? Mathf.RoundToInt(Time.unscaledDeltaTime * 1000) : 0; }

	public static PhotonPlayer[] playerList {
		get { return currentRoom != null ? currentRoom.players.ToArray() : new[] { localPlayer }; }
	}

	public static PhotonPlayer[] otherPlayers {
		get { return currentRoom != null ? currentRoom.players.FindAll(p => !p.isLocal).ToArray() : new PhotonPlayer[0]; }
	}

	public static int countOfRooms { get { return connected ? Rooms.Count : 0; } }

	public static int countOfPlayersInRooms {
		get { int n = 0; if (connected) foreach (Room r in Rooms) n += r.playerCount; return n; }
	}

	// Everyone connected to the region: the local client and the players of its rooms.
	public static int countOfPlayers {
		get {
			if (!connected) return 0;
			int n = 1;
			foreach (Room r in Rooms) n += r.players.FindAll(p => !p.isLocal).Count;
			return n;
		}
	}

	/// <summary>
	/// The gameVersion argument is ignored here and the lobby is always joined. In PUN, clients
	/// that pass another game version see none of these rooms, and OnJoinedLobby follows only while
	/// autoJoinLobby is set.
	/// </summary>
	public static bool ConnectToRegion(CloudRegionCode code, string gameVersion) {
		if (region != null) {
			Debug.LogWarning("ConnectToRegion: already connected or connecting.");
			return false;
		}
		region = code;
		Post(() => {
			connected = true;
			Call("OnConnectedToPhoton");
			Call("OnJoinedLobby");
		});
		return true;
	}

	public static void Disconnect() {
		if (region == null) return;
		queue.Clear();
		if (currentRoom != null) LeaveRoom();
		region = null;
		connected = false;
		Send("OnDisconnectedFromPhoton");
	}

	public static RoomInfo[] GetRoomList() {
		if (!connected) return new RoomInfo[0];
		return Rooms.FindAll(r => r.visible).ToArray();
	}

	/// <summary>
	/// The typedLobby argument is ignored here, so every room goes into one list per region; in PUN
	/// the room is listed in the given lobby.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		if (!connected || currentRoom != null) {
			Debug.LogError("CreateRoom: the client is not in the lobby.");
			return false;
		}
		if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
		if (FindRoom(roomName) != null) {
			Send("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the name " + roomName + " already exists." });
			return true;
		}
		RoomOptions o = roomOptions ?? new RoomOptions();
		Room r = new Room(region.Value, roomName, o.customRoomProperties, o.maxPlayers) { open = o.isOpen, visible = o.isVisible };
		Rooms.Add(r);
		currentRoom = r;
		r.AddPlayer(localPlayer);
		Send("OnCreatedRoom");
		Send("OnJoinedRoom");
		return true;
	}

	public static bool JoinRoom(string roomName) {
		if (!connected || currentRoom != null) {
			Debug.LogError("JoinRoom: the client is not in the lobby.");
			return false;
		}
		Room r = FindRoom(roomName);
		string error = r == null ? "Game does not exist." : !r.open ? "Game closed." : r.IsFull ? "Game full." : null;
		if (error != null) {
			short code = (short)(r == null ? 32758 : !r.open ? 32764 : 32765);
			Send("OnPhotonJoinRoomFailed", (object)new object[] { code, error });
			return true;
		}
		currentRoom = r;
		r.AddPlayer(localPlayer);
		Send("OnJoinedRoom");
		return true;
	}

	// Leaving removes every networked object here; the room goes away when nobody is left in it.
	public static bool LeaveRoom() {
		Room r = currentRoom;
		if (r == null) {
			Debug.LogWarning("LeaveRoom: not in a room.");
			return false;
		}
		foreach (PhotonView v in new List<PhotonView>(views.Values))
			if (v != null && v.instantiated) DestroyObject(v.gameObject);
		currentRoom = null;
		r.RemovePlayer(localPlayer);
		if (r.playerCount == 0) RoomsOf(r.region).Remove(r);
		else r.UpdateMaster();
		Send("OnLeftRoom");
		return true;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) {
		return Instantiate(prefabName, position, rotation, group, null);
	}

	/// <summary>
	/// The group argument is ignored here; in PUN it becomes the interest group of the new object's
	/// views.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) {
		if (currentRoom == null) {
			Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": the client is not in a room.");
			return null;
		}
		return Spawn(localPlayer, prefabName, position, rotation, data);
	}

	// The Resources prefab cloned, each PhotonView in it given a new view id and the owner (set on the
	// prefab's views while cloning, so that the clone's Awake sees them).
	internal static GameObject Spawn(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data) {
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) {
			Debug.LogError("PhotonNetwork.Instantiate: no prefab " + prefabName + " in Resources.");
			return null;
		}
		PhotonView[] pvs = prefab.GetComponentsInChildren<PhotonView>(true);
		GameObject go;
		try {
			foreach (PhotonView v in pvs) Mark(v, owner.ID, true, data, ++lastViewId);
			go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		} finally {
			foreach (PhotonView v in pvs) Mark(v, 0, false, null, 0);
		}
		foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) v.viewID = v.id;
		return go;
	}

	static void Mark(PhotonView v, int ownerId, bool instantiated, object[] data, int id) {
		v.ownerId = ownerId;
		v.instantiated = instantiated;
		v.instantiationData = data;
		v.id = id;
	}

	public static void Destroy(PhotonView targetView) {
		if (targetView != null) Destroy(targetView.gameObject);
	}

	// Only the owner or the master client may remove a networked object.
	public static void Destroy(GameObject targetGo) {
		if (targetGo == null) return;
		PhotonView v = targetGo.GetComponent<PhotonView>();
		if (v == null) {
			Debug.LogError("PhotonNetwork.Destroy: " + targetGo.name + " has no PhotonView.");
			return;
		}
		if (!v.isMine && !isMasterClient) {
			Debug.LogError("PhotonNetwork.Destroy: " + targetGo.name + " is neither owned by this client nor is it the master client.");
			return;
		}
		DestroyObject(targetGo);
	}

	internal static void DestroyObject(GameObject go) {
		foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true)) v.viewID = 0;
		UnityEngine.Object.Destroy(go);
	}

	internal static List<Room> Rooms { get { return RoomsOf(region.Value); } }

	internal static List<Room> RoomsOf(CloudRegionCode code) {
		List<Room> list;
		if (!regions.TryGetValue(code, out list)) regions[code] = list = new List<Room>();
		return list;
	}

	static Room FindRoom(string roomName) { return Rooms.Find(r => r.name == roomName); }

	internal static PhotonPlayer FindPlayer(int id) {
		return currentRoom != null && id != 0 ? currentRoom.players.Find(p => p.ID == id) : null;
	}

	internal static void Reset() {
		regions.Clear();
		views.Clear();
		queue.Clear();
		lastViewId = 1000;
		lastSceneViewId = 0;
		region = null;
		connected = false;
		currentRoom = null;
		localPlayer = new PhotonPlayer(true, -1, "");
		isMessageQueueRunning = true;
	}

	// ---- messages: queued, delivered when the next frame starts while the queue runs

	internal static void Post(Action message) { queue.Add(message); }

	internal static void Send(string callback, params object[] args) { Post(() => Call(callback, args)); }

	static void Pump() {
		if (!isMessageQueueRunning || queue.Count == 0) return;
		List<Action> batch = queue;
		queue = new List<Action>();
		for (int i = 0; i < batch.Count; i++) {
			if (!isMessageQueueRunning) {
				queue.InsertRange(0, batch.GetRange(i, batch.Count - i));
				return;
			}
			batch[i]();
		}
	}

	// Calls the callback on every MonoBehaviour of an active object, by name, with PUN's parameters or none.
	internal static void Call(string callback, params object[] args) {
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour))) {
			UnityEngine.MonoBehaviour mb = o as UnityEngine.MonoBehaviour;
			if (mb == null || !mb.gameObject.activeInHierarchy) continue;
			MethodInfo m = FindCallback(mb.GetType(), callback, args.Length);
			if (m == null) continue;
			try {
				IEnumerator routine = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args) as IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}
	}

	static MethodInfo FindCallback(Type type, string name, int argCount) {
		MethodInfo noArgs = null;
		for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType) {
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (m.Name != name) continue;
				int n = m.GetParameters().Length;
				if (n == argCount) return m;
				if (n == 0 && noArgs == null) noArgs = m;
			}
		}
		return noArgs;
	}
}
