/*
 * Runs an enemy NPC only when no Photon room exists; inside a room the component destroys itself
 * in Awake. While Idle it walks to random NavMesh points and switches to Attack when the player is
 * within AggroRadius with a clear line of sight, or when it takes damage. Update dispatches on the
 * States value each frame. Attacks run as coroutines (DoAttack with Fire for gun users, or
 * ToggleAttack and Escape for melee) that share the isAttacking flag so attacks don't overlap.
 * GetClip also sets secondsToDoAttack, attackClip and defaultSpeed as side effects, so those
 * values hold only after the matching clip has been crossfaded. Lethal damage swaps the NPC for a
 * ragdoll carrying the same texture index.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class AI : MonoBehaviour {
    public AI()
    {
        
    }
    /// <summary>
    /// Each instance picks one aggro sound and one attack sound at random; the int overload of
    /// Random.Range excludes its max, so both arrays must be non-empty. Inside a room only the
    /// component is destroyed, and its return skips all setup.
    /// </summary>
    void Awake()
    {
        if (PhotonNetwork.room != null)
        {
            Destroy(this);
            return;
        }

        navMeshAgent = GetComponentInChildren<NavMeshAgent>();
        animation = GetComponentInChildren<Animation>();

        aggroSound = aggroSounds[Random.Range(0, aggroSounds.Length)];
        attackSound = attackSounds[Random.Range(0, attackSounds.Length)];

        // The inspector stopping distance is kept so OnUpdateIdle and ApplyDamage can restore it
        // when an attack begins.
        orignStopDist = navMeshAgent.stoppingDistance;
    }

    /// <summary>
    /// In SpTime and SpWave modes patrol is turned off, and AggroRadius 99999 then puts the player
    /// in range from almost anywhere. Patrol also decides when the aggro sound plays: at attack
    /// start when true, or once within 10 units of the target when false.
    /// </summary>
    void Start()
    {
        if (ConnectMenu.instance)
        {
            if (ConnectMenu.instance.gameMode == "SpTime" || ConnectMenu.instance.gameMode == "SpWave")
            {
                patrol = false;
            }

            if (!patrol)
            {
                AggroRadius = 99999;
            }
        }
        else
        {
            patrol = true;
        }
    }

    public List<GameObject> floaters = new List<GameObject>();
    public bool isBoss = false;
    public float soundVolume;
    
    public bool usesGuns;
    public int bulletsPerSpree = 3;
    public float distanceToWalk = 10;
    public bool run = false;
    /// <summary>
    /// Set by GetClip("Attack"). It is the delay before melee damage lands and the window Escape
    /// watches.
    /// </summary>
    private float secondsToDoAttack;

    public GameObject ragdoll;

    public int health;
    public int damage;

    private Animation animation;
    public Clip[] clips;

    public int AggroRadius;
    public int distanceToNextPatrolPoint;

    public bool patrol = true;

	public int HeadshotReward = 130;
	public int KillReward = 100;

    public AudioClip[] aggroSounds;
    private AudioClip aggroSound;

    public AudioClip[] attackSounds;
    private AudioClip attackSound;

    private NavMeshAgent navMeshAgent;
    public States state;

    /// <summary>
    /// Makes repeated DoAttack starts no-ops. It is cleared by Fire, ToggleAttack, Escape, or
    /// DoAttack itself.
    /// </summary>
    private bool isAttacking;
    public GameObject objectToAttack;

    private bool once;

    public float runSpeed = 5;

    private bool reactedOnce;
    public AudioClip hitReactSound;

    private States prevStat;

    public WalkClip[] walkClips;
    public AttackClip[] attackClips;
    private WalkClip walkClip;
    private AttackClip attackClip;
    /// <summary>
    /// Stays zero until the first GetClip("Walk") call picks a walk clip.
    /// </summary>
    private float defaultSpeed;

    private GameObject player;
    private float orignStopDist;

    /// <summary>
    /// A dead NPC does nothing. Under RoomMultiplayerMenu it spends frames finding a player with a
    /// CharacterController before acting. The nul state matches no case, so the hit reaction plays
    /// without the AI interfering.
    /// </summary>
    void Update()
    {
        if (health <= 0)
        {
            return;
        }

        if (RoomMultiplayerMenu.instance) {
            if (!player || !player.GetComponent<CharacterController>())
            {
                GameObject tmp = GameObject.FindGameObjectWithTag("Player");
                if (tmp)
                {
                    // The tagged object may be a child, so the root is stored.
                    player = tmp.transform.root.gameObject;
                }
                return;
            }
        }

        // remainingDistance is unreliable while a path is pending, and agent calls need the agent
        // on the NavMesh.
        if (navMeshAgent.pathPending || !navMeshAgent.isOnNavMesh)
        {
            return;
        }

        switch (state)
        {
            case States.Idle:
                OnUpdateIdle();
                break;
            case States.Attack:
                OnUpdateAttack();
                break;
        }
    }

    /// <summary>
    /// The zero check keeps LookRotation from getting a zero vector when the agent already stands
    /// on its steering target.
    /// </summary>
    private void OnUpdateIdle()
    {
        if (navMeshAgent.steeringTarget - transform.position != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);

            lookRotation.x = 0;
            lookRotation.z = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, navMeshAgent.angularSpeed * Time.deltaTime);
        }

        if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
        {
            if (run == true)
            {
                CrossFade("Run");
                navMeshAgent.speed = runSpeed;
            }
            else
            {
                CrossFade("Walk");
            }
        }
        else
        {
            // On arrival a new patrol point is picked at distanceToNextPatrolPoint from the
            // current position.
            Vector3 destination;
            RandomPointOnNavMesh(transform.position, distanceToNextPatrolPoint, out destination);
            navMeshAgent.SetDestination(destination);
        }

        // Aggro happens only while the player is on foot. The linecast must first hit a collider
        // tagged Player, so walls block detection.
        if (RoomMultiplayerMenu.instance)
        {
            if (AmmoDisplay.instance.mode == AmmoDisplayMode.Player)
            {
                // Check for player in  AggroRadius
                if (Vector3.Distance(player.transform.position, transform.position) <= AggroRadius)
                {
                    RaycastHit hit;
                    Physics.Linecast(transform.position, player.transform.position, out hit);

                    if (hit.collider && hit.collider.gameObject.CompareTag("Player"))
                    {
                        state = States.Attack;
                        objectToAttack = player;
                        OnStartAttack();

                        navMeshAgent.stoppingDistance = orignStopDist;
                    }   
                }
            }
        }
    }

	/// <summary>
	/// The agent heads for where the target stands now. In patrol mode the roar is skipped if an
	/// AudioSource playing the same clip is within 10 units, which stops a group from roaring over
	/// each other.
	/// </summary>
	public void OnStartAttack() {
        navMeshAgent.SetDestination(objectToAttack.transform.position);
        navMeshAgent.Resume();

        if (patrol) {
            bool skip = false;

            AudioSource[] arr = FindObjectsOfType<AudioSource>();
            foreach (AudioSource t3 in arr) {
                if (t3.clip == aggroSound) {
                    if ((t3.gameObject.transform.position - this.transform.position).magnitude < 10f) {
                        skip = true;
                    }
                }
            }

            if (!skip) {
                Audio.instance.PlaySound(aggroSound, soundVolume, this.transform.position);
            }
        }
        
    }

    /// <summary>
    /// The target is dropped if it was destroyed, if the player drives a vehicle other than the
    /// target, or if the player is on foot and the target lacks the Player tag.
    /// </summary>
    private void OnUpdateAttack()
    {
        Quaternion lookRotation = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);

        lookRotation.x = 0;
        lookRotation.z = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, navMeshAgent.angularSpeed * Time.deltaTime);

		if (objectToAttack == null) {
            state = States.Idle;
            return;
        }
		else if (AmmoDisplay.instance.mode == AmmoDisplayMode.Vehicle && AmmoDisplay.instance.CurrentVehicle != objectToAttack)
        {
            objectToAttack = null;
            state = States.Idle;
            return;    
        }
        else if (AmmoDisplay.instance.mode == AmmoDisplayMode.Player && !objectToAttack.CompareTag("Player"))
        {
            objectToAttack = null;
            state = States.Idle;
            return;
        }

        // The agent re-paths every frame the target's position differs from its own.
        if (objectToAttack.transform.position != navMeshAgent.transform.position) {

			if (!patrol) {
				if (navMeshAgent.remainingDistance <= 10 && !once) {
					once = true;

                    bool skip = false;
                    AudioSource[] arr = FindObjectsOfType<AudioSource>();
                    foreach (AudioSource t3 in arr) {
                        if (t3.clip == aggroSound) {
                            if ((t3.gameObject.transform.position - this.transform.position).magnitude < 10f) {
                                skip = true;
                            }
                        }
                    }

                    if (!skip) {
                        Audio.instance.PlaySound (aggroSound, soundVolume, this.transform.position);
                    }
				}
			}


            navMeshAgent.SetDestination(objectToAttack.transform.position);
            navMeshAgent.Resume();
        }

        if (!navMeshAgent.pathPending)
        {
            if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
            {
                navMeshAgent.Resume();
                // With distanceToWalk 10 and run true, 12 units left gives Run at runSpeed. 8
                // units left gives Walk at defaultSpeed.
                if (navMeshAgent.remainingDistance > distanceToWalk && run == true)
                {
                    CrossFade("Run");
                    navMeshAgent.speed = runSpeed;
                }
                else
                {
                    CrossFade("Walk");
                    navMeshAgent.speed = defaultSpeed;
                }
            }
            else
            {
                if (!usesGuns)
                {
                    navMeshAgent.Stop();
                    // This runs every frame inside stopping distance, and isAttacking turns the
                    // repeat starts into no-ops.
                    StartCoroutine(DoAttack());
                }
                else
				{
					transform.LookAt (objectToAttack.transform.position);

					WeaponSync ws = base.gameObject.transform.GetComponentInChildren<WeaponSync> ();
					RaycastHit rhit;
					// The ray reaches one unit past stoppingDistance, so with stoppingDistance 2
					// it covers 3 units from the fire point.
					Physics.Raycast(ws.firePoint.transform.position, ws.firePoint.transform.forward, out rhit, navMeshAgent.stoppingDistance+1);

					if (rhit.transform)
					{
                        
						if (rhit.transform.root.gameObject.CompareTag ("Player") || AmmoDisplay.instance.CurrentVehicle == objectToAttack)
						{
							navMeshAgent.Stop ();
							StartCoroutine (DoAttack ());
						}
					}
                }
            }
        }
    }

    /// <summary>
    /// For melee, CrossFade("Attack") must run first because it picks the clip and sets
    /// secondsToDoAttack and attackClip, which the wait, ToggleAttack and Escape read. Damage lands
    /// only if, after the wait, the NPC is still attacking, within stopping distance, and Escape
    /// has not cleared isAttacking. After a hit, ToggleAttack clears the flag.
    /// </summary>
    IEnumerator DoAttack()
    {
        if (!objectToAttack)
        {
            yield break;
        }

        if (!isAttacking)
        {
            isAttacking = true;

            if (usesGuns)
            {
                CrossFade("Attack");

                // For gun users, Fire alone clears isAttacking once its spree and cooldown end.
                StartCoroutine(Fire());
            }
            else
            {
                CrossFade("Attack");

                StartCoroutine(ToggleAttack());
                StartCoroutine(Escape());

                yield return new WaitForSeconds(secondsToDoAttack);

                if (navMeshAgent.isOnNavMesh)
                {
                    if (state == States.Attack && navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance && isAttacking)
                    {
                        Audio.instance.PlaySound(attackSound, soundVolume, transform.position);
                        if (objectToAttack && objectToAttack.GetComponent<PlayerDamage>())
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
    /// With bulletsPerSpree 3 the shots take 0.3 s. Reload then plays for length divided by speed
    /// (a 1.5 s clip at speed 0.5 waits 3 s), followed by a fixed 2 s pause.
    /// </summary>
    private IEnumerator Fire()
    {
        WeaponSync ws = gameObject.transform.GetComponentInChildren<WeaponSync>();

        for (int i = 0; i < bulletsPerSpree; i++)
        {
            ws.Fire(false);
            yield return new WaitForSeconds(0.1f);
        }

        CrossFade("Reload");
        yield return new WaitForSeconds(GetClip("Reload").animationClip.length / GetClip("Reload").speed);

        yield return new WaitForSeconds(2);

        isAttacking = false;
    }

    /// <summary>
    /// The attack window is polled in 30 steps, so 0.9 s checks every 0.03 s. If the state changes
    /// or the target leaves stopping distance, isAttacking is cleared so DoAttack skips damage.
    /// With secs 0 the loop never runs.
    /// </summary>
    IEnumerator Escape()
    {
        float secs = secondsToDoAttack;

        for (float i = 0; i < secs; i += secs / 30)
        {
            yield return new WaitForSeconds(secs / 30);
            if (navMeshAgent.isOnNavMesh)
            {
                if (state == States.Attack && navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance)
                {
                    continue;
                }
                else
                {
                    isAttacking = false;
                }
            }
        }
    }

    IEnumerator ToggleAttack()
    {
        // The wait uses the clip's raw length plus 0.1 s, not scaled by its speed.
        yield return new WaitForSeconds(attackClip.animationClip.length + 0.1f);

        isAttacking = false;
    }

    /// <summary>
    /// The candidate lies on a sphere of radius range around center, so it can be above or below
    /// the ground. It snaps to NavMesh within 1 unit on any area (-1), or falls back to center.
    /// Example: range 20 gives a point 20 units away. Center means the agent stays put and Idle
    /// retries next frame.
    /// </summary>
    public static void RandomPointOnNavMesh(Vector3 center, float range, out Vector3 result)
    {
        var randomPos = center + (Random.onUnitSphere.normalized * range);

        NavMeshHit nmHit = new NavMeshHit();
        result = NavMesh.SamplePosition(randomPos, out nmHit, 1.0f, -1) ? nmHit.position : center;
    }

    /// <summary>
    /// Attack picks a fresh random clip on every call. Walk is chosen once per instance and cached.
    /// Other ids are looked up by name in clips, and an unknown id is logged and then throws.
    /// </summary>
    private Clip GetClip(string id)
    {
        if (id == "Attack") {
			AttackClip clp = attackClips [Random.Range (0, attackClips.Length)];
			secondsToDoAttack = clp.secondsToDoAttack;
			attackClip = clp;
			return clp;
		} 
        else if (id == "Walk")
        {
            if (walkClip == null)
            {
                walkClip = walkClips[Random.Range(0, walkClips.Length)];

                defaultSpeed = walkClip.walkSpeed;
            }
            return walkClip;
        }

        foreach (var clip in clips)
        {
            if (clip.name == id)
            {
                return clip;
            }
        }

        Debug.Log(id);
        throw new System.IndexOutOfRangeException();
    }

    private void CrossFade(string clipName)
    {
        Clip clip = GetClip(clipName);
        // The Animation component must hold a state named after the clip's AnimationClip, or the
        // indexer has nothing to configure.
        animation[clip.animationClip.name].wrapMode = clip.wrapMode;
        animation[clip.animationClip.name].speed = clip.speed;
        animation.CrossFade(clip.animationClip.name);
    }

    /// <summary>
    /// An NPC without a target retaliates against the root of the AmmoDisplay object. This happens
    /// even if it is already dead. Example: health 100 and dmg 40 leave 60 and play the reaction; a
    /// further 70 gives -10 and starts the death coroutine.
    /// </summary>
    public void ApplyDamage(int dmg) {

		if (objectToAttack == null) {

            objectToAttack = ((AmmoDisplay.instance).transform.root).gameObject;

            state = States.Attack;
            OnStartAttack();

            navMeshAgent.stoppingDistance = orignStopDist;
		}

        if (health <= 0)
            return;

        health -= dmg;
        if (health <= 0) { StartCoroutine(FuckingDieMotherfucker()); return; }
        // nul freezes Update's state machine until WaitForReact restores Idle.
        state = States.nul;

        animation.Stop();
        navMeshAgent.Stop();

        CrossFade("React");

        if (player)
        {
            transform.LookAt(player.transform);
        }
        
        Audio.instance.PlaySound(hitReactSound, soundVolume, transform.position);

        reactedOnce = true;

        StartCoroutine(WaitForReact());
    }

    private IEnumerator WaitForReact()
    {
        // The wait uses the React length divided by its speed, matching the time CrossFade plays
        // it.
        yield return new WaitForSeconds(GetClip("React").animationClip.length / GetClip("React").speed);

        state = States.Idle;
        navMeshAgent.Resume();
    }

    /// <summary>
    /// The texture index is read before destruction. Unity defers the actual Destroy until the end
    /// of the frame, so the transform can still place the ragdoll. The ragdoll then needs a
    /// randomTexture component whenever the NPC has one.
    /// </summary>
    private IEnumerator FuckingDieMotherfucker()
    {
        int i = 0;

        if (GetComponent<randomTexture>())
        {
            i = gameObject.GetComponent<randomTexture>().activeTexture;  
        }
        
        yield return new WaitForEndOfFrame();

        Destroy(gameObject);

        var go = Instantiate(ragdoll, transform.position, transform.rotation);

        if (GetComponent<randomTexture>())
        {
            go.GetComponent<randomTexture>().applyNewTexture(i);
        }
    }

    public enum States
    {
        Idle,
        Attack,
        /// <summary>
        /// nul is the stunned state that Update's switch ignores.
        /// </summary>
        nul
    }
}
