/*
 * Moves a bullet in a straight line each frame and raycasts the stretch it covered, so a fast shot
 * cannot skip through thin colliders. On the first hit it pushes rigidbodies and spawns impact
 * prefabs. It then branches by target: bot-fired hits on a player's "Capsule" deal damageIfFiredByAI,
 * MultiplayerAi bots take body or headshot damage by RPC with kill, XP and score credit, and
 * players with a HitBox get an ApplyDamage message. Kills and team scores go through the Photon
 * player and room custom properties "Kills", "Team1Score" and "Team2Score".
 */
using System.Collections.Generic;

using UnityEngine;

public class Bullet : MonoBehaviour
{
	public GameObject shooter;
	
	public bool firedByAi;
	
	public int damageIfFiredByAI = 10;
	public int speed = 500;
	public float life = 3.0f;
	public int damage = 20;
	public int impactForce = 10;
	public bool impactHoles = true;
	public List<GameObject> impactObjects = new List<GameObject>();
	
	public int aiHeadshotDamage;
	public int aiDamage;
	
	/// <summary>
	/// Hidden from the inspector; bot damage further down is applied only while this is true.
	/// </summary>
	[HideInInspector]
	public bool doDamage;
	
	Vector3 velocity;
	Vector3 newPos;
	Vector3 oldPos;
	bool hasHit;
	
	public AudioClip HitSound;

    void Start()
    {
		newPos = transform.position;
		oldPos = newPos;
       	// Velocity is fixed at spawn with no gravity, so at speed 500 and a 0.02 s frame the
       	// bullet advances 10 units per frame.
       	velocity = speed * transform.forward;
   		// Lifetime cap for a bullet that never hits anything.
   		Destroy(gameObject, life);

		if (firedByAi)
		{
			gameObject.layer = LayerMask.NameToLayer("AiBullet");
		}
    }
	
