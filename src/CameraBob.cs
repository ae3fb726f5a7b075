using UnityEngine;

// Bobs this object up and down while its player walks on the ground. VehicleDetector turns it off
// in a vehicle; turned off, it goes back to its rest position.
public class CameraBob : MonoBehaviour {
	public float bobSpeed = 10f;
	public float bobAmount = 0.05f;

	private Vector3 restPosition;
	private float phase;
	private CharacterController controller;

	void Awake() {
		restPosition = transform.localPosition;
		controller = GetComponentInParent<CharacterController>();
	}

	void Update() {
		Vector3 v = controller ? controller.velocity : Vector3.zero;
		if (controller && controller.isGrounded && new Vector3(v.x, 0, v.z).magnitude > 0.1f) {
			phase += bobSpeed * Time.deltaTime;
		} else {
			phase = 0;
		}
		transform.localPosition = restPosition + Vector3.up * Mathf.Sin(phase) * bobAmount;
	}

	void OnDisable() {
		transform.localPosition = restPosition;
	}
}
