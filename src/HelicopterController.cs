/*
 * Flies the helicopter while HelicopterBehaviour says it is being driven: each physics step reads the
 * keys mapped to the PressedKeyCode values (keys[i] is the key of value i) and pushes its Rigidbody.
 * A hover force cancels gravity, the speed keys climb and sink, forward / back / left / right move it
 * along its own axes, drag slows it down and the turn keys yaw it.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class HelicopterController : MonoBehaviour {
	// SpeedUp, SpeedDown, Forward, Back, Left, Right, TurnLeft, TurnRight
	public KeyCode[] keys = { KeyCode.Space, KeyCode.LeftShift, KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow };
	public float liftForce = 10f;
	public float moveForce = 15f;
	public float turnSpeed = 60f;
	public float drag = 1f;

	private Rigidbody body;
	private HelicopterBehaviour behaviour;

	void Awake() {
		body = GetComponent<Rigidbody>();
		behaviour = GetComponent<HelicopterBehaviour>();
	}

	void FixedUpdate() {
		if (!behaviour || !behaviour.IsBeingDriven || !behaviour.photonView.isMine) {
			return;
		}
		float up = Axis(PressedKeyCode.SpeedUpPressed, PressedKeyCode.SpeedDownPressed);
		float forward = Axis(PressedKeyCode.ForwardPressed, PressedKeyCode.BackPressed);
		float right = Axis(PressedKeyCode.RightPressed, PressedKeyCode.LeftPressed);
		float turn = Axis(PressedKeyCode.TurnRightPressed, PressedKeyCode.TurnLeftPressed);

		Vector3 flat = new Vector3(transform.forward.x, 0, transform.forward.z).normalized;
		Vector3 side = new Vector3(transform.right.x, 0, transform.right.z).normalized;
		Vector3 hover = body.useGravity ? -Physics.gravity : Vector3.zero;
		Vector3 push = hover + Vector3.up * up * liftForce + (flat * forward + side * right) * moveForce - body.velocity * drag;
		body.AddForce(push, ForceMode.Acceleration);
		transform.Rotate(0, turn * turnSpeed * Time.deltaTime, 0);
	}

	float Axis(PressedKeyCode positive, PressedKeyCode negative) {
		return (Pressed(positive) ? 1f : 0f) - (Pressed(negative) ? 1f : 0f);
	}

	bool Pressed(PressedKeyCode code) {
		return (int)code < keys.Length && Input.GetKey(keys[(int)code]);
	}
}
