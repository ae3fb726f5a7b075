/*
 * Runs a networked helicopter: the owning client reads input to exit, switch weapons and fire
 * toward the point under the mouse, while other clients freeze physics and ease toward the pose
 * received in OnPhotonSerializeView. The owner streams drive state, pose, velocity, fire flag,
 * weapon index and aim point, and remote copies use them to replay local-only projectiles.
 * EnterVehicle and ExitVehicle switch the shared camera, HUD, cursor and sensitivity between
 * helicopter and on-foot modes.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelicopterBehaviour : Photon.MonoBehaviour
{

    private UnityEngine.Rigidbody r;

    [HideInInspector]
    public VehicleSpawn origin;

    public bool IsBeingDriven;
    private float timer;
    /// <summary>
    /// Seconds since EnterVehicle; pressing E does nothing until it reaches 0.5.
    /// </summary>
    private float EnterTimer;

    public Transform[] ShootingPoints;

    public GameObject Projectile;
    public float ShootingCooldown = 1f;

    public List<VehicleWeaponSet> Weapons = new List<VehicleWeaponSet>();
    public VehicleWeaponSet CurWeapon;
    public GameObject PlayerInside;

    private HelicopterController controller;

    private float CreationTime;

    void Awake()
    {
        r = GetComponent<Rigidbody>();
    }

    void Start()
    {
        controller = GetComponent<HelicopterController>();
        // Weapons must hold at least one entry or this throws.
        CurWeapon = Weapons[0];
    }

    private bool IsShooting;
    /// <summary>
    /// Index into Weapons sent to remote copies, where Remote rebuilds CurWeapon from it.
    /// </summary>
    private int CurrentWeapon;

    /// <summary>
    /// Last world point hit by the aim ray; it is kept when the ray hits nothing, and is sent so
    /// remote copies aim at the same spot.
    /// </summary>
    private Vector3 lastMousePos;

    void Update()
    {
        CreationTime += Time.deltaTime;
        if (photonView.isMine)
        {
            Local();
        } else
        {
            Remote();
        }
    }

    public void Local()
    {
        r.constraints = RigidbodyConstraints.None;

        if (IsBeingDriven)
        {
            r.constraints = RigidbodyConstraints.None;
            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
            EnterTimer += Time.deltaTime;

            if (Input.GetKeyDown(KeyCode.E) && EnterTimer >= 0.5f)
            {

                ExitVehicle();
            }

            for (int w = 0; w < Weapons.Count; w++)
            {
                // Key "1" selects Weapons[0], "2" selects Weapons[1], and so on; pressing the key
                // of the current weapon changes nothing.
                if (Input.GetKeyDown((w + 1).ToString()) && CurrentWeapon != w && Weapons[w] != null)
                {
                    CurWeapon = Weapons[w];
                    CurrentWeapon = w;
                }
            }

            if (Input.GetMouseButton(0))
            {
                IsShooting = true;
                Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit h;
                if (Physics.Raycast(r, out h, Mathf.Infinity))
                {
                    lastMousePos = h.point;
                }
                // The timer grows only while the button is held and is not cleared on release, so
                // with a 1 s cooldown, holding 0.6 s, releasing, then holding 0.4 s fires.
                timer += Time.deltaTime;
                if (timer >= CurWeapon.Cooldown)
                {
                    // Local-only projectiles are spawned here with damage enabled; IsShooting
                    // stays true so remote copies spawn their own, without setting doDamage.
                    if (!CurWeapon.InstantiateOverNetwork)
                    {
                        IsShooting = true;
                        for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                        {
                            GameObject p = Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position));
                            Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                            if (p.GetComponent<Bullet>() != null)
                            {
                                p.GetComponent<Bullet>().doDamage = true;
                            }
                        }
                    } else
                    {
                        // Networked projectiles already appear on every client, so IsShooting is
                        // cleared to keep remote copies from spawning them again.
                        IsShooting = false;
                        for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                        {
                            GameObject p = PhotonNetwork.Instantiate(CurWeapon.Projectile.name, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position), 0);
                        }


                    }
                    timer = 0;
                }
            }
            else
            {
                IsShooting = false;
            }
        } else
        {
            GetComponent<AudioSource>().Stop();

            // When resting on the ground the body is frozen in place; in the air it is left free
            // to fall.
            if (IsOnGround())
            {
                r.constraints = RigidbodyConstraints.FreezeAll;
            } else
            {
                r.constraints = RigidbodyConstraints.None;
            }
        }
    }

    private bool IsOnGround()
    {
        RaycastHit h;
        // Casts from 0.25 above the origin down 0.5, so ground up to 0.25 below the origin counts;
        // OnDrawGizmos draws this same segment.
        if (Physics.Raycast(transform.position + (transform.up * 0.25f), Vector3.down, out h, 0.5f))
        {

            Debug.DrawLine(transform.position, h.point, Color.red);
            return true;
        }
        return false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(transform.position + (transform.up * 0.25f), transform.position + (transform.up * 0.25f) + Vector3.down * 0.5f);
    }

    private Vector3 remotePos;
    private Vector3 remoteVel;
    private Quaternion remoteRot;

    public void Remote()
    {
        // Remote copies move only by interpolation, so physics is frozen to keep it from fighting
        // the received pose.
        r.constraints = RigidbodyConstraints.FreezeAll;

        CurWeapon = Weapons[CurrentWeapon];

        if (IsBeingDriven)
        {
            if (!GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
            // Each frame closes 5 × deltaTime of the gap: at 60 fps about 8% of the remaining
            // distance.
            transform.position = Vector3.Lerp(transform.position, remotePos, 5 * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5 * Time.deltaTime);
        } else
        {
            GetComponent<AudioSource>().Stop();
            transform.position = Vector3.Lerp(transform.position, remotePos, 5 * Time.deltaTime);
            r.velocity = remoteVel;
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5 * Time.deltaTime);

        }

        // Replays fire for local-only weapons at the owner's cooldown, aimed at the synced
        // lastMousePos; the timer here runs on this client's own frames.
        if (IsShooting && !CurWeapon.InstantiateOverNetwork)
        {
            timer += Time.deltaTime;
            if (timer >= CurWeapon.Cooldown)
            {
                for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                {
                    GameObject p = Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastMousePos - CurWeapon.ShootPos[i].position));
                    Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                }
                timer = 0f;
            }
        }

    }

    /// <summary>
    /// Points the shared camera and ammo HUD at this helicopter, frees the cursor, zeroes look
    /// sensitivity, mutes the rotor pitch and restarts EnterTimer for the exit delay.
    /// </summary>
    public void EnterVehicle()
    {
        VehicleDetector.instance.CurrentVehicle = this.transform;
        VehicleDetector.instance.mode = CameraMode.HelicopterChase;
        IsBeingDriven = true;
        AmmoDisplay.instance.CurrentVehicle = this.gameObject;
        AmmoDisplay.instance.mode = AmmoDisplayMode.Vehicle;
        EnterTimer = 0f;
        GameResources.instance.CursorLocked = false;
        Settings.instance.Sensitivity = 0f;
        GetComponent<AudioSource>().pitch = 0;
    }

    public void ExitVehicle()
    {
        // Only the owner restores its player; on other clients the call does nothing.
        if (photonView.isMine)
        {
            GameResources.instance.CursorLocked = true;
            VehicleDetector.instance.mode = CameraMode.FPS;
            VehicleDetector.instance.transform.localPosition = VehicleDetector.instance.OriginalPos;
            VehicleDetector.instance.controller.enabled = true;
            // Places the player 2 up and 5 to the helicopter's left: a helicopter at (0,10,0) with
            // no rotation puts them at (-5,12,0).
            VehicleDetector.instance.controller.gameObject.transform.position = transform.position + Vector3.up * 2 - transform.right * 5;
            VehicleDetector.instance.transform.rotation = VehicleDetector.instance.controller.transform.rotation;
            IsBeingDriven = false;
            // The buffered RPC also reaches clients that join later, moving their copy of this
            // player to the same spot.
            VehicleDetector.instance.transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("TeleportPosition", PhotonTargets.OthersBuffered, transform.position + Vector3.up * 2 - transform.right * 5);
            GameResources.instance.CursorLocked = true;
            PlayerInside = null;
            AmmoDisplay.instance.CurrentVehicle = null;
            AmmoDisplay.instance.mode = AmmoDisplayMode.Player;
            Settings.instance.Sensitivity = Settings.instance.OriginalSensitivity;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must follow the write order exactly, seven values in both branches.
        if (stream.isWriting)
        {
            stream.SendNext(IsBeingDriven);
            stream.SendNext(transform.position);
            stream.SendNext(r.velocity);
            stream.SendNext(transform.rotation);
            stream.SendNext(IsShooting);
            stream.SendNext(CurrentWeapon);
            stream.SendNext(lastMousePos);

        } else
        {
            IsBeingDriven = (bool)stream.ReceiveNext();
            remotePos = (Vector3)stream.ReceiveNext();
            remoteVel = (Vector3)stream.ReceiveNext();
            remoteRot = (Quaternion)stream.ReceiveNext();
            IsShooting = (bool)stream.ReceiveNext();
            CurrentWeapon = (int)stream.ReceiveNext();
            lastMousePos = (Vector3)stream.ReceiveNext();

        }
    }
}
