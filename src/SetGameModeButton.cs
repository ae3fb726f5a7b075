/*
 * Menu button that picks a game mode. A click stores ModeToSet in ConnectMenu, switches which
 * AI-count and max-player controls the lobby shows, and saves the mode to PlayerPrefs as LastMode.
 * On Start, the button whose mode matches the saved LastMode marks itself selected and replays its
 * own click, restoring the previous lobby setup.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(MenuButton))]
public class SetGameModeButton : MonoBehaviour, IPointerClickHandler {
	public string ModeToSet = "TDM";
	public void Start(){
		// With no saved mode, SetSelectedOnStart keeps whatever value it already had.
		if(PlayerPrefs.HasKey("LastMode")){
			if(PlayerPrefs.GetString("LastMode") == ModeToSet){
				GetComponent<MenuButton>().SetSelectedOnStart = true;
				// Passes a newly built pointer event, whose data the click handler does not read.
				OnPointerClick(new PointerEventData(EventSystem.current));
			}else{
				GetComponent<MenuButton>().SetSelectedOnStart = false;
			}
		}
	}

	public void OnPointerClick(PointerEventData data){
		ConnectMenu.instance.gameMode 		= ModeToSet;
		// DM and TDM show the second AI option and the normal max-players control.
		if(ModeToSet == "DM" || ModeToSet == "TDM"){
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(true);
			LobbyInterface.instance.MaxAiOption3.SetActive(false);
			LobbyInterface.instance.MaxPlayers.gameObject.SetActive(true);
			LobbyInterface.instance.youvsbotMaxPlayers.gameObject.SetActive(false);
		}else if(ModeToSet == "YouVsBots"){
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(false);
			LobbyInterface.instance.MaxAiOption3.SetActive(true);
			LobbyInterface.instance.youvsbotMaxPlayers.gameObject.SetActive(true);
			LobbyInterface.instance.MaxPlayers.gameObject.SetActive(false);

		}else{
			LobbyInterface.instance.MaxAiOption.SetActive(false);
			LobbyInterface.instance.MaxAiOption2.SetActive(true);
			LobbyInterface.instance.MaxAiOption3.SetActive(false);
			LobbyInterface.instance.MaxPlayers.gameObject.SetActive(true);
			LobbyInterface.instance.youvsbotMaxPlayers.gameObject.SetActive(false);

		}
		PlayerPrefs.SetString("LastMode",ModeToSet);

	}
}
