/*
 * Routes vehicle damage through a buffered RPC so every client, including the caller, subtracts
 * the same amount from its own Health copy; at zero or below it kills any recorded occupant of a
 * car or helicopter, tells the originating spawn point, and destroys the vehicle over the network.
 */
using UnityEngine;

public class VehicleDamage : Photon.MonoBehaviour
{
    public float Health = 100f;//vehicle health

    public void ApplyDamage(float damage)
    {
        // AllBuffered also replays each hit to clients that join later, so their Health ends up
        // matching.
        photonView.RPC("GetVehicleDamage", PhotonTargets.AllBuffered, damage);
    }

    [PunRPC]
    public void GetVehicleDamage(float damage)
    {
        Health -= damage;
        if(Health <= 0)
        {
            VehicleBehaviour b = GetComponent<VehicleBehaviour>();
            HelicopterBehaviour h = GetComponent<HelicopterBehaviour>();

            if (b != null)
            {
                if(b.PlayerInside != null)
                {
                    b.PlayerInside.GetComponent<PlayerDamage>().TotalDamage(10000);//destroy the player in vehicle
                }
                if (b.origin != null)
                {
                    b.origin.NotifyVehicleDestroyed();
                }
            }
            if (h != null)
            {
                if (h.PlayerInside != null)
                {
                    h.PlayerInside.GetComponent<PlayerDamage>().TotalDamage(10000);//destroy the player in vehicle
                }
                if (h.origin != null)
                {
                    h.origin.NotifyVehicleDestroyed();
                }
            }
            PhotonNetwork.Destroy(gameObject);//destroy the vehicle
        }
    }
}
