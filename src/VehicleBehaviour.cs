using System.Collections.Generic;
using UnityEngine;

public class VehicleBehaviour : Photon.MonoBehaviour
{
    private Rigidbody r;

    [HideInInspector]
    public VehicleSpawn origin;//a reference to the spawn point so it can spawn back in
    public bool IsBeingDriven;//can't be driven by anyone - AI or player?

    public List<Wheel> Wheels = new List<Wheel>();//defines the wheels on the vehicle
    private List<Quaternion> WheelQuaternions = new List<Quaternion>();//defines the wheel quaternions for rotating on both players and client
    public Transform turret;//the transform of the turret which will rotate on the vehicle (usually the component in blue)

    public Vector3 CenterOfMass;//the point in which the vehicle will stay in balance - make sure the values are nice so the vehicle is not flipping around like crazy

    public float mAccelerationTorque = 25f;//acceleration power
    public float mSteerForce = 10.0f;//turning power
    float mBrakeForce = 500;//brake power
    public float mMaxSpeed = 10.0f;//max speed allowed
    public bool RestrictSpeed = true;//do we keep it within the mMaxSpeed?

    public List<VehicleWeaponSet> Weapons = new List<VehicleWeaponSet>();//list of weapons defining what weapons the vehicle got to shoot
    public VehicleWeaponSet CurWeapon;//the current weapon set we are currently using

    public GameObject PlayerInside;//gets set when the player enters

    private void Awake()
    {
        r = GetComponent<Rigidbody>();
    }
    void Start()
    {
        foreach(Wheel wheel in Wheels)//we'll store the wheel quaternions
        {
            WheelQuaternions.Add(wheel.Model.transform.rotation);
        }

        CurWeapon = Weapons[0];//initiate the first weapon for shooting
    }

    private void Update()
    {
        if (photonView.isMine)
            Local();
        else
            Remote();
    }

