using UnityEngine;

// A ladder's trigger: latches a LadderPlayer that enters it; it is climbed along the ladder's up.
public class Ladder : MonoBehaviour {
	public Vector3 ClimbDirection() {
		return transform.up;
	}

	void OnTriggerEnter(Collider other) {
		LadderPlayer climber = other.GetComponentInParent<LadderPlayer>();
		if (climber && climber.enabled) {
			climber.LatchLadder(this);
		}
	}
}
