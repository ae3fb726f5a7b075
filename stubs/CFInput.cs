// Stands in for the touch-input plugin's CFInput class: here it passes every query on to UnityEngine.Input.
using UnityEngine;

public static class CFInput {
	public static bool GetKeyDown(KeyCode key) { return Input.GetKeyDown(key); }
	public static bool GetKey(KeyCode key) { return Input.GetKey(key); }
	public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
}
