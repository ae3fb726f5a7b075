/*
 * Opens a URL with the system handler, then asks the application to quit.
 */
using UnityEngine;

public class OpenLinkAndQuit : MonoBehaviour {

	public void Open(string url)
    {
		Application.OpenURL(url);
        Application.Quit();
    }
}
