/*
 * A clickable UI button that sends each click, chosen by its ButtonAction value, to login,
 * authentication, region connection, lobby, in-game, team and settings handlers reached through
 * static instances. Awake records the starting scale and Image color. Start resets the button to
 * its unselected color and can register it as selected with MenuButtonHandler. Every frame, Update
 * eases the Image toward curColor and the scale back to originalScale. A click shrinks the button
 * so that Update animates it back, which gives a press effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MenuButton : MonoBehaviour, IPointerClickHandler {

	public ButtonAction action;
	/// <summary>
	/// Captured from the Image in Awake; SetButtonUnSelected returns the button to this color.
	/// </summary>
	Color NormalColor;
	public Color SelectedColor;
	/// <summary>
	/// Target color that Update lerps toward; it is set only by the two Select methods.
	/// </summary>
	Color curColor;
	public string kind;
	public bool SetSelectedOnStart;
	/// <summary>
	/// Scale captured in Awake; Update eases back to it after each click shrink.
	/// </summary>
	Vector3 originalScale;

	void Awake()
	{
		originalScale = transform.localScale;
		NormalColor = GetComponent<UnityEngine.UI.Image>().color;
		// Any SelectedColor with an alpha of 0 or less is replaced by white, so a selected button
		// does not fade to invisible.
		if(SelectedColor.a<=0)
		{
			SelectedColor = Color.white;
		}
	}

	void Start()
	{
		// Start runs after Awake, so NormalColor is already captured when curColor is set from it
		// here.
		SetButtonUnSelected();
		if(SetSelectedOnStart)
		MenuButtonHandler.instance.SetButton(this);
	}

	void Update()
	{
		// At 60 fps, 25*deltaTime is about 0.42, so each frame closes about 42% of the remaining
		// color gap. Lerp clamps the factor, so it snaps to the target once deltaTime exceeds 0.04
		// s.
		GetComponent<UnityEngine.UI.Image>().color = Color.Lerp(GetComponent<UnityEngine.UI.Image>().color,curColor,25*Time.deltaTime);
		// At 60 fps, 15*deltaTime is 0.25, so each frame closes a quarter of the gap to
		// originalScale.
		transform.localScale = Vector3.Lerp(transform.localScale, originalScale, 15*Time.deltaTime);
	}

	public void SetButtonSelected()
	{
		curColor = SelectedColor;
	}
	public void SetButtonUnSelected()
	{
		curColor = NormalColor;
	}

	public void OnPointerClick (PointerEventData data) {
		// Shrinks each axis by 0.5, so a button at scale 1 drops to 0.5 and Update then grows it
		// back.
		transform.localScale += new Vector3(-.5f,-.5f,-.5f);
		
		// Every click first marks this button as selected in MenuButtonHandler, before its action
		// runs.
		MenuButtonHandler.instance.SetButton(this);
		switch(action)
		{
		//GUI
		 case ButtonAction.GoLoginMain:
            LoginInterface.instance.SetScreen(0);
			break;
		 case ButtonAction.ShowRegister:
            LoginInterface.instance.SetScreen(1);
			break;
			
		//Auth
		 case ButtonAction.Register:
			// Reads the three register fields at click time and passes their text on unchanged.
			Authentication.instance.Register(LoginInterface.instance.RegisterUsername.text,LoginInterface.instance.RegisterPassword.text,LoginInterface.instance.RegisterPasswordConfirm.text);
			break;
		 case ButtonAction.Login:
		    Authentication.instance.Login(LoginInterface.instance.Username.text,LoginInterface.instance.Password.text);
			break;
		 case ButtonAction.PlayAsGuest:
            // Generates a guest, hides the login panel and shows the user info and region panel.
            // It then fills that panel from Authentication's MyAccount.
            AccountUtility.GenerateGuest();
            UIHandler.instance.LoginInterface.SetActive(false);
            UIHandler.instance.UserInfoAndRegionSelect.SetActive(true);
            WelcomeWindowBehaviour.instance.SetUserInfo(Authentication.instance.MyAccount.username, Authentication.instance.MyAccount.experience, Authentication.instance.MyAccount.level);
            break;
			
		//Region Selection
		 case ButtonAction.JoinRegionUS:
			// Each region case disconnects first if already connected and records a display name
			// in ConnectMenu. It then connects to that region with ConnectMenu's GameVersion; the
			// three cases differ only in the name and the region code.
			Feedback.ShowPopup("Connecting to region", 1000);
			if(PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			ConnectMenu.instance.regionConnected = "USA";
			PhotonNetwork.ConnectToRegion(CloudRegionCode.us,ConnectMenu.instance.GameVersion);
			break;
		 case ButtonAction.JoinRegionEU:
			Feedback.ShowPopup("Connecting to region", 1000);
			if(PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			ConnectMenu.instance.regionConnected = "Europe";
			PhotonNetwork.ConnectToRegion(CloudRegionCode.eu,ConnectMenu.instance.GameVersion);
			break;
		 case ButtonAction.JoinRegionAS:
			Feedback.ShowPopup("Connecting to region", 1000);
			if(PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			ConnectMenu.instance.regionConnected = "Asia";
			PhotonNetwork.ConnectToRegion(CloudRegionCode.asia,ConnectMenu.instance.GameVersion);
			break;
			
		//Match
		 case ButtonAction.ShowLoadout:
			// These pass LobbyInterface screen indices -1, 0 and 1. Create also refreshes the map
			// preview, and Find refills the match list.
			LobbyInterface.instance.SetScreen(-1);
			break;
		 case ButtonAction.ShowCreate:
			LobbyInterface.instance.SetScreen(0);
			LobbyInterface.instance.UpdateMapPreview();
			break;
		 case ButtonAction.ShowFind:
			LobbyInterface.instance.SetScreen(1);
			LobbyInterface.instance.FeedMatchList();
			break;
		 case ButtonAction.CreateRoom:
			ConnectMenu.instance.CreateRoom();
			break;
		
		//settings
		case ButtonAction.OpenMenuSettings:
		LobbyInterface.instance.SetScreen(3);
			break;
		case ButtonAction.OpenChangeRegion:
		LobbyInterface.instance.SetScreen(4);
		ServerChose.chooseserverondisconect();
			break;
			
			
		//Ingame
		case ButtonAction.IngameResume:
		IngameInterface.instance.SetScreen(-1);
			break;
		case ButtonAction.IngameChangeTeam:
			// Picks the team the local player is not on: if the TeamName property equals team_1's
			// name the result is team_2, and any other value gives team_1.
			string otherTeam = (string)PhotonNetwork.player.customProperties["TeamName"] == RoomMultiplayerMenu.instance.team_1.teamName ? RoomMultiplayerMenu.instance.team_2.teamName : RoomMultiplayerMenu.instance.team_1.teamName;
			RoomMultiplayerMenu.instance.SwapTeams (otherTeam);
			break;
		case ButtonAction.IngameSettings:
		IngameInterface.instance.SetScreen(2);
			break;
		case ButtonAction.IngameDisconnect:
		PhotonNetwork.LeaveRoom();
		// Loads the Main scene straight after asking to leave the room.
		Application.LoadLevel("Main");
			break;
			
			
			//DM
		case ButtonAction.JoinTeam:
			// A TeamPicker.TeamID of 0 means team_1 and any other id means team_2. A team is
			// joined only if IsDisbalanced returns false for it. After spawning, PlayerJoinedTeam
			// is sent to the RoomMultiplayerMenu object, and if no Player exists, SwapTeams is
			// called for the same team.
			if (GetComponent<TeamPicker>().TeamID == 0) {
				Debug.Log ("Trying to enter team: " + RoomMultiplayerMenu.instance.team_1.teamName);
				if (RoomMultiplayerMenu.instance.IsDisbalanced(RoomMultiplayerMenu.instance.team_1.teamName) == false) {
					RoomMultiplayerMenu.instance.SpawnPlayer (RoomMultiplayerMenu.instance.team_1.teamName);
					RoomMultiplayerMenu.instance.gameObject.SendMessage ("PlayerJoinedTeam", RoomMultiplayerMenu.instance.team_1.teamName, SendMessageOptions.DontRequireReceiver);
					if (!RoomMultiplayerMenu.instance.Player) {//In case of error respawning at the new team
						RoomMultiplayerMenu.instance.SwapTeams(RoomMultiplayerMenu.instance.team_1.teamName);
					}
				} else {
					Debug.Log("Disbalanced!");
				}
			} else {
				Debug.Log ("Trying to enter team: " + RoomMultiplayerMenu.instance.team_2.teamName);
				if (RoomMultiplayerMenu.instance.IsDisbalanced(RoomMultiplayerMenu.instance.team_2.teamName) == false) {
					RoomMultiplayerMenu.instance.SpawnPlayer (RoomMultiplayerMenu.instance.team_2.teamName);
					RoomMultiplayerMenu.instance.gameObject.SendMessage ("PlayerJoinedTeam", RoomMultiplayerMenu.instance.team_2.teamName, SendMessageOptions.DontRequireReceiver);
					if (!RoomMultiplayerMenu.instance.Player) {//In case of error respawning at the new team
						RoomMultiplayerMenu.instance.SwapTeams (RoomMultiplayerMenu.instance.team_2.teamName);
					}
				} else {
					Debug.Log("Disbalanced!");
				}
			}
				
		break;
		
		case ButtonAction.HowToPlay:
			LobbyInterface.instance.SetScreen(5);
			break;
		case ButtonAction.Credits:
			LobbyInterface.instance.SetScreen(6);
			break;
		case ButtonAction.ContinueToNextMap:
			// Only when a Save instance exists: copies its maxAi into ConnectMenu, then destroys
			// it.
			if(Save.Instance) {
			ConnectMenu.instance.maxAi = Save.Instance.maxAi;
			GameObject.Destroy(Save.Instance); }
			break;
		case ButtonAction.RefreshServerList:
			LobbyInterface.instance.FeedMatchList();
			break;
		}
	}
	
}
