/*
 * Clip settings plus the time, in seconds, taken to perform the attack.
 */
using UnityEngine;

[System.Serializable]
public class AttackClip : Clip 
{
	public float secondsToDoAttack;
}
