/*
 * Writes a slider value, given as a fraction, into the sibling Text as a whole percentage.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour
{
	/// <summary>Just updates the current UI value with the value of the slider.</summary>
	public void UpdateLabel(float value)
	{
		var uiText = GetComponent<Text>();
		if(uiText != null)
		{
			// For example, 0.456 becomes 45.6, which rounds to 46 and shows as "46%".
			uiText.text = Mathf.RoundToInt(value * 100).ToString() + "%";
		}
	}
}
