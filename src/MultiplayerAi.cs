/*
 * Drives a networked enemy bot in a Photon room. The master client runs the AI: `Update` switches
 * between an Idle state (wander, look for a player) and an Attack state (chase, then melee or gun
 * bursts), steering through a `NavMeshAgent`. Other clients turn their agent off and ease toward
 * the position, rotation and animation that `OnPhotonSerializeView` streams from the owner. Sound
 * picks and gun bursts are sent as RPCs so every client plays the same clip. `isAttacking` is the
 * shared flag that the attack coroutines set and clear. Hits arrive through the `ApplyDamage` RPC,
 * and on death the owner swaps the bot for a networked ragdoll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
public class MultiplayerAi : Photon.MonoBehaviour {

    public bool patrols;
    public bool usesGuns;
    public bool isBoss;

    public GameObject ragdoll;

    /// <summary>
    /// Once this reaches zero or below, the master's Update stops running the AI, and ApplyDamage
    /// ignores further hits.
    /// </summary>
    public int health = 100;
    public int killMoneyReward = 100;
    public int killXpReward = 10;
    public int killHeadshotMoneyReward = 100;
    public int killHeadshotXpReward = 10;
    public int damage;
    /// <summary>
    /// Overwritten twice: Awake copies the agent's speed into it, and the first "Walk" lookup in
    /// GetClip replaces it with that walk clip's speed.
    /// </summary>
    public float defaultSpeed;

    public float runSpeed = 5;
    public bool run = false;

    public float distanceToWalk = 10f;
	/// <summary>
	/// Radius of the random wander destination chosen when an idle bot reaches its current point.
	/// </summary>
	public int distanceToNextPatrolPoint;

	public GameObject objectToAttack;

    public AiStates state;
    public Animation animation;
    private UnityEngine.AI.NavMeshAgent navMeshAgent;
    /// <summary>
    /// The agent's stopping distance as captured in Awake. The gun branch drops the stopping
    /// distance to 1 so the bot can close in, and this value restores it.
    /// </summary>
    private float orignStopDist;

    public Clip[] clips;
    /// <summary>
    /// Picked lazily once by GetClip, so a bot keeps the same walk style and speed for its whole
    /// life.
    /// </summary>
    private WalkClip walkClip;
    public WalkClip[] walkClips;
    public AttackClip[] attackClips;

    /// <summary>
    /// Set each time GetClip("Attack") picks a clip. DoAttack and Escape read it, so the pick must
    /// happen before those coroutines start.
    /// </summary>
    private float secondsToDoAttack;
    /// <summary>
    /// Stops a new attack from starting while one is running. ToggleAttack, Escape, DoAttack and
    /// the end of the Ggo/Fire bursts clear it.
    /// </summary>
    private bool isAttacking = false;

    /// <summary>
    /// Makes React play only on the first non-lethal hit.
    /// </summary>
    private bool reactedOnce = false;

    public float soundVolume;

    /// <summary>
    /// Serves two purposes: the range within which a patrolling bot notices a player, and the
    /// radius used both to trigger the aggro sound and to check for duplicates of it.
    /// </summary>
    public float aggroSoundDistance;

    public AudioClip hitReactSound;

    public AudioClip[] attackSounds;
    public AudioClip[] aggroSounds;
    private AudioClip attackSound, aggroSound;

    /// <summary>
    /// The aggro sound is attempted at most once per bot.
    /// </summary>
    private bool once = false;

    /// <summary>
    /// Negative infinity marks "no network position received yet". Update and OnPhotonSerializeView
    /// compare against it to decide between skipping the lerp and snapping on the first packet.
    /// </summary>
    private Vector3 realPosition = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

    /// <summary>
    /// Outside a room the component disables and removes itself, so it never runs offline.
    /// </summary>
    private void Awake() {
        if (PhotonNetwork.room == null)
        {
            this.enabled = false;
            Destroy(this);
        }
        else
        {

            navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            defaultSpeed = navMeshAgent.speed;
            orignStopDist = navMeshAgent.stoppingDistance;

            if (animation == null)
            {
                animation = GetComponentInChildren<Animation>(true);
            }

            // Only the master keeps the agent enabled, because only the master moves the bot.
            // Other clients follow the serialized position instead.
            if (!PhotonNetwork.isMasterClient)
            {
                navMeshAgent.enabled = false;
            }
            else
            {
                int attackSoundIndex = Random.Range(0, attackSounds.Length);
                int aggroSoundIndex = Random.Range(0, aggroSounds.Length);

                // AllBuffered makes clients that join later receive the same sound indices, so
                // everyone hears the same clips for this bot.
                photonView.RPC("SetAttackSound", PhotonTargets.AllBuffered, attackSoundIndex);
                photonView.RPC("SetAggroSound", PhotonTargets.AllBuffered, aggroSoundIndex);
            }
        }
    }

    [PunRPC]
    private void SetAttackSound(int i)
    {
        // An index past the local array's end falls back to a random local pick instead of
        // throwing.
        if (i >= attackSounds.Length)
        {
            attackSound = attackSounds[Random.Range(0, attackSounds.Length)];
        }
        else
        {
            attackSound = attackSounds[i];
        }
    }
    [PunRPC]
    private void SetAggroSound(int i)
    {
        // Same fallback as SetAttackSound, applied to the aggro clip.
        if (i >= aggroSounds.Length)
        {
            aggroSound = aggroSounds[Random.Range(0, aggroSounds.Length)];
        }
        else
        {
            aggroSound = aggroSounds[i];
        }

    }

    private void Update() {
        if (PhotonNetwork.isMasterClient)
        {
            // Dead bots and bots off the navmesh do nothing. Any state other than Idle or Attack
            // (such as the one React sets) also falls through the switch without acting.
            if (health <= 0 || !navMeshAgent.isOnNavMesh) return;
            switch (state)
            {
                case AiStates.Idle:
                    OnUpdateIdle();
                    break;
                case AiStates.Attack:
                    OnUpdateAttack();
                    break;
            }

        }
        else
        {
            if (!realPosition.Equals(new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity)))
            {
                // Moves a fraction of the gap each frame. For example, at 60 fps with speed 3.5
                // the factor is about 0.058, so the bot covers roughly 6% of the remaining
                // distance per frame.
                transform.position = Vector3.Lerp(transform.position, realPosition, Time.deltaTime * navMeshAgent.speed);
            }
        }
    }

    /// <summary>
    /// Runs each master frame while idle: it turns toward the next path corner, walks or wanders,
    /// looks for a target, and switches to Attack once one is set.
    /// </summary>
    void OnUpdateIdle() {


        // LookRotation needs a non-zero direction, so the turn is skipped when the steering target
        // equals the bot's position.
        if (navMeshAgent.steeringTarget - transform.position != Vector3.zero)
        {
            Quaternion newRotation = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
            // Zeroing the x and z components drops pitch and roll, so the bot turns only around
            // the vertical axis.
            newRotation.x = 0;
            newRotation.z = 0;
            // Slerp clamps t to 1. With angularSpeed 120 at 60 fps, t is about 2, so in practice
            // the rotation snaps to the target direction.
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, navMeshAgent.angularSpeed * Time.deltaTime);
        }



        // Still travelling means the bot plays run or walk. Once it has arrived inside the
        // stopping distance, it picks a fresh random point as its next destination.
        if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance) {
            if (run)
            {
                animation.clip = GetClip("Run").animationClip;
                animation.Play();
                navMeshAgent.speed = runSpeed;
            }
            else
            {
                animation.clip = GetClip("Walk").animationClip;
                animation.Play();
                navMeshAgent.speed = defaultSpeed;
            }
        }else {
            Vector3 point;
            RandomPointOnNavMesh (transform.position, distanceToNextPatrolPoint, out point); //pass in our centre point and radius of area
			navMeshAgent.SetDestination (point);
        }
		//is it close enough to attack
		if(PhotonNetwork.room.playerCount != 1) {
			// Finds the nearest non-null entry in the player list. A patrolling bot accepts that
			// player only within aggroSoundDistance, while a non-patrolling bot always takes it.
			// objectToAttack is never cleared here, so an earlier target carries over.
			GameObject newPlayerToAttack = null;

            foreach (GameObject go in WaveHumanSpectatorManager.instance.players)
            {
                if (go != null)
                {
                    if (newPlayerToAttack)
                    {
                        if (Vector3.Distance(transform.position, go.transform.position) < Vector3.Distance(transform.position, newPlayerToAttack.transform.position))
                        {
                            newPlayerToAttack = go;
                        }
                    }
                    else
                    {
                        newPlayerToAttack = go;
                    }
                }
            }
			if (newPlayerToAttack) {
				if (patrols) {
					if (Vector3.Distance(newPlayerToAttack.transform.position, transform.position) <= aggroSoundDistance)
					{
						objectToAttack = newPlayerToAttack;
					}
				} else {
					objectToAttack = newPlayerToAttack;
				}
			}

		}
		else if (patrols) {
            // With only one player in the room, the local player is the only candidate.
            if (RoomMultiplayerMenu.instance.Player && Vector3.Distance(RoomMultiplayerMenu.instance.Player.transform.position, transform.position) <= aggroSoundDistance) {
				objectToAttack = RoomMultiplayerMenu.instance.Player;
			}
		}
        else if (RoomMultiplayerMenu.instance.Player)
        {
            objectToAttack = RoomMultiplayerMenu.instance.Player;
        }

        // Any target moves the bot into Attack, heading for the target with the original stopping
        // distance.
        if (objectToAttack)
        {
            //player found change state and destination to chase
            state = AiStates.Attack;
            navMeshAgent.SetDestination(objectToAttack.transform.position);
            navMeshAgent.stoppingDistance = orignStopDist;
        }
	}

    /// <summary>
    /// Runs each master frame in Attack. It retargets to closer players, chases until within the
    /// stopping distance, then either starts a melee swing or, for gun users, aims and fires when a
    /// ray confirms the shot.
    /// </summary>
    void OnUpdateAttack() {

		if (PhotonNetwork.room.playerCount != 1) {
			foreach (GameObject go in WaveHumanSpectatorManager.instance.players) {
				// Switches to the first listed player closer than the current target and stops
				// scanning. While there is no target, each entry is taken in turn so the next one
				// can be compared against it.
				if(objectToAttack && go && Vector3.Distance(transform.position, go.transform.position) < Vector3.Distance(transform.position, objectToAttack.transform.position)) {
					objectToAttack = go;
					state = AiStates.Attack;
					navMeshAgent.SetDestination(objectToAttack.transform.position);
                    navMeshAgent.stoppingDistance = orignStopDist;

                    break;
				}
                else if (objectToAttack == null) {
                    objectToAttack = go;
                }
			}
		}
        lastGo = objectToAttack;

        // Restored every frame before the checks below. The gun branch may lower it again for this
        // frame's movement.
        navMeshAgent.stoppingDistance = orignStopDist;

        if (navMeshAgent.steeringTarget - transform.position != Vector3.zero)
        {
            Quaternion newRotation = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
            newRotation.x = 0;
            newRotation.z = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, navMeshAgent.angularSpeed * Time.deltaTime);
        }

        // With no target left, the bot returns to Idle and looks again next frame.
        if (!objectToAttack)
        {
            state = AiStates.Idle;
            return;
        }

        if (Vector3.Distance(transform.position, objectToAttack.transform.position) > navMeshAgent.stoppingDistance) {
            navMeshAgent.SetDestination(objectToAttack.transform.position);
            navMeshAgent.Resume();
            // Runs only beyond distanceToWalk. With distanceToWalk 10, a target 14 units away
            // makes the bot run at runSpeed, while one 8 units away makes it walk.
            if (run && Vector3.Distance(transform.position, objectToAttack.transform.position) > distanceToWalk)
            {
                animation.clip = GetClip("Run").animationClip;
                animation.Play();
                navMeshAgent.speed = runSpeed;
            }
            else
            {
                animation.clip = GetClip("Walk").animationClip;
                animation.Play();
                navMeshAgent.speed = defaultSpeed;
            }

            // Before sending the aggro sound, this scans every AudioSource in the scene. If one
            // already holds this clip within aggroSoundDistance, the sound is skipped so a group
            // of bots does not stack the same cry.
            if (!once && Vector3.Distance(transform.position, objectToAttack.transform.position) < aggroSoundDistance)
            {
                once = true;
                bool close = false;
               foreach(AudioSource audio in FindObjectsOfType<AudioSource>()) {
                    if(audio.clip == aggroSound && Vector3.Distance(audio.gameObject.transform.position, transform.position) < aggroSoundDistance) {
                        close = true;

                    }
                }
                if(!close)
                photonView.RPC("PlaySound", PhotonTargets.AllBuffered, "Aggro");
            }
        } else {

            // Melee bots stop and start DoAttack every frame in range. The isAttacking guard
            // inside DoAttack keeps the swings from overlapping.
            if (!usesGuns)
            {
                navMeshAgent.Stop();
                StartCoroutine(DoAttack());
            }
            else
            {
                if (!once && Vector3.Distance(transform.position, objectToAttack.transform.position) < aggroSoundDistance)
                {
                    once = true;
                    bool close = false;
                    foreach (AudioSource audio in FindObjectsOfType<AudioSource>())
                    {
                        if (audio.clip == aggroSound && Vector3.Distance(audio.gameObject.transform.position, transform.position) < aggroSoundDistance)
                        {
                            close = true;

                        }
                    }
                    if (!close)
                        photonView.RPC("PlaySound", PhotonTargets.AllBuffered, "Aggro");
                }
                WeaponSync ws = transform.gameObject.GetComponentInChildren<WeaponSync>();

                // Aims at the target's middle rather than its feet: with a CharacterController
                // height of 2, the aim point is 1 unit up. The target must have a
                // CharacterController, and the bot must have a WeaponSync child.
                Vector3 obPos = objectToAttack.transform.position;
                obPos += new Vector3(0, objectToAttack.GetComponent<CharacterController>().height/2, 0);
                
                RaycastHit rhit;
                // This first ray, capped at stoppingDistance + 1, checks for a clear line toward
                // the target. DrawLine shows it only in the editor's Scene view.
                Physics.Raycast(ws.firePoint.position, obPos - ws.firePoint.position, out rhit, navMeshAgent.stoppingDistance + 1f);
                Debug.DrawLine(ws.firePoint.position, ws.firePoint.position + (obPos - ws.firePoint.position) * (navMeshAgent.stoppingDistance + 1f), Color.green);
                // Fires only when the target is within 90° of the bot's facing and the ray's hit
                // has a PlayerDamage on its root, meaning a player and not a wall.
                if (Vector3.Angle(transform.forward, objectToAttack.transform.position - transform.position) <= 90f && rhit.transform && rhit.transform.root.transform.GetComponent<PlayerDamage>())
                {
                    navMeshAgent.Stop();

                    if (usesGuns)
                    {
                        transform.LookAt(objectToAttack.transform.position);

                        ws.firePoint.transform.LookAt(obPos);
                    }

                    ws = transform.gameObject.GetComponentInChildren<WeaponSync>();

                    // The second ray follows the fire point's new aim, so the shot itself is
                    // confirmed after the bot turns.
                    Physics.Raycast(ws.firePoint.transform.position, ws.firePoint.transform.forward, out rhit, navMeshAgent.stoppingDistance+1f);
                    Debug.DrawLine(ws.firePoint.transform.position, ws.firePoint.transform.position + ws.firePoint.transform.forward * (navMeshAgent.stoppingDistance + 1f), Color.red);
                    if (rhit.transform && rhit.transform.root.transform.GetComponent<PlayerDamage>())
                    {
                        if (!isAttacking)
                        {
                            isAttacking = true;

                            // Sent to All so every client plays the burst. isAttacking keeps it
                            // from being resent until Ggo clears the flag.
                            photonView.RPC("GGO", PhotonTargets.All, null);

                        }

						navMeshAgent.stoppingDistance = orignStopDist;
                    } else
                    {
						// Once the bot has turned, the aimed ray may no longer reach a player. In
						// that case it moves to within 1 unit to get a clear shot.
						navMeshAgent.stoppingDistance = 1f;
						navMeshAgent.SetDestination(objectToAttack.transform.position);
						navMeshAgent.Resume();

                    }
                }
                else
                {
                    // With the target behind the bot or out of sight, it keeps closing in at walk
                    // or run speed.
                    navMeshAgent.stoppingDistance = 1f;

                    navMeshAgent.SetDestination(objectToAttack.transform.position);
                    navMeshAgent.Resume();
                    if (run && Vector3.Distance(transform.position, objectToAttack.transform.position) > distanceToWalk)
                    {
                        animation.clip = GetClip("Run").animationClip;
                        animation.Play();
                        navMeshAgent.speed = runSpeed;
                    }
                    else
                    {
                        animation.clip = GetClip("Walk").animationClip;
                        animation.Play();
                        navMeshAgent.speed = defaultSpeed;
                    }
                }
            }

            // After acting in range, the bot retargets: the first closer listed player wins, a
            // missing target falls back to the local player, and the local player also wins if it
            // is nearer than the current target.
            if (PhotonNetwork.room.playerCount != 1)
            {
                foreach (GameObject go in WaveHumanSpectatorManager.instance.players)
                {
                    if (go != null && Vector3.Distance(transform.position, go.transform.position) < Vector3.Distance(transform.position, objectToAttack.transform.position))
                    {
                        objectToAttack = go;
                        break;
                    }
                }

                if (objectToAttack == null)
                {

                    if (RoomMultiplayerMenu.instance.Player)
                    {
                        objectToAttack = RoomMultiplayerMenu.instance.Player;
                    }
                }
                else if (RoomMultiplayerMenu.instance.Player && Vector3.Distance(transform.position, objectToAttack.transform.position) > Vector3.Distance(transform.position, RoomMultiplayerMenu.instance.Player.transform.position))
                {
                    objectToAttack = RoomMultiplayerMenu.instance.Player;
                }
            }
            else if (RoomMultiplayerMenu.instance.Player)
            {
                objectToAttack = RoomMultiplayerMenu.instance.Player;
            }
        }
		
	}

    /// <summary>
    /// Shots per burst, used by both Ggo and Fire.
    /// </summary>
    public int bulletsPerSpree = 3;
    [PunRPC]
    public void GGO()
    {
        StartCoroutine(Ggo());

    }

    /// <summary>
    /// Fires bulletsPerSpree shots 0.1 s apart, plays reload, and waits the reload length divided
    /// by its speed plus 2 s before clearing isAttacking. With 3 bullets and a 1.5 s reload at
    /// speed 1, bursts start about 3.8 s apart.
    /// </summary>
    IEnumerator Ggo(WeaponSync ws = null)
    {
        
        if(ws == null)
            ws = transform.root.GetComponentInChildren<WeaponSync>();
        for (int i = 0; i < bulletsPerSpree; i++)
        {
            ws.Fire(true);
            yield return new WaitForSeconds(.1f);
        }
        animation.clip = GetClip("Reload").animationClip;
        animation.Play();
        yield return new WaitForSeconds(GetClip("Reload").animationClip.length / GetClip("Reload").speed);

        yield return new WaitForSeconds(2f);

        isAttacking = false;
    }

    /// <summary>
    /// A melee swing. Calling GetClip("Attack") sets secondsToDoAttack before Escape reads it.
    /// After that delay, damage lands only if the bot is still in Attack, the target is in range,
    /// and no coroutine has cleared isAttacking.
    /// </summary>
    IEnumerator DoAttack() {
		if (!objectToAttack)
            yield break;
		if (!isAttacking) {
			isAttacking = true;
            
                if (usesGuns)
                {
                animation.clip = GetClip("Attack").animationClip;
                    animation.Play();
                Debug.Log("why");
                    Fire();

                }
                else
                {
                    animation.clip = GetClip("Attack").animationClip;
                    animation.Play();

                    StartCoroutine(ToggleAttack());
                    StartCoroutine(Escape());

                    yield return new WaitForSeconds(secondsToDoAttack);
                    if (navMeshAgent.isOnNavMesh)
                    {
                        if (state == AiStates.Attack && objectToAttack && Vector3.Distance(transform.position, objectToAttack.transform.position) <= navMeshAgent.stoppingDistance && isAttacking)
                        {
                            photonView.RPC("PlaySound", PhotonTargets.All, "Attack");
                            // Damage is applied only to targets with a PlayerDamage whose
                            // currentHp is still zero or above.
                            if (objectToAttack && Vector3.Distance(transform.position, objectToAttack.transform.position) <= navMeshAgent.stoppingDistance && objectToAttack.GetComponent<PlayerDamage>() && objectToAttack.GetComponent<PlayerDamage>().currentHp >= 0)
                            {
                                objectToAttack.GetComponent<PlayerDamage>().ICEDoDamage(damage);
                            }

                        }
                        else
                        {
                            isAttacking = false;
                        }
                    }
                }
        }
    }

    /// <summary>
    /// The same burst-then-reload cycle as Ggo, with false passed to WeaponSync.Fire.
    /// </summary>
    [PunRPC]
    IEnumerator Fire(WeaponSync ws = null)
    {

        if (ws == null)
            ws = gameObject.transform.GetComponentInChildren<WeaponSync>();
        for (int i = 0; i < bulletsPerSpree; i++)
        {
            ws.Fire(false);
            yield return new WaitForSeconds(.1f);
        }
        animation.clip = GetClip("Reload").animationClip;
        animation.Play();
        yield return new WaitForSeconds(GetClip("Reload").animationClip.length / GetClip("Reload").speed);

        yield return new WaitForSeconds(2f);

        isAttacking = false;
    }
    /// <summary>
    /// Checks 30 times across secondsToDoAttack; a 0.6 s window means a check every 0.02 s. Leaving
    /// range or changing state clears isAttacking, which cancels the pending hit in DoAttack. With
    /// a zero window the loop never runs.
    /// </summary>
    IEnumerator Escape()
    {
        float secs = secondsToDoAttack;
        for (float i = 0; i < secs; i += (secs / 30f))
        {
            yield return new WaitForSeconds(secs / 30f);
            if (navMeshAgent.isOnNavMesh)
            {
                if (state == AiStates.Attack && objectToAttack && Vector3.Distance(transform.position, objectToAttack.transform.position) <= navMeshAgent.stoppingDistance)
                {

                }
                else
                {
                    isAttacking = false;
                }
            }



        }
    }
    /// <summary>
    /// Uses the length of the clip just assigned, so the flag clears 0.1 s after the swing
    /// animation would end.
    /// </summary>
    IEnumerator ToggleAttack() {
		yield return new WaitForSeconds(animation.clip.length + 0.1f);
		isAttacking = false;
	}

    

    /// <summary>
    /// The owner writes position, rotation and clip name, and readers must take them in exactly
    /// that order. The first position snaps the bot into place. Later positions only update
    /// realPosition for Update's lerp, while rotation and animation apply at once.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        if (animation == null) {
            animation = GetComponentInChildren<Animation>(true);
        }
        if (stream.isWriting) {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(animation.clip.name);

        } else {
            if (realPosition.Equals(new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity))) {
                transform.position = (Vector3)stream.ReceiveNext();
                realPosition = transform.position;
            } else {
                realPosition = (Vector3)stream.ReceiveNext();
            }
            transform.rotation = (Quaternion)stream.ReceiveNext();
            string s = stream.ReceiveNext().ToString();
            if (!string.IsNullOrEmpty(s)) {
                // The clip is looked up by name on this client's Animation, so every clip the
                // owner plays must exist here too.
                animation.clip = animation.GetClip(s);
                                animation.Play();
            }
        }
    }

    /// <summary>
    /// "Attack" picks a random attack clip on each call and records its timing. "Walk" is chosen
    /// once and cached. Any other id is matched by name in clips, and an unknown id throws
    /// IndexOutOfRangeException.
    /// </summary>
    private Clip GetClip(string id) {
        if (id == "Attack") {
            AttackClip ac = attackClips[Random.Range(0, attackClips.Length)];
            secondsToDoAttack = ac.secondsToDoAttack;
            return ac;
        } else if(id == "Walk")
        {
            if (walkClip == null)
            {
                walkClip = walkClips[Random.Range(0, walkClips.Length)];

                defaultSpeed = walkClip.walkSpeed;
            }
            return walkClip;
        }
        else {
            foreach (Clip clip in clips) {
                if (clip.name == id) {
                    return clip;
                }
            }
            throw new System.IndexOutOfRangeException ();
        }
    }

    /// <summary>
    /// Plays the chosen clip at the bot's position. Names other than Attack, React and Aggro do
    /// nothing.
    /// </summary>
    [PunRPC]
    private void PlaySound(string sound) {
        switch (sound) {
            case "Attack":
            Audio.instance.PlaySound(attackSound, soundVolume, transform.position);
            break;
            case "React":
            Audio.instance.PlaySound(hitReactSound, soundVolume, transform.position);

            break;
            case "Aggro":
                Audio.instance.PlaySound(aggroSound, soundVolume, transform.position);
                break;

        }
    }

    /// <summary>
    /// Runs on every client that receives it, so each client keeps its own health count. The owner
    /// starts React only for non-lethal hits. For example, health 30 and dmg 40 gives -10, so the
    /// kill path runs.
    /// </summary>
    [PunRPC]
    public void ApplyDamage(int dmg) {
        if (health > 0) {
            if (photonView.isMine && health - dmg > 0) {
                StartCoroutine(React());
            }
            if (health > 0 && health - dmg <= 0) {
                health -= dmg;
                Authentication.instance.MyAccount.botkills++;
                RoomMultiplayerMenu.instance.expText.gameObject.SetActive(true);
                RoomMultiplayerMenu.instance.expText.text = "+" + GameResources.instance.ExpForKill + " exp";
                
                Hashtable properties;
                properties = new Hashtable() {
                    { "BotKills",  0}
                };
                WaveZombieSpectatorManager.instance.ZombieDied(transform.root.gameObject);
                // Only the owner destroys the bot and spawns the ragdoll. The texture index is
                // read before the destroy and passed to the ragdoll as a buffered RPC, so late
                // joiners see the same texture.
                if (photonView.isMine) {
					int textureIndex = 0;
                        if (gameObject.GetComponent<randomTexture>())
                        {
                            textureIndex = gameObject.GetComponent<randomTexture>().activeTexture;
                        }
						MultiplayerWaveManager.instance.aiAlive.Remove(gameObject);
                        PhotonNetwork.Destroy(gameObject);
						GameObject ragdollToUse = PhotonNetwork.Instantiate (ragdoll.name, transform.position, transform.rotation, 0);
						if(ragdollToUse.GetComponent<randomTexture>()) {
							ragdollToUse.GetPhotonView().RPC("applyNewTexture", PhotonTargets.AllBuffered, textureIndex);
						}
                }
            } else {
                // A non-lethal hit lowers health and shows the hit marker.
                health -= dmg;
                hitMark.gameObject.SetActive(true);
            }
        }
    }

	public GameObject lastGo;

    /// <summary>
    /// Plays the hit reaction once per bot. Setting state to nul makes Update skip the AI until the
    /// clip ends (length divided by speed). The bot then returns to Idle, where a target it already
    /// had sends it straight back into Attack.
    /// </summary>
    private IEnumerator React() {
        if (!reactedOnce) {
            reactedOnce = true;
            state = AiStates.nul;
            animation.Stop();
            navMeshAgent.Stop();
            animation.clip = GetClip("React").animationClip;
            animation.Play();
            if (objectToAttack)
            {
                transform.LookAt(objectToAttack.transform);
            }
            photonView.RPC("PlaySound", PhotonTargets.All, "React");
            yield return new WaitForSeconds(GetClip("React").animationClip.length / (GetClip("React").speed));
            state = AiStates.Idle;
            navMeshAgent.Resume();
        }
    }
    /// <summary>
    /// onUnitSphere is already unit length, so the sample point lies exactly range away in a random
    /// 3D direction. SamplePosition snaps it to navmesh within 1 unit; if nothing is found, the
    /// result is the centre, so the bot stays put.
    /// </summary>
    public static void RandomPointOnNavMesh(Vector3 center, float range, out Vector3 result) {
        Vector3 randomPoint = center + Random.onUnitSphere.normalized * range;
        UnityEngine.AI.NavMeshHit hit;
		result = UnityEngine.AI.NavMesh.SamplePosition (randomPoint, out hit, 1.0f, UnityEngine.AI.NavMesh.AllAreas) ? hit.position : center;
	}

	public GameObject hitMark;

	public List<GameObject> floaters = new List<GameObject> ();
}
