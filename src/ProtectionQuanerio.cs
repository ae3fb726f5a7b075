/*
 * Opens RedirectTo at start whenever Application.absoluteURL lacks OriginalWebsite; both fields
 * default to the same address.
 */
using UnityEngine;

public class ProtectionQuanerio : MonoBehaviour {
	public string OriginalWebsite = "http://www.portal-three.example";
	public string RedirectTo = "http://www.portal-three.example";
	// Use this for initialization
	void Start () {
		if(!Application.absoluteURL.Contains(OriginalWebsite)){
			Application.OpenURL(RedirectTo);
		}
	}
	
}
