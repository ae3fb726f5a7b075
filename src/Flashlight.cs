/*
 * Toggles a light with the G key and plays the on/off clip through the required AudioSource on
 * every toggle; Start applies the initial turnOn state without sound.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class Flashlight : MonoBehaviour
{
	public bool turnOn;
	
	public Light flashLight;
	
	public AudioClip OnOffAudio;
	
	void Start()
	{
		if (turnOn == true)
		{
			flashLight.enabled = true;
		} 
		else 
		{
			flashLight.enabled = false;
		}
	}
	
	void Update() 
	{	
		if (Input.GetKeyDown (KeyCode.G)) 
		{
			turnOn = !turnOn;
			
			flashLightOnOff();
		}
	}
	
	void flashLightOnOff()
	{
		GetComponent<AudioSource>().clip = OnOffAudio;
		GetComponent<AudioSource>().Play ();
		if (turnOn == true)
		{
			flashLight.enabled = true;
		}
		else 
		{
			flashLight.enabled = false;
		}
	}
}
