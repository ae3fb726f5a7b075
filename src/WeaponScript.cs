using UnityEngine;

// The held weapon: aimed while the right mouse button is held (SniperScope reads it).
public class WeaponScript : MonoBehaviour {
	public bool aimed;

	void Update() {
		aimed = Input.GetMouseButton(1);
	}
}
