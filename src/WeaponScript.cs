using UnityEngine;

// The held weapon: aimed while the right mouse button is held (SniperScope reads it). The left mouse
// button fires it: one Fire message reaches its WeaponSync (not fired by a bot) and its animation
// scripts (WeaponAnimation, SniperAnimation), which also hear when it is reloaded with R and taken in
// or out. Number keys 1..n take the loadout's other weapons (its siblings) in hand, as vehicles switch
// theirs.
public class WeaponScript : MonoBehaviour {
	public bool aimed;
	public float reloadTime = 1.5f;

	// The loadout's weapons in their order, this one among them.
	WeaponScript[] weapons;

	void OnEnable() {
		SendMessage("takeIn", SendMessageOptions.DontRequireReceiver);
	}

	void Start() {
		weapons = transform.parent.GetComponentsInChildren<WeaponScript>(true);
	}

	void Update() {
		aimed = Input.GetMouseButton(1);
		if (Input.GetKeyDown(KeyCode.Mouse0)) {
			SendMessage("Fire", false, SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetKeyDown(KeyCode.R)) {
			SendMessage("Reloading", reloadTime, SendMessageOptions.DontRequireReceiver);
		}
		for (int i = 0; i < weapons.Length; i++) {
			if (weapons[i] != this && Input.GetKeyDown((i + 1).ToString())) {
				SendMessage("takeOut", SendMessageOptions.DontRequireReceiver);
				gameObject.SetActive(false);
				weapons[i].gameObject.SetActive(true);
				return;
			}
		}
	}
}
