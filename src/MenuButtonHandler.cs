/*
 * Keeps one selected MenuButton per kind through the static instance: SetButton unselects and
 * drops the recorded entry of the clicked button's kind, then selects the clicked button and
 * records it in its place.
 */
using UnityEngine;
using System.Collections.Generic;


public class MenuButtonHandler : MonoBehaviour 	{
	public static MenuButtonHandler instance;
	public List<MenuButtonProperty> ActiveButtons = new List<MenuButtonProperty>();

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Clicking the button that is already selected unselects it and then selects it again, so it
	/// ends selected.
	/// </summary>
	public void SetButton(MenuButton origin){
		//Find existing same kind
		MenuButtonProperty found = ActiveButtons.Find(b => b.kind == origin.kind);
		ActiveButtons.Remove(found);
		if(found != null && found.button != null){
			found.button.SetButtonUnSelected();	
		}else{
			Debug.Log("No existing buttons of the same kind found during lookup");
		}
		MenuButtonProperty prop = new MenuButtonProperty();
		prop.kind = origin.kind;
		prop.button = origin;
		prop.button.SetButtonSelected();
		ActiveButtons.Add(prop);
	}
}

[System.Serializable]
public class MenuButtonProperty{
	public string kind;
	public MenuButton button;
}