	void Update() 
	{
		if (hasHit)
			return;
		
		// The ray spans oldPos to newPos, the whole distance moved this frame; the length check
		// skips a zero-length cast.
		newPos += velocity * Time.deltaTime;

		var direction = newPos - oldPos;
		var length = direction.magnitude;

		RaycastHit hit;

		if (length > 0.0f && Physics.Raycast(oldPos, direction, out hit, length))
		{
			newPos = hit.point;
			hasHit = true;

			// Turns an impact prefab's up axis onto the surface normal.
			var rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			
			if (hit.rigidbody)
			{
				hit.rigidbody.AddForce(transform.forward * impactForce, ForceMode.Impulse);
			}
				
			//Impact hole
			if (impactHoles == true)
			{
				for (int i = 0; i < impactObjects.Count; i++)
				{
					// A prefab is picked when its name equals the tag of the object hit; every
					// matching entry spawns.
					if(hit.transform.tag == impactObjects[i].name)
					{
						Instantiate(impactObjects[i], hit.point, rotation);
					}
				}
			}
			
			// Destroy takes effect at the end of the frame, so the damage logic below still runs.
			Destroy(gameObject);

			if (hit.collider.GetComponentInParent<PlayerNetworkController>() != null)
			{
                if (hit.collider.CompareTag("Capsule") && firedByAi)
                {
                    // A bot bullet that would drop the player below zero HP counts as a bot kill
                    // in YouVsBots and raises Team2Score before the damage lands.
                    if (hit.transform.root.GetComponent<PlayerDamage>().currentHp - damageIfFiredByAI < 0f && (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                    {
                        int valueIncrease = (int)PhotonNetwork.room.customProperties["Team2Score"];
                        valueIncrease++;

                        var playerProperties = new ExitGames.Client.Photon.Hashtable()
                        {
                            { "Team2Score", valueIncrease }
                        };


                        PhotonNetwork.room.SetCustomProperties(playerProperties);
                    }
                    hit.transform.root.GetComponent<PlayerDamage>().ICEDoDamage(damageIfFiredByAI);
                    return;
                }
                // The local player's own bullet hitting the local player returns here, with no
                // sound and no damage.
                if(hit.transform.root.gameObject == RoomMultiplayerMenu.instance.Player && !firedByAi && shooter == RoomMultiplayerMenu.instance.Player)
                {
                    return;
                }
				Audio.instance.PlaySound(HitSound, 1.0f, hit.point);
			}

			var hittedAi = hit.transform.root.GetComponent<MultiplayerAi>();

			// Only the master client assigns bot targets, so one client decides aggro; a bot that
			// already has a target keeps it.
			if(hit.transform.root.tag != "Player" && PhotonNetwork.isMasterClient)
			{
				if(hittedAi && !hittedAi.objectToAttack) 
				{
					hittedAi.objectToAttack = shooter;
					hittedAi.state = AiStates.Attack;
				}
			}
			
			if (hittedAi != null && doDamage == true)
			{
				if (hit.transform.gameObject.name == "Bone.003")
				{
					if (hittedAi.health >= 0)
					{
						// A hit that takes health to zero or below is the killing blow: with
						// health 30 and headshot damage 50, 30 - 50 = -20, so this client earns
						// the XP, a kill and, in YouVsBots, a Team1Score point.
						if (hittedAi.health - aiHeadshotDamage <= 0)
						{
							hit.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, aiHeadshotDamage);
							GameResources.instance.GetExp(hittedAi.killHeadshotXpReward);

							int valueIncrease = (int)PhotonNetwork.player.customProperties["Kills"];
							valueIncrease++;

							// Writing the cached table first means later reads on this client see
							// the new count at once; SetCustomProperties then shares it.
							PhotonNetwork.player.customProperties["Kills"] = valueIncrease;
							var playerProperties = new ExitGames.Client.Photon.Hashtable()
							{
								{ "Kills", valueIncrease }
							};

							PhotonNetwork.player.SetCustomProperties(playerProperties);

							if ((string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
							{
								int i = (int)PhotonNetwork.room.customProperties["Team1Score"];
								i++;

								playerProperties = new ExitGames.Client.Photon.Hashtable()
								{
									{ "Team1Score", i }
								};


								PhotonNetwork.room.SetCustomProperties(playerProperties);
							}
						}
						else
							hit.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, aiHeadshotDamage);
					}
				}			
				else
				{
					if (hittedAi.health >= 0)
					{ 
						if (hittedAi.health - aiDamage <= 0)
						{
							hit.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, aiDamage);
							GameResources.instance.GetExp(hittedAi.killXpReward);

							int valueIncrease = (int)PhotonNetwork.player.customProperties["Kills"];
							valueIncrease++;

							PhotonNetwork.player.customProperties["Kills"] = valueIncrease;
							var playerProperties = new ExitGames.Client.Photon.Hashtable()
							{
								{ "Kills", valueIncrease }
							};

							PhotonNetwork.player.SetCustomProperties(playerProperties);

							if((string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
							{
								int i = (int)PhotonNetwork.room.customProperties["Team1Score"];
								i++;

								playerProperties = new ExitGames.Client.Photon.Hashtable()
								{
									{ "Team1Score", i }
								};


								PhotonNetwork.room.SetCustomProperties(playerProperties);
							}
						}
						else
							hit.transform.root.gameObject.GetPhotonView().RPC("ApplyDamage", PhotonTargets.AllBuffered, aiDamage);
					}
				}
			}
			else if (hit.transform.root.GetComponent<PlayerNetworkController>() && hit.transform.GetComponent<HitBox>())
			{
				// DontRequireReceiver keeps the call silent when no parent has ApplyDamage.
				hit.transform.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
			}
			
			if(hit.collider.GetComponent<SpawnProtection>() != null)
			{
				hit.collider.GetComponent<SpawnProtection>().GetHit();
			}
			
			Destroy(gameObject, 1.0f);
		}
		
		// The next frame's ray starts where the bullet was drawn this frame.
		oldPos = transform.position;

		transform.position = newPos;

		
	}
}
