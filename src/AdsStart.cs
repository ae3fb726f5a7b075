/*
 * Starts the Unity Ads service with the Android game ID at startup and logs whether it
 * initialized.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsStart : MonoBehaviour {
	public string androidGameID="YOUR_GAME_ID";
	
	void Start () {
		Advertisement.Initialize (androidGameID);
		print ("Initialized "+Advertisement.isInitialized);
	}
}
