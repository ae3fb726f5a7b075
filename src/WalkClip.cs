/*
 * Extends Clip with one serialized walkSpeed value, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class WalkClip : Clip
{
    public float walkSpeed;
}
