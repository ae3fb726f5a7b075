/*
 * On start, opens RedirectTo unless the page's absolute URL contains OriginalWebsite; both fields
 * default to one address.
 */
using UnityEngine;

public class ProtectionArmy : MonoBehaviour {
	public string OriginalWebsite = "https://www.portal-one.example";
	public string RedirectTo = "https://www.portal-one.example";
	// Use this for initialization
	void Start () {
		if(!Application.absoluteURL.Contains(OriginalWebsite)){
			Application.OpenURL(RedirectTo);
		}
	}
	
}
