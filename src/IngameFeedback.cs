/*
 * Shows a message panel for a set time: ShowFeedback stores the text and duration, and Update
 * counts down and hides the image and text at zero.
 */
using UnityEngine;

public class IngameFeedback : MonoBehaviour {

	public static IngameFeedback instance;

	private float timer;
	private string msg;

	void Awake() {
		instance = this;
	}

	void Update() {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			GetComponent<UnityEngine.UI.Image>().enabled = false;
			GetComponentInChildren<UnityEngine.UI.Text>().enabled  = false;
			timer = 0;
		} else {
			GetComponent<UnityEngine.UI.Image>().enabled = true;
			GetComponentInChildren<UnityEngine.UI.Text>().enabled  = true;
			GetComponentInChildren<UnityEngine.UI.Text>().text = msg;
		}
	}

	/// <summary>
	/// A new call replaces any message still showing.
	/// </summary>
	public void ShowFeedback (string msg, float duration) {
		this.msg = msg;
		timer = duration;
	}

	public void CloseFeedback () {
		timer = 0;
	}

}
