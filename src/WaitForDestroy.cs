/*
 * Removes its object after lifeTime. In a room the master client waits and then destroys a
 * networked object through PhotonNetwork. Offline, or with no PhotonView, a plain timed Destroy is
 * used, and other clients do nothing.
 */
using System.Collections;

using UnityEngine;

public class WaitForDestroy : MonoBehaviour
{
    public float lifeTime = 2.0f;

    IEnumerator Start()
    {
        if (PhotonNetwork.room != null && gameObject.GetPhotonView() && PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(lifeTime);
            PhotonNetwork.Destroy(gameObject.GetPhotonView());
        }
        else if(PhotonNetwork.room == null || !gameObject.GetPhotonView())
        {
            Destroy(gameObject, lifeTime);
        }
    }
}
