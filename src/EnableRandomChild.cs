/*
 * On awake, activates one child picked at random; the integer Range excludes childCount.
 */
using UnityEngine;

public class EnableRandomChild : MonoBehaviour
{
	void Awake ()
	{
		transform.GetChild(Random.Range(0,transform.childCount)).gameObject.SetActive(true);
	}
}
