/*
 * Destroys its GameObject destroyAfter seconds after Start runs, 15 by default.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
    public float destroyAfter = 15;

    void Start()
    {
        Destroy(this.gameObject, destroyAfter);
    }
}
