using UnityEngine;

// The held weapon: aimed while the right mouse button is held (SniperScope reads it). It tells its
// animation scripts (WeaponAnimation, SniperAnimation) when it is taken in, fired with the left
// mouse button and reloaded with R.
public class WeaponScript : MonoBehaviour {
	public bool aimed;
	public float reloadTime = 1.5f;

	void OnEnable() {
		SendMessage("takeIn", SendMessageOptions.DontRequireReceiver);
	}

	void Update() {
		aimed = Input.GetMouseButton(1);
		if (Input.GetKeyDown(KeyCode.Mouse0)) {
			SendMessage("Fire", SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetKeyDown(KeyCode.R)) {
			SendMessage("Reloading", reloadTime, SendMessageOptions.DontRequireReceiver);
		}
	}
}
