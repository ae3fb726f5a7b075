using UnityEngine;

// Shows the region chooser again, so the player can connect to another region.
public class ServerChose : MonoBehaviour {
	public static void chooseserverondisconect() {
		ConnectMenu.chooseserve = true;
		ConnectMenu.instance.Serverchoose.SetActive(true);
	}
}
