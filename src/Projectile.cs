/*
 * Rigidbody projectile that either faces along its velocity or keeps pushing forward. On collision
 * or timeout it spawns the explosion prefab and passes it isRemote. It then detaches its children
 * so attached effects outlive it, and destroys itself along with the listed extra objects.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public class Projectile : MonoBehaviour
{
	public GameObject explosion;
	public bool ApplyProjectileForceOnStart;
	public float destroyDelay;
	public float timeOut = 3.0f;
	public GameObject[] objectsToDestroy;
	
	ContactPoint contact;
	Quaternion rotation;
	bool killed;

	[HideInInspector]
	public bool isRemote;

	void Start()
	{
		// A positive destroyDelay acts as a fuse: collisions only record the contact and Kill runs
		// after the delay. Otherwise timeOut only ends a projectile that never hits.
		if(destroyDelay > 0.0f)
		{
			Invoke("Kill", destroyDelay);
		}
		else
		{
			Invoke("Kill", timeOut);
		}
	}
	
	void FixedUpdate()
	{
		if (!ApplyProjectileForceOnStart)
		{
			transform.rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity);
		} 
		else 
		{
			// Adds an impulse of 5 on every physics step, so the projectile keeps accelerating.
			GetComponent<Rigidbody>().AddForce(transform.forward * 5, ForceMode.Impulse);
		}
	}
	
	void OnCollisionEnter (Collision collision)
	{
		contact = collision.contacts[0];
		rotation = Quaternion.FromToRotation (Vector3.up, contact.normal);

		if (destroyDelay > 0)
			return;

		Kill();
	}

	void Kill()
	{
		if (killed)
			return;
		killed = true;
		// The explosion's up axis follows the surface normal from the last collision.
		GameObject explosionGameobject = Instantiate (explosion, transform.position, rotation);
		explosionGameobject.GetComponent<ExplosionDamage>().isRemote = isRemote;

		ParticleEmitter emitter = GetComponentInChildren<ParticleEmitter>();
		
		if (emitter) 
		{
			emitter.emit = false;
		}
		
		transform.DetachChildren();
		
		Destroy (gameObject);
			
		if (objectsToDestroy.Length > 0) 
		{
			for (int i = 0; i < objectsToDestroy.Length; i++)
			{
				Destroy (objectsToDestroy [i]);
			}
		}
	}
}