    public void Local()//local control
    {
        r.constraints = RigidbodyConstraints.None;//unlock the rigidbody constraints
        //Center of mass
        GetComponent<Rigidbody>().centerOfMass = CenterOfMass;
        if (RestrictSpeed && GetComponent<Rigidbody>().velocity.magnitude > mMaxSpeed)
        {//keeping the speed at constant so the vehicle won't get crazy
            GetComponent<Rigidbody>().velocity = (GetComponent<Rigidbody>().velocity.normalized * mMaxSpeed);
        }
        if (!IsBeingDriven)//if we're not driving, simply ignore everything below here
            return;

        EnterTimer += Time.deltaTime;

        GameResources.instance.CursorLocked = false;//we unlock the cursor since we're in vehicle

        for (int i = 0; i < Wheels.Count; i++)//for each wheel
        {
            if (Wheels[i].HasTraction)
            {
                if (Input.GetAxisRaw("Vertical") != 0)//moving the vehicle
                {
                    Wheels[i].collider.motorTorque = Input.GetAxis("Vertical") * mAccelerationTorque;
                    Wheels[i].collider.brakeTorque = 0;
                }
                else
                {
                    Wheels[i].collider.motorTorque = 0;
                    Wheels[i].collider.brakeTorque = mBrakeForce;//applying brakes until the vehicle stops
                }
            }
            else
            {//wheels without traction will turn the vehicle
                Wheels[i].collider.steerAngle = Input.GetAxis("Horizontal") * mSteerForce;
            }

            //matching collider to a proper model

            Quaternion quat = Quaternion.identity;
            Vector3 vec = Vector3.zero;

            Wheels[i].collider.GetWorldPose(out vec, out quat);

            Wheels[i].Model.transform.position = vec;
            Wheels[i].Model.transform.rotation = quat;
        }

        if (Input.GetKeyDown(KeyCode.E) && EnterTimer >= 0.5f)//allow vehicle exit
        {
            ExitVehicle();
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);//we'll cast from the mouse position to see where are we aiming
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity))//if we hit anything
        {
            Quaternion quat = Quaternion.LookRotation(hit.point - turret.transform.position);//storing the rotation that we need to turn the turrent at
            quat.eulerAngles = new Vector3(0, quat.eulerAngles.y, quat.eulerAngles.z);//clamping up and down
            turret.transform.rotation = Quaternion.Lerp(turret.transform.rotation, quat, 5f * Time.deltaTime);//turning at 5f speed
            lastHitPoint = hit.point;//storing the point we're aiming at so our bullets can accurately hit the point every frame, where projectile spawning is instant
            CanShoot = true;//we can shoot
        }
        else
        {
            CanShoot = false;//we cant shoot
        }

        for (int i = 0; i < Weapons.Count; i++)//for each weapon
        {
            if (Input.GetKeyDown((i + 1).ToString()) && CurrentWeapon != i)// equip weapon based on the i inde
            {
                if (Weapons[i] != null)
                {
                    CurWeapon = Weapons[i];
                    CurrentWeapon = i;
                }
            }
        }

        if (CanShoot && Input.GetMouseButton(0))//we can shoot and the button is held
        {
            timer += Time.deltaTime;
            if (timer >= CurWeapon.Cooldown)//shoot
            {
                if (!CurWeapon.InstantiateOverNetwork)//instantiate locally
                {
                    IsShooting = true;
                    for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                    {
                        GameObject bullet = Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, CurWeapon.ShootPos[i].rotation);
                        Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                        if (bullet.GetComponent<Bullet>() != null)
                            bullet.GetComponent<Bullet>().doDamage = true;//this is a security check, we don't want to punish clients that spawn fake bullets for no damage
                    }
                }
                else//instantiate on the network
                {
                    IsShooting = false;
                    for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                    {
                        GameObject bullet = PhotonNetwork.Instantiate(CurWeapon.Projectile.name, CurWeapon.ShootPos[i].position, Quaternion.LookRotation(lastHitPoint - CurWeapon.ShootPos[i].position), 0);
                        if (bullet.GetComponent<Bullet>() != null)
                            bullet.GetComponent<Bullet>().doDamage = true;//this is a security check, we don't want to punish clients that spawn fake bullets for no damage
                    }
                }
                timer = 0;
            }
        }
        else
        {
            IsShooting = false;
        }
    }

    private Vector3 remotePos;
    private Vector3 remoteVel;
    private Quaternion remoteRot;
    private Quaternion turretRot;

    private bool CanShoot = false;//bool that tells if we managed to hit anything via our raycast before shooting
    private float timer = 0;//default timer
    private float EnterTimer = 0;//how long we been in
    private Vector3 lastHitPoint;//the last point we hit
    private bool IsShooting = false;//repeat shooting onto the network
    private int CurrentWeapon = 0;//current weapon we are using

    public void Remote()
    {
        r.constraints = RigidbodyConstraints.FreezeAll;
        //interpolate our values over the network as well as the turret
        CurWeapon = Weapons[CurrentWeapon];
        if (IsBeingDriven)
        {
            transform.position = Vector3.Lerp(transform.position, remotePos, 5f * Time.deltaTime);
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5f * Time.deltaTime);
            turret.rotation = Quaternion.Lerp(turret.rotation, turretRot, 5f * Time.deltaTime);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, remotePos, 5f * Time.deltaTime);
            r.velocity = remoteVel;
            transform.rotation = Quaternion.Lerp(transform.rotation, remoteRot, 5f * Time.deltaTime);
        }

        for (int i = 0; i < WheelQuaternions.Count; i++)//applying the wheel quaternions into wheels
        {
            Wheels[i].Model.transform.rotation = WheelQuaternions[i];//applying wheels
        }

        if (IsShooting)//we're being told via our internet that we're shooting
        {
            if (!CurWeapon.InstantiateOverNetwork)//we're only gonna spawn the projectiles ourselves if we DON'T CurWeapon.InstantiateOverNetwork
            {
                timer += Time.deltaTime;
                if (timer >= CurWeapon.Cooldown)//shoot
                {
                    for (int i = 0; i < CurWeapon.ShootPos.Length; i++)
                    {
                        GameObject bullet = Instantiate(CurWeapon.Projectile, CurWeapon.ShootPos[i].position, CurWeapon.ShootPos[i].rotation);//spawning the bullets
                        Audio.instance.PlaySound(CurWeapon.clip, 0.5f, CurWeapon.ShootPos[i].position);
                        timer = 0;//resetting timer
                    }
                }
            }
        }
    }

    #region Vehicle Control

    public void EnterVehicle()
    {
        VehicleDetector.instance.CurrentVehicle = transform;
        VehicleDetector.instance.mode = CameraMode.VehicleChase;//put the player inside the camera view and fixcate on the vehicleview
        IsBeingDriven = true;
        GameResources.instance.CursorLocked = false;//we unlock the cursor since we're in vehicle

        AmmoDisplay.instance.CurrentVehicle = gameObject;//say to the display that we're controling vehicle
        AmmoDisplay.instance.mode = AmmoDisplayMode.Vehicle;

        EnterTimer = 0f;

        Settings.instance.Sensitivity = 0f;
    }
    public void ExitVehicle()
    {
        if (photonView.isMine)//only the local player can bow out
        {
            VehicleDetector.instance.mode = CameraMode.FPS;//put the player back to normal camera
            VehicleDetector.instance.transform.localPosition = VehicleDetector.instance.OriginalPos;//move the camera back to original position
            VehicleDetector.instance.controller.enabled = true;//enable controller back
            VehicleDetector.instance.controller.gameObject.transform.position = transform.position + Vector3.up * 2f - transform.right * 5f;//moving the player position slightly from where we're at now
            VehicleDetector.instance.transform.rotation = VehicleDetector.instance.controller.transform.rotation;//sync view with player

            IsBeingDriven = false;

            VehicleDetector.instance.transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("TeleportPosition", PhotonTargets.OthersBuffered, transform.position + Vector3.up * 2f - transform.right * 5f);

            GameResources.instance.CursorLocked = true;//lock the cursor back

            PlayerInside = null;//no one inside

            AmmoDisplay.instance.CurrentVehicle = null;//say to the display that we're not controling vehicle anymore
            AmmoDisplay.instance.mode = AmmoDisplayMode.Player;

            Debug.Log("Exitted Vehicle");

            Settings.instance.Sensitivity = Settings.instance.OriginalSensitivity;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + CenterOfMass, 1f);
    }

    #endregion

    #region Photon Networking
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(IsBeingDriven);
            stream.SendNext(transform.position);
            stream.SendNext(r.velocity);
            stream.SendNext(transform.rotation);
            stream.SendNext(turret.transform.rotation);

            for (int i = 0; i < WheelQuaternions.Count; i++)
            {
                stream.SendNext(Wheels[i].Model.transform.rotation);
            }

            stream.SendNext(IsShooting);
            stream.SendNext(CurrentWeapon);
        }
        else
        {
            IsBeingDriven = (bool)stream.ReceiveNext();
            remotePos = (Vector3)stream.ReceiveNext();
            remoteVel = (Vector3)stream.ReceiveNext();
            remoteRot = (Quaternion)stream.ReceiveNext();
            turretRot = (Quaternion)stream.ReceiveNext();

            for (int i = 0; i < WheelQuaternions.Count; i++)
            {
                WheelQuaternions[i] = (Quaternion)stream.ReceiveNext();
            }

            IsShooting = (bool)stream.ReceiveNext();
            int receivedWeapon = (int)stream.ReceiveNext();
            if (receivedWeapon >= 0 && receivedWeapon < Weapons.Count)
                CurrentWeapon = receivedWeapon;
        }
    }
    #endregion
}

[System.Serializable]
public class Wheel
{
    public WheelCollider collider;
    public GameObject Model;
    public bool HasTraction;
}
