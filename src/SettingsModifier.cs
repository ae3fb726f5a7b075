/*
 * Routes pointer events on a settings button to Settings.instance according to type. Clicks step
 * the quality level, set the keyboard style or save the slider value as sensitivity. For the
 * sensitivity type, entering and leaving the control also save the slider value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class SettingsModifier : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
{
	public SettingsModifierType type;

	public void OnPointerClick(PointerEventData data){
		switch(type){
		case SettingsModifierType.PrevQual:
			Settings.instance.SetPreviousQualityLevel();
			break;
		case SettingsModifierType.NextQual:
			Settings.instance.SetNextQualityLevel();
			break;
		case SettingsModifierType.SetSensitivity:
			// Needs a Slider on this object; the attribute only guarantees a Button.
			Settings.instance.UpdateSensitivity(GetComponent<Slider>().value);
			break;
		case SettingsModifierType.SetStyleWASD:
			Settings.instance.UpdateKeyboardStyle(KeyboardStyle.wasd);
			break;
		case SettingsModifierType.SetStyleZQSD:
			Settings.instance.UpdateKeyboardStyle(KeyboardStyle.zqsd);
			break;	
		}
	}

	public void OnPointerExit(PointerEventData data){
		// Saving again on exit means a slider value changed by dragging is stored once the pointer
		// leaves.
		switch(type){
		case SettingsModifierType.SetSensitivity:
			Settings.instance.UpdateSensitivity(GetComponent<Slider>().value);
			break;
		}
	}

	public void OnPointerEnter(PointerEventData data){
		switch(type){
		case SettingsModifierType.SetSensitivity:
			Settings.instance.UpdateSensitivity(GetComponent<Slider>().value);
			break;
		}
	}




}
