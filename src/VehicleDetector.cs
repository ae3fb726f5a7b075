using UnityEngine;
using System.Collections.Generic;

public class VehicleDetector : MonoBehaviour
{
    public static VehicleDetector instance;
    [HideInInspector]
    public Vector3 OriginalPos;//restoring transform position
    [HideInInspector]
    public Quaternion OriginalRot;
    float maxInteractDistance = 5f;//the max distance which you can interact with vehicles, etc
    CameraBob camBob;//bob script
    [HideInInspector]
    public CharacterController controller;//player controller
    public List<GameObject> ObjectsToDisableWhenUsingVehicle;
    public CameraMode mode = CameraMode.FPS;
    public Transform CurrentVehicle;
    public float VerticalOffset = 7f;
    public float ChaseDistance = 5f;

    void Awake()
    {
        OriginalPos = transform.localPosition;
        camBob = GetComponentInChildren<CameraBob>();
        controller = GetComponentInParent<CharacterController>();
        instance = this;
    }

    void Update()
    {
        if (mode == CameraMode.FPS)
        {
            camBob.enabled = true;
            for (int i = 0; i < ObjectsToDisableWhenUsingVehicle.Count; i++)
            {
                if (ObjectsToDisableWhenUsingVehicle[i].activeInHierarchy == false)
                    ObjectsToDisableWhenUsingVehicle[i].SetActive(true);
            }

            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit, maxInteractDistance))//detect vehicles
            {
                if (hit.collider.GetComponentInParent<DemoRequirement>() == null)
                {
                    
                    LevelRequirement l = hit.collider.GetComponentInParent<LevelRequirement>();

                    if (l == null)
                        {
                        var V = hit.collider.GetComponentInParent<VehicleBehaviour>();
                        var H = hit.collider.GetComponentInParent<HelicopterBehaviour>();//checking the type of the vehicle

                        if (V != null)
                        {

                            IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
                            if (Input.GetKeyDown(KeyCode.E))
                            {
                                if (V.photonView.isMine)//only the owner can enter, otherwise request ownership
                                {
                                    Debug.Log("Entering Vehicle");
                                    V.EnterVehicle();//telling vehicle that we're going in

                                    transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);//set entered properties
                                    V.PlayerInside = transform.root.gameObject;//set the player inside the vehicle info
                                    controller.enabled = false;//disabling our controller so there wont be exceptions while driving the vehicle

                                    OriginalRot = transform.rotation;//saving the rotation we needed when we're entering
                                }
                                else
                                {
                                    V.photonView.RequestOwnership();
                                }
                            }
                        }
                        else if (H != null)
                        {
                            if (H.IsBeingDriven == false)
                            {
                                IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
                                if (Input.GetKeyDown(KeyCode.E))
                                {
                                    if (H.photonView.isMine)
                                    {
                                        Debug.Log("Entering Vehicle");
                                        hit.collider.GetComponentInParent<HelicopterBehaviour>().EnterVehicle();

                                        transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);//set entered properties
                                        H.PlayerInside = transform.root.gameObject;//set the player inside the vehicle info
                                        controller.enabled = false;//disabling our controller so there wont be exceptions while driving the vehicle

                                        OriginalRot = transform.rotation;//saving the rotation we needed when we're entering
                                    }
                                    else
                                    {
                                        H.photonView.RequestOwnership();
                                    }
                                }
                            }
                        else
                        {
                            IngameFeedback.instance.CloseFeedback();
                        }
                        }
                        else
                        {
                            IngameFeedback.instance.CloseFeedback();
                        }
                    }
                    else
                    {
                        if (AccountUtility.IsEnoughLevel(Authentication.instance.MyAccount, l.Level))
                        {
                            var V2 = hit.collider.GetComponentInParent<VehicleBehaviour>();
                            var H2 = hit.collider.GetComponentInParent<HelicopterBehaviour>();//checking the type of the vehicle

                            if (V2 != null)
                            {

                                IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
                                if (Input.GetKeyDown(KeyCode.E))
                                {
                                    if (V2.photonView.isMine)//only the owner can enter, otherwise request ownership
                                    {
                                        Debug.Log("Entering Vehicle");
                                        V2.EnterVehicle();//telling vehicle that we're going in

                                        transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);//set entered properties
                                        V2.PlayerInside = transform.root.gameObject;//set the player inside the vehicle info
                                        controller.enabled = false;//disabling our controller so there wont be exceptions while driving the vehicle

                                        OriginalRot = transform.rotation;//saving the rotation we needed when we're entering
                                    }
                                    else
                                    {
                                        V2.photonView.RequestOwnership();
                                    }
                                }
                            }
                            else if (H2 != null)
                            {
                                if (H2.IsBeingDriven == false)
                                {
                                    IngameFeedback.instance.ShowFeedback("[E] To Enter", 1f);
                                    if (Input.GetKeyDown(KeyCode.E))
                                    {
                                        if (H2.photonView.isMine)
                                        {
                                            Debug.Log("Entering Vehicle");
                                            hit.collider.GetComponentInParent<HelicopterBehaviour>().EnterVehicle();

                                            transform.GetComponentInParent<PlayerNetworkController>().photonView.RPC("SetOnVehicle", PhotonTargets.OthersBuffered);//set entered properties
                                            H2.PlayerInside = transform.root.gameObject;//set the player inside the vehicle info
                                            controller.enabled = false;//disabling our controller so there wont be exceptions while driving the vehicle

                                            OriginalRot = transform.rotation;//saving the rotation we needed when we're entering
                                        }
                                        else
                                        {
                                            H2.photonView.RequestOwnership();
                                        }
                                    }
                                }
                                else
                                {
                                    IngameFeedback.instance.CloseFeedback();
                                }
                            }
                            else
                            {
                                IngameFeedback.instance.CloseFeedback();
                            }
                        }
                        else
                        {
                            IngameFeedback.instance.ShowFeedback("Cannot use until Rank " + l.Level, 1f);
                        }
                    }
                }
                else
                {
                    IngameFeedback.instance.ShowFeedback(hit.collider.GetComponentInParent<DemoRequirement>().Requirement, 1f);
                }
            }
        }
        else
        {
            camBob.enabled = false;
            for (int i = 0; i < ObjectsToDisableWhenUsingVehicle.Count; i++)
            {
                if (ObjectsToDisableWhenUsingVehicle[i].activeInHierarchy)
                    ObjectsToDisableWhenUsingVehicle[i].SetActive(false);
            }
            if (mode == CameraMode.VehicleChase)
            {
                Vector3 p = Vector3.zero;

                p = CurrentVehicle.position - CurrentVehicle.forward * ChaseDistance + Vector3.up * VerticalOffset;//position our camera behind the vehicle so we can observe

                transform.position = p;//feed the new position
                transform.rotation = Quaternion.LookRotation(CurrentVehicle.position + CurrentVehicle.forward * 5 + Vector3.up * 5 - transform.position);
            }
            else if (mode == CameraMode.HelicopterChase)
            {
                GameResources.instance.CursorLocked = false;//we unlock the cursor since we're in vehicle

                Vector3 p = Vector3.zero;

                p = CurrentVehicle.position - CurrentVehicle.forward * ChaseDistance + Vector3.up * VerticalOffset;//position our camera behind the vehicle so we can observe

                transform.position = p;
                transform.rotation = Quaternion.LookRotation(CurrentVehicle.position + CurrentVehicle.forward * 5 + Vector3.up * 5 - transform.position);
            }
        }
    }
}
