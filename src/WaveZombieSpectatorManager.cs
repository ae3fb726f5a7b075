/*
 * Keeps each client's list of spawned zombie objects. MultiplayerWaveManager's AiSpawned RPC
 * passes a view id, ZombieSpawned resolves it to the object, and ZombieDied removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveZombieSpectatorManager : MonoBehaviour
{
    public List<GameObject> players = new List<GameObject>(0);
    public GameObject HUD;

    GameObject curCam;

    public int curPlayer = 0;
    public static WaveZombieSpectatorManager instance;


    void Awake()
    {
        instance = this;
    }
    public void ZombieSpawned(int id)
    {
        // Any exception while resolving the id, such as no view with that id on this client, is
        // swallowed and nothing is added.
        try
        {
            players.Add(PhotonView.Find(id).gameObject);
        }
        catch
        {

        }
        
    }
    public void ZombieDied(GameObject g)
    {
        players.Remove(g);
        
    }
}
