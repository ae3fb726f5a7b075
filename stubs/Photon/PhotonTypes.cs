// Stands in for PUN's small value types: PhotonTargets, CloudRegionCode, RoomOptions, TypedLobby, PunRPC,
// PhotonMessageInfo and PhotonStream.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum CloudRegionCode { eu, us, asia, jp, au, none }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class RoomOptions {
	public byte maxPlayers;
	public bool isOpen = true;
	public bool isVisible = true;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby = new string[0];
}

/// <summary>
/// Empty in this stub, unlike PUN's TypedLobby, which carries a lobby name and a lobby type.
/// </summary>
public class TypedLobby {
}

public struct PhotonMessageInfo {
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) {
		this.sender = sender;
		this.timestamp = timestamp;
		photonView = view;
	}
}

// The values an observed component writes (isWriting) or reads back, in order.
public class PhotonStream {
	readonly List<object> values;
	int next;

	public PhotonStream(bool write, object[] incoming) {
		isWriting = write;
		values = incoming == null ? new List<object>() : new List<object>(incoming);
	}

	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }
	public void SendNext(object value) { if (isWriting) values.Add(value); }
	public object ReceiveNext() { return isReading && next < values.Count ? values[next++] : null; }
}
