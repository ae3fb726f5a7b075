/*
 * Holds only a team number, TeamID.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamPicker : MonoBehaviour {
	public int TeamID;
}
