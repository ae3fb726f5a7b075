/*
 * Exposes references to the login and user-info panels through a static instance set in Awake.
 */
using UnityEngine;

public class UIHandler : MonoBehaviour {
	public static UIHandler instance;
	public GameObject LoginInterface;
	public GameObject UserInfoAndRegionSelect;

	// Use this for initialization
	void Awake () {
		instance = this;
	}
}
