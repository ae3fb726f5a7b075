using UnityEngine;

// One weapon of a vehicle: what it fires, from where, how often, and whether the shots are
// network objects or local copies on every client.
[System.Serializable]
public class VehicleWeaponSet {
	public float Cooldown = 0.2f;
	public bool InstantiateOverNetwork;
	public Transform[] ShootPos;
	public GameObject Projectile;
	public AudioClip clip;
}
