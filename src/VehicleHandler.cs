using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VehicleSpawnPoint
{
    public Transform point;
    public bool IsBusy;
}
public class VehicleHandler : MonoBehaviour
{
    public static VehicleHandler instance;

    public List<VehicleSpawnPoint> SpawnPoints = new List<VehicleSpawnPoint>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (PhotonNetwork.isMasterClient)
        {
            InitializeSpawner();
        }
    }

    public void InitializeSpawner()
    {
        foreach(VehicleSpawnPoint sp in SpawnPoints)//spawns all vehicles, this should be done only by master
        {
            sp.point.GetComponent<VehicleSpawn>().Spawn();
            sp.IsBusy = true;
        }
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < SpawnPoints.Count; i++)
        {
            Gizmos.color = Color.yellow;//visualizing the spawn points in the editor
            Gizmos.DrawWireSphere(SpawnPoints[i].point.position, 1f);
            Gizmos.DrawLine(SpawnPoints[i].point.position, SpawnPoints[i].point.position + Vector3.up * 5);
        }
    }
}

public class VehicleSpawn : MonoBehaviour
{
    public GameObject VehicleToSpawn;
    public float TimeToRespawnAfterDestroy = 10f;
    float timer = 0;
    bool Destroyed = false;
    public void Spawn()
    {
        GameObject vehicle = PhotonNetwork.Instantiate(VehicleToSpawn.name, transform.position, transform.rotation, 0);//spawn our vehicle
        VehicleBehaviour v = vehicle.GetComponent<VehicleBehaviour>();//try to get vehicle behaviour component
        HelicopterBehaviour h = vehicle.GetComponent<HelicopterBehaviour>();//try to get helicopter behaviour component

        if (v != null)//if the vehicle had the component
            v.origin = GetComponent<VehicleSpawn>();//then we need to set this script to return the vehicle back later

        if (h != null)//if the vehicle had the component
            h.origin = GetComponent<VehicleSpawn>();//then we need to set this script to return the vehicle back later
    }

    void Update()
    {
        if (Destroyed)
        {
            timer += Time.deltaTime;
            if (timer >= TimeToRespawnAfterDestroy)
            {
                Spawn();
                Destroyed = false;
                timer = 0;
            }
        }
    }

    public void NotifyVehicleDestroyed()
    {
        if (PhotonNetwork.isMasterClient)//finally a host can look at something
        {
            Debug.Log("A vehicle was destroyed");
            timer = 0;
            Destroyed = true;
        }
    }
}
