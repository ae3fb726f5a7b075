/*
 * Deals 10000 damage through PlayerDamage.TotalDamage to any colliding object that carries
 * PlayerNetworkController, or that has an ancestor carrying it.
 */
using UnityEngine;

public class KillPlayerIfTouch : MonoBehaviour
{
	public void OnCollisionEnter(Collision c)
	{
		Debug.Log("Collision began with " + c.gameObject.name);
		if (c.gameObject.GetComponent<PlayerNetworkController>() != null)
		{
			c.gameObject.GetComponent<PlayerDamage>().TotalDamage(10000);
            return;
		}
        if (c.gameObject.GetComponentInParent<PlayerNetworkController>() != null)
        {
            c.gameObject.GetComponentInParent<PlayerDamage> ().TotalDamage (10000);
        }
	}
}
