/*
 * At start, a page address not containing OriginalWebsite causes RedirectTo to open; both fields
 * share one default.
 */
using UnityEngine;

public class ProtectionSydebex : MonoBehaviour {
	public string OriginalWebsite = "https://www.portal-two.example";
	public string RedirectTo = "https://www.portal-two.example";
	// Use this for initialization
	void Start () {
		if(!Application.absoluteURL.Contains(OriginalWebsite)){
			Application.OpenURL(RedirectTo);
		}
	}
	
}
