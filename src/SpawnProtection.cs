/*
 * Colored overlay that jumps to the full ProtectionColor on GetHit, plays HitClip, then fades out.
 */
using UnityEngine;

public class SpawnProtection : MonoBehaviour {
	public string Team;
	public Color ProtectionColor = Color.red;
	private Color current;
	public AudioClip HitClip;

	// Use this for initialization
	void Start () {
		current = ProtectionColor;
		current.a = 0;
		GetComponent<Renderer>().material.color = current;
	}
	
	// Update is called once per frame
	void Update () {
		// Alpha drops by 5 per second, so a flash at alpha 1 fades in 0.2 seconds and then holds
		// at 0.
		current.a -= 5*Time.deltaTime;
		if(current.a <= 0){
			current.a = 0;
		}
		GetComponent<Renderer>().material.color = current;
		
	}

	public void GetHit(){
		// Restores the full color, including its alpha.
		current = ProtectionColor;
		Audio.instance.PlaySound(HitClip, 1, transform.position);
	}

}
