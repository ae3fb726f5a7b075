/*
 * Spins the object one degree about its Z axis each frame, so the spin speed follows the frame
 * rate.
 */
using UnityEngine;

public class ReloadingSpriteBehaviour : MonoBehaviour
{
	void Update ()
    {
        transform.Rotate(Vector3.forward * 1f);
	}
}
