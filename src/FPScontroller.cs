/*
 * The player's motor. Walks with W/A/S/D, or Z/Q/S/D when Settings' keyboard style is zqsd, turns
 * the body with the mouse and tilts the camera, both times Settings.Sensitivity (a vehicle sets it
 * to 0), and falls under gravity through the CharacterController. It stands still while the match
 * menu is open and while the controller is off (in a vehicle); on a ladder LadderPlayer moves the
 * player instead (OnLadder / OffLadder).
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class FPScontroller : MonoBehaviour {
	public float walkSpeed = 6f;
	public float gravity = 20f;
	public float maxLookAngle = 80f;
	// The camera tilted up and down; the body turns left and right.
	public Transform cameraTransform;

	private CharacterController controller;
	private bool onLadder;
	private float fallSpeed;
	private float pitch;

	void Awake() {
		controller = GetComponent<CharacterController>();
		if (cameraTransform == null && GetComponentInChildren<Camera>(true)) {
			cameraTransform = GetComponentInChildren<Camera>(true).transform;
		}
	}

	void Update() {
		if (onLadder || !controller.enabled) {
			return;
		}
		bool paused = RoomMultiplayerMenu.instance && RoomMultiplayerMenu.instance.isPaused;
		bool zqsd = Settings.instance && Settings.instance.style == KeyboardStyle.zqsd;
		Vector3 input = Vector3.zero;
		if (!paused) {
			if (Input.GetKey(zqsd ? KeyCode.Z : KeyCode.W)) input.z += 1;
			if (Input.GetKey(KeyCode.S)) input.z -= 1;
			if (Input.GetKey(zqsd ? KeyCode.Q : KeyCode.A)) input.x -= 1;
			if (Input.GetKey(KeyCode.D)) input.x += 1;

			float sensitivity = Settings.instance ? Settings.instance.Sensitivity : 1f;
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivity, 0);
			pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * sensitivity, -maxLookAngle, maxLookAngle);
			if (cameraTransform) {
				cameraTransform.localRotation = Quaternion.Euler(pitch, 0, 0);
			}
		}

		Vector3 move = transform.TransformDirection(input.normalized) * walkSpeed;
		fallSpeed += gravity * Time.deltaTime;
		move.y = -fallSpeed;
		if ((controller.Move(move * Time.deltaTime) & CollisionFlags.Below) != 0) {
			fallSpeed = 0;
		}
	}

	// Sent by LadderPlayer: the ladder moves the player now.
	void OnLadder() {
		onLadder = true;
	}

	// Sent by LadderPlayer when the player lets go; the climb's upward speed carries on.
	void OffLadder(Vector3 ladderMovement) {
		onLadder = false;
		fallSpeed = -Mathf.Max(0, ladderMovement.y);
	}
}
