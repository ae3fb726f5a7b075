// Stands in for PUN's RoomInfo (a room as the lobby lists it) and Room (the room the local client is in).
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo {
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal readonly CloudRegionCode region;
	internal int masterId, lastActorId;

	internal RoomInfo(CloudRegionCode region, string name, Hashtable properties, int maxPlayers) {
		this.region = region;
		this.name = name;
		this.maxPlayers = maxPlayers;
		customProperties.Merge(properties);
	}

	public string name { get; private set; }
	public int playerCount { get { return players.Count; } }
	public int maxPlayers { get; internal set; }
	public bool open { get; internal set; } = true;
	public bool visible { get; internal set; } = true;
	public Hashtable customProperties { get; } = new Hashtable();
	public Hashtable CustomProperties { get { return customProperties; } }
}

public class Room : RoomInfo {
	internal Room(CloudRegionCode region, string name, Hashtable properties, int maxPlayers)
		: base(region, name, properties, maxPlayers) { }

	public void SetCustomProperties(Hashtable propertiesToSet) {
		customProperties.Merge(propertiesToSet);
	}

	internal bool IsFull { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }
	internal PhotonPlayer Master { get { return players.Find(p => p.ID == masterId); } }

	internal PhotonPlayer AddPlayer(PhotonPlayer p) {
		p.ID = ++lastActorId;
		p.room = this;
		players.Add(p);
		UpdateMaster();
		return p;
	}

	internal void RemovePlayer(PhotonPlayer p) {
		players.Remove(p);
		p.room = null;
		if (p.isLocal) p.ID = -1;
	}

	// When the master is gone, the player with the lowest ID takes over; true if the master changed to a player.
	internal bool UpdateMaster() {
		if (Master != null) return false;
		masterId = 0;
		foreach (PhotonPlayer p in players) if (masterId == 0 || p.ID < masterId) masterId = p.ID;
		return masterId != 0;
	}
}
