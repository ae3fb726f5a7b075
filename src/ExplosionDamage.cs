/*
 * Runs once when an explosion spawns. It damages everything within explosionRadius with linear
 * falloff, then pushes rigidbodies in the same sphere, plays any particle system for half a second
 * and destroys itself. Damage is dealt only where isRemote is false, so a copy marked remote shows
 * the blast and physics without hurting anyone again. Bot kills credit XP, the player's "Kills"
 * property and the account kill count.
 */
using System.Collections;

using UnityEngine;

public class ExplosionDamage : MonoBehaviour
{
	public float explosionRadius = 5.0f;
	public float explosionPower = 10.0f;
	public float explosionDamage = 100.0f;
	public float explosionTimeout = 2.0f;

    GameObject player1;

	public bool isRemote;

	IEnumerator Start()
	{
		Vector3 explosionPosition = transform.position;

		{
			// Distance is measured to each collider's closest bounds point, so a large object
			// whose bounds cover the centre takes full damage. Each collider is handled on its
			// own, so a target with several colliders in range is hit once per collider.
			Collider[] colliders = Physics.OverlapSphere (explosionPosition, explosionRadius);
			
			foreach (Collider hit in colliders) 
			{
				var closestPoint = hit.ClosestPointOnBounds (explosionPosition);
				var distance = Vector3.Distance (closestPoint, explosionPosition);
				
				// Falloff example: radius 5, damage 100 and distance 2 give 1 - 0.4 = 0.6, so 60
				// points; at or beyond the radius the damage is 0.
				var hitPoints = 1.0f - Mathf.Clamp01 (distance / explosionRadius);
				hitPoints *= explosionDamage;

                if (!isRemote)
                {

                    var hittedAi = hit.transform.root.GetComponent<MultiplayerAi>();
                    //Destroy ai logic
                    if (hittedAi != null)
                    {
                        if (hittedAi.health > 0)
                        {
                            // Damage is truncated to int here, so 59.9 counts as 59 for both the
                            // kill check and the RPC.
                            if (hittedAi.health - (int)hitPoints <= 0)
                            {
                                hit.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, (int)hitPoints);
                                GameResources.instance.GetExp(hittedAi.killXpReward);
                                int valueIncrease = (int)PhotonNetwork.player.customProperties["Kills"];
                                valueIncrease++;
                                Authentication.instance.MyAccount.kills++;
                                PhotonNetwork.player.customProperties["Kills"] = valueIncrease;
                                var playerProperties = new ExitGames.Client.Photon.Hashtable()
							{
								{ "Kills", valueIncrease }
							};

                                PhotonNetwork.player.SetCustomProperties(playerProperties);
                            }
                            else
                                hit.transform.gameObject.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, (int)hitPoints);
                        }
                    }
                    //Destroy bots logic
                    else if (hit.transform.root.GetComponent<AI>())
                    {
                        // Bots with the AI component take the truncated damage directly; a kill
                        // credits XP and the account kill count.
                        AI ai = hit.transform.root.GetComponent<AI>();
                        if (ai.health > 0 && ai.health - (int)hitPoints <= 0)
                        {
                            ai.ApplyDamage((int)hitPoints);
                            GameResources.instance.GetExp(ai.KillReward);
                            Authentication.instance.MyAccount.kills++;
                        }
                        else
                        {
                            ai.ApplyDamage((int)hitPoints);
                        }
                    }
                    //Pvp no player logic and diferent teams logic
                    else if (hit.transform.root.gameObject != RoomMultiplayerMenu.instance.Player)
                    {
                        if (hit.transform.root.GetComponent<PlayerNetworkController>())
                        {
                            // Other players are damaged in DM mode or when their team differs from
                            // the local player's; in other modes teammates are spared.
                            if ((string)PhotonNetwork.room.customProperties["GameMode"] == "DM" || hit.transform.root.GetComponent<PlayerNetworkController>().playerTeam != RoomMultiplayerMenu.instance.Player.GetComponent<PlayerNetworkController>().playerTeam)
                            {
                                hit.SendMessageUpwards("ApplyDamage", hitPoints, SendMessageOptions.DontRequireReceiver);
                            }
                        }
                        else
                        {
                            // Objects without PlayerNetworkController get the untruncated float
                            // damage.
                            hit.SendMessageUpwards("ApplyDamage", hitPoints, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }   
			}
		}
		
		//physical force
		{
			Collider[] colliders = Physics.OverlapSphere (explosionPosition, explosionRadius);
			
			foreach (Collider hit in colliders) 
			{
				if (hit.GetComponent<Rigidbody> ()) 
				{
					// An upwards modifier of 3 lifts bodies as if the blast came from below them.
					hit.GetComponent<Rigidbody> ().AddExplosionForce (explosionPower, explosionPosition, explosionRadius, 3.0f);
				}
			}
		}
		
		//Particles
		if (GetComponent<ParticleSystem> ()) 
		{
			GetComponent<ParticleSystem>().Play ();

			// Destroy is scheduled only after this wait, so with particles the object lives about
			// 0.5 s plus explosionTimeout.
			yield return new WaitForSeconds(0.5f);

			GetComponent<ParticleSystem>().Stop ();
		}

		Destroy (gameObject, explosionTimeout);
	}
}
