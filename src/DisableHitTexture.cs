/*
 * Deactivates its object lifeTime seconds after every enable, so a reused hit effect hides itself
 * again.
 */
using System.Collections;
using UnityEngine;

public class DisableHitTexture : MonoBehaviour
{
    public float lifeTime = 0.2f;

    private void OnEnable()
    {
        StartCoroutine(Disable());
    }

    private IEnumerator Disable()
    {
        yield return new WaitForSeconds(lifeTime);
        gameObject.SetActive(false);
    }
}
