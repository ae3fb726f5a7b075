/*
 * Keeps the list of live player objects for the survival mode. MultiplayerWaveManager reads its
 * count for the survivors text and when the master client changes. PlayerSpawned enables the
 * component and adds each player only once; PlayerDied removes one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaveHumanSpectatorManager : MonoBehaviour
{

    /// <summary>
    /// Set on the first spawn and not cleared here.
    /// </summary>
    public bool happendAtleastOnce = false;
    public List<GameObject> players = new List<GameObject>(0);
    public GameObject HUD;

    GameObject curCam;

    public int curPlayer = 0;
    public static WaveHumanSpectatorManager instance;


    void Awake()
    {
        instance = this;
    }
    public void PlayerSpawned(GameObject player)
    {
        enabled = true;
        happendAtleastOnce = true;
        if (players.Contains(player) == false)
        {
            players.Add(player);
        }
    }
    public void PlayerDied(GameObject g)
    {

        // Also prunes entries whose objects were destroyed, which compare equal to null in Unity.
        // i-- rechecks the slot that the next item moved into.
        players.Remove(g);
        for (int i = 0; i < players.Count; i++)
        {
            if (!players[i])
            {
                players.RemoveAt(i);
                i--;
            }
        }


    }
    void Update()
    {
        // Returns early when the room's GameMode is TDM, DM or YouVsBots.
        if (PhotonNetwork.room != null)
            if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM" ||
                (string)PhotonNetwork.room.customProperties["GameMode"] == "DM" ||
                (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                return;


    }
}
