/*
 * Serializable settings for one named animation clip, including its wrap mode and playback speed.
 */
using UnityEngine;

[System.Serializable]
public class Clip {
	public string name;
	public AnimationClip animationClip;
	public WrapMode wrapMode;
	public float speed;
}
