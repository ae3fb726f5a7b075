using UnityEngine;
using System.Collections.Generic;

// One side of a match: its name (the players' TeamName property) and where its players spawn.
[System.Serializable]
public class Team {
	public string teamName;
	public List<Transform> spawnPoints = new List<Transform>();
}
