/*
 * A gun: a bot's, or a weapon the player holds. Fire spawns the bullet prefab at the fire point facing
 * its forward, marks who shot it and whether a bot did (a player's own shot does damage, as vehicle
 * guns' shots do), and plays the shot sound there.
 */
using UnityEngine;

public class WeaponSync : MonoBehaviour {
	public Transform firePoint;
	public GameObject bullet;
	public AudioClip fireSound;
	public float fireVolume = 1f;

	public void Fire(bool firedByAi) {
		GameObject shot = Instantiate(bullet, firePoint.position, firePoint.rotation);
		Bullet b = shot.GetComponent<Bullet>();
		if (b) {
			b.firedByAi = firedByAi;
			b.doDamage = !firedByAi;
			b.shooter = transform.root.gameObject;
		}
		if (fireSound) {
			Audio.instance.PlaySound(fireSound, fireVolume, firePoint.position);
		}
	}
}
