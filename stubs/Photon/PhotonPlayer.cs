// Stands in for PUN's PhotonPlayer: a player of the in-process cloud, the local one or another client's.
using ExitGames.Client.Photon;

public class PhotonPlayer {
	public string name;
	public readonly bool isLocal;
	internal Room room;

	internal PhotonPlayer(bool isLocal, int id, string name) {
		this.isLocal = isLocal;
		ID = id;
		this.name = name;
	}

	public int ID { get; internal set; }
	public Hashtable customProperties { get; } = new Hashtable();
	public bool isMasterClient { get { return room != null && room.masterId == ID; } }

	public void SetCustomProperties(Hashtable propertiesToSet) {
		customProperties.Merge(propertiesToSet);
	}

	public override string ToString() { return "#" + ID.ToString("00") + " '" + name + "'"; }
	public override bool Equals(object obj) { PhotonPlayer p = obj as PhotonPlayer; return p != null && p.ID == ID; }
	public override int GetHashCode() { return ID; }
}
