/*
 * Plays sniper viewmodel clips by name on the sibling Animation component. It offers a restartable
 * fire clip, take-in and take-out clips, and a three-part reload queued behind whatever is already
 * playing. Awake starts the idle clip, loops it and the reload clips, and plays fire, take-in and
 * take-out once.
 */
using UnityEngine;

public class SniperAnimation : MonoBehaviour
{
	public string Idle = "Idle";
	
	public string ReloadBegin = "Reload_1_3";
	public string ReloadMiddle = "Reload_2_3";
	public string ReloadEnd = "Reload_3_3";

	public string Shoot = "Fire";
	public string TakeIn = "TakeIn";
	public string TakeOut = "TakeOut";
	
	public float FireAnimationSpeed = 1.0f;
	public float TakeInOutSpeed = 1.0f;

	public float ReloadMiddleRepeat = 4.0f;

	string PlayThis;

	FPScontroller motor;
	
	GameObject player;
	
	void Awake()
	{
		GetComponent<Animation>().Play (Idle);
		
		GetComponent<Animation>()[Idle].wrapMode = WrapMode.Loop;

		GetComponent<Animation>()[ReloadBegin].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()[ReloadMiddle].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()[ReloadEnd].wrapMode = WrapMode.Loop;

		GetComponent<Animation>()[Shoot].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[TakeIn].wrapMode = WrapMode.Once;
		GetComponent<Animation>()[TakeOut].wrapMode = WrapMode.Once;
	}
	
	public void Fire()
	{
		// Rewinding first makes a quick second shot restart the clip instead of carrying on from
		// where it was.
		GetComponent<Animation>().Rewind (Shoot);
		GetComponent<Animation>()[Shoot].speed = FireAnimationSpeed;
		GetComponent<Animation>().Play (Shoot);
	}

	public void Reloading(float reloadTime)
	{
		// Total reload length is begin + middle × ReloadMiddleRepeat + end. With begin 1 s, middle
		// 0.5 s, four repeats and end 1 s that is 4 s; for a 2 s reload the ratio is 2, so begin
		// and end play at speed 1 and each middle at about 1.43.
		var reloadFullAnimTime = GetComponent<Animation>()[ReloadBegin].clip.length + GetComponent<Animation>()[ReloadMiddle].clip.length * ReloadMiddleRepeat + GetComponent<Animation>()[ReloadEnd].clip.length;

		var state = GetComponent<Animation>().CrossFadeQueued(ReloadBegin);

		state.speed = reloadFullAnimTime / reloadTime / 2.0f;


		// The loop compares against a float, so a repeat of 2.5 queues three middle clips while
		// the length sum above counts 2.5.
		for(int i = 0; i < ReloadMiddleRepeat; i++)
		{
			var state1 =GetComponent<Animation>().CrossFadeQueued(ReloadMiddle);

			state1.speed = reloadFullAnimTime / reloadTime / 1.4f;
		}

		 var state2 = GetComponent<Animation>().CrossFadeQueued(ReloadEnd);

		state2.speed = reloadFullAnimTime / reloadTime / 2.0f;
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
