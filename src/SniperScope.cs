/*
 * While the sibling WeaponScript reports aimed, draws the scope texture across the full screen
 * height and hides the listed objects; otherwise it shows them. OnGUI runs more than once per
 * frame, so the SetActive calls repeat.
 */
using UnityEngine;

[AddComponentMenu ("FPS system/Weapon System/SniperScope")]
public class SniperScope : MonoBehaviour
{
	public Texture2D scopeTexture;
	public GameObject[] objectsToDeactivate;
	
	WeaponScript weapScript;
	
	void Awake()
	{
		weapScript = gameObject.GetComponent<WeaponScript>();
	}
	
	void OnGUI()
	{
		if (weapScript.aimed) 
		{
			// The width is 1.8 × screen height, centred: on 1920×1080 it is 1944 wide at x = -12,
			// and y is always 0.
			GUI.DrawTexture(new Rect(Screen.width / 2 - Screen.height * 1.8f / 2, (Screen.height / 2 - Screen.height / 2), Screen.height * 1.8f, Screen.height), scopeTexture);
			for (int i = 0; i < objectsToDeactivate.Length; i++)
				objectsToDeactivate[i].SetActive (false);
		}
        else
		{
			for (int i = 0; i < objectsToDeactivate.Length; i++)
				objectsToDeactivate[i].SetActive (true);
		}
	}
}
