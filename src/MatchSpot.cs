/*
 * Shows one lobby room as a list entry and handles joining it. Each physics step, FixedUpdate
 * passes the stored room back into Feed, which refreshes the name, map and player-count labels and
 * destroys the entry if the room's map is not in displayableMapNames. JoinMatch checks in order
 * for a full room, a newer room version and an empty loadout before joining. A password room needs
 * one click to reveal the password field and a second click to compare the typed text. For
 * Survival rooms, the player's loadout is saved to OwnLoadout and replaced by the first three game
 * weapons before joining.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MatchSpot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    /// <summary>
    /// Captured in Awake from the Image so OnPointerExit can restore it after a hover.
    /// </summary>
    private Color originalColor;
    public Color HoverColor;
    
    public RoomInfo room;
    
    public Text MatchName;
    public Text MapName;
    public Text Players;
    public GameObject PassObject;
    public GameObject lockObject;
    public Text PasswordAdvice;
    public InputField PasswordInput;

    /// <summary>
    /// Map names allowed in the list; an entry whose room map is missing here removes itself on its
    /// next Feed, so an empty list removes every entry.
    /// </summary>
    public List<string> displayableMapNames = new List<string>();

    void Awake(){
        originalColor = GetComponent<Image>().color;
    }

    void LateUpdate()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }

    void FixedUpdate()
    {
        // Re-reads the stored room every fixed step so counts and the lock icon stay current; room
        // must be assigned before the first step, since Feed reads its properties without a null
        // check.
        Feed(room);
    }

    public void Feed(RoomInfo r){
        room = r;
        // The map check runs first, so a hidden room never touches the labels; the return stops
        // work on an object already marked for removal.
        if(!displayableMapNames.Contains(room.CustomProperties["MapName"].ToString())){
            Destroy(gameObject);
            return;
        }
        MatchName.text = room.name;
        MapName.text = (string)room.customProperties["MapName"];
        // For example, 3 players in an 8-slot room shows "3/8".
        Players.text = room.playerCount + "/" + room.maxPlayers;
        // Rooms with a non-empty Password property show the lock; it is only switched on here,
        // never off.
        if((string)room.customProperties["Password"] != string.Empty){
            lockObject.SetActive(true);
        }
    }

    public void JoinMatch(){
        // Only an exactly full room is rejected by this equality check.
        if(room.playerCount == room.maxPlayers){
            Feedback.ShowPopup("Room full!", 2);
            return;
        }
        //Check version first
        if(room.CustomProperties["Version"] != null && (int.Parse (room.CustomProperties ["Version"].ToString ()) > VersionChecker.instance.currentVersion)){
            VersionChecker.instance.popup.SetActive(true);
            LobbyInterface.instance.gameObject.SetActive(false);
            return;
        }
        //Check loadout
        if(ConnectMenu.instance.Loadout.Count == 0){
            Feedback.ShowPopup("Select at least one weapon on your loadout before entering a match!", 2);
            return;
        }
        if((string)room.customProperties["Password"] == string.Empty){
            //If survival, lend the default weapons for the match.
            if((string) room.customProperties["GameMode"] == "Survival"){
                // Looks up each picked weapon's matching entry in GameWeapons, so OwnLoadout keeps
                // the player's picks while Loadout is swapped for GameWeapons entries 0 to 2
                // during the match.
                List<Weapon> wpns = new List<Weapon>();
                foreach(Weapon wpn in ConnectMenu.instance.Loadout){
                    wpns. Add(GameResources.instance.GameWeapons[GameResources.instance.GameWeapons.IndexOf(wpn)]);
                }
                ConnectMenu.instance.OwnLoadout = wpns;
                ConnectMenu.instance.Loadout.Clear();
                ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[0]);
                ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[1]);
                ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[2]);
            }
            PhotonNetwork.JoinRoom(room.name);
        }else{
            // The first click on a password room only reveals the field and flags the lobby as
            // entering a password; the next click compares the input.
            if(!PassObject.gameObject.activeInHierarchy){
                PassObject.SetActive(true);
                LobbyInterface.instance.isEnteringPassword = true;
                return;
            }else{
                // Exact, case-sensitive comparison with the room's Password property.
                if(PasswordInput.text == (string)room.customProperties["Password"]){
                    //If Survival, lend the default weapons for the match
                    if((string) room.customProperties["GameMode"] == "Survival"){
					    List<Weapon> wpns = new List<Weapon>();
					    foreach(Weapon wpn in ConnectMenu.instance.Loadout){
						    wpns. Add(GameResources.instance.GameWeapons[GameResources.instance.GameWeapons.IndexOf(wpn)]);
					    }
					    ConnectMenu.instance.OwnLoadout = wpns;
					    ConnectMenu.instance.Loadout.Clear();
					    ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[0]);
					    ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[1]);
					    ConnectMenu.instance.Loadout.Add(GameResources.instance.GameWeapons[2]);
				    }
				    PhotonNetwork.JoinRoom(room.name);
                }else{
                    // A wrong password keeps the field open and leaves the loadout untouched.
                    PasswordAdvice.text = "Incorrect Password!";
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData data){
        GetComponent<Image>().color = HoverColor;
    }
    public void OnPointerExit(PointerEventData data){
        GetComponent<Image>().color = originalColor;
    }
}
