/*
 * Drives viewmodel clips by name on the sibling Animation component with a single reload clip.
 * Start plays idle and sets the component's default wrap mode to Loop, and each public method
 * rewinds and plays its clip at its own speed.
 */
using UnityEngine;

public class WeaponAnimation : MonoBehaviour
{
	public string Idle = "Idle";
	
	public string Reload = "Reload";
	public string Shoot = "Fire";
	public string TakeIn = "TakeIn";
	public string TakeOut = "TakeOut";
	
	public float FireAnimationSpeed = 1.0f;
	public float TakeInOutSpeed = 1.0f;
	
	string PlayThis;
	
	FPScontroller motor;
	
	GameObject player;
	
	void Start()
	{
		GetComponent<Animation>().Play (Idle);
		
		GetComponent<Animation>().wrapMode = WrapMode.Loop;
	}
	
	public void Fire()
	{
		GetComponent<Animation>().Rewind (Shoot);
		GetComponent<Animation>()[Shoot].speed = FireAnimationSpeed;
		GetComponent<Animation>().Play (Shoot);
	}
	
	public void Reloading(float reloadTime)
	{
		GetComponent<Animation>().Stop(Reload);
		// Dividing clip length by reloadTime makes the clip end with the reload: a 3 s clip for a
		// 1.5 s reload plays at speed 2. Stopping and rewinding first restarts it if a reload is
		// already showing.
		GetComponent<Animation>()[Reload].speed = GetComponent<Animation>()[Reload].clip.length / reloadTime;
		GetComponent<Animation>().Rewind (Reload);
		GetComponent<Animation>().Play (Reload);
	}
	
	public void takeIn()
	{
		GetComponent<Animation>().Rewind (TakeIn);
		GetComponent<Animation>()[TakeIn].speed = TakeInOutSpeed;
		GetComponent<Animation>()[TakeIn].time = 0.0f;
		GetComponent<Animation>().Play (TakeIn);
	}
	
	public void takeOut()
	{
		GetComponent<Animation>().Rewind (TakeOut);
		GetComponent<Animation>()[TakeOut].speed = TakeInOutSpeed;
		GetComponent<Animation>()[TakeOut].time = 0.0f;
		GetComponent<Animation>().Play (TakeOut);
	}
}
