/*
 * Drives one loadout-menu tile for a weapon: Start looks up the weapon by WeaponId in
 * GameResources.GameWeapons, sets it unlocked from the player's level, and marks the tile selected
 * if a weapon with the same name is already in ConnectMenu's Loadout. Update repaints the tile
 * each frame from the unlocked and selected flags. Clicking toggles the weapon in or out of
 * Loadout and mirrors the choice in PlayerPrefs under a per-id key, with a cap of two equipped
 * weapons and a floor of one selected tile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Weapon
{
    public string Name;
    public int LevelRequired = 0;
    public bool IsUnlocked = false;
    public Sprite Icon;
    public GameObject Prefab;
    public Vector3 OffsetFromCamera;
    public bool AddOnStart = false;
}

public class WeaponSlot : MonoBehaviour, IPointerClickHandler
{
    public Sprite selected;
    public Sprite unselected;
    public Sprite locked;

    public Image Ico;
    public GameObject Lock;
    public bool IsSelected;
    public int WeaponId;

    Weapon weapon;

    void Start()
    {
        // Matches the entry whose list index equals WeaponId, so an id of 2 picks the third
        // weapon; an id outside the list leaves weapon null and the tile is hidden below.
        weapon = GameResources.instance.GameWeapons.Find(w => GameResources.instance.GameWeapons.IndexOf(w) == WeaponId);//find the weapon from our id

        if (weapon != null)
        {
              // Rewrites IsUnlocked on the GameResources entry itself every Start, using this
              // tile's LevelRequirement.
              if (AccountUtility.IsEnoughLevel(Authentication.instance.MyAccount, GetComponent<LevelRequirement>().Level))//if we have the required level
              weapon.IsUnlocked = true;
            else
                weapon.IsUnlocked = false;

            if (weapon.IsUnlocked)
            {
                Lock.SetActive(false);
            }
            else
            {
                Lock.SetActive(true);
            }

            Ico.sprite = weapon.Icon;//setting up icon


            // Loadout entries are matched by Name, not by reference.
            Weapon W = ConnectMenu.instance.Loadout.Find(w => w.Name == weapon.Name);//selected weapon is in loadout
            if (W != null)
            {
                IsSelected = true;//set it as selected
            }
        }
        else
        {
            gameObject.SetActive(false);//inexistent in the gameresources, disable it
        }
    }

    void Update()
    {
        if (weapon.IsUnlocked)
        {
            if (IsSelected)
                GetComponent<Image>().sprite = selected;
            else
                GetComponent<Image>().sprite = unselected;
        }
        else
        {
            GetComponent<Image>().sprite = locked;
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        // With two weapons already equipped, only a click on a weapon that is already in Loadout
        // gets past this check.
        if(ConnectMenu.instance.Loadout.Count >= 2)
        {
            Weapon W = ConnectMenu.instance.Loadout.Find(w => w.Name == weapon.Name);
            if (W == null)//cant hold any more and its not in our loadout
            {
                Feedback.ShowPopup("You can't equip more than 2 weapons at the same time!", 3f);
                return;
            }
        }

        if (GetComponent<DemoRequirement>() == null)
        {
            if (weapon != null && weapon.IsUnlocked)//check if weapon is unlocked
            {
                if (!IsSelected)//is not set
                {                    
                    IsSelected = true;//we'll treat it like selected
                    ConnectMenu.instance.Loadout.Add(weapon);//add it to our loadout

                    // Key and value are both WeaponId; deselecting writes -1 under the same key.
                    PlayerPrefs.SetInt("loadoutslot_" + WeaponId, WeaponId);//save id into loadout

                    if (SceneManager.GetActiveScene().name != "Main")
                    {
                        Feedback.ShowPopup("Your changes will take effect after you respawn.", 1f);
                    }

                    Debug.Log("Saving weapon id " + WeaponId + " on loadoutslot_" + WeaponId);
                }
                else
                {
                    // Counts selected tiles across every WeaponSlot in the scene; if this tile is
                    // the only one, the click is ignored so at least one weapon stays equipped.
                    int sels = 0;//how many is equipped

                    WeaponSlot[] all = FindObjectsOfType<WeaponSlot>();

                    foreach (WeaponSlot weaponSlot in all)
                    {
                        if (weaponSlot.IsSelected)
                        {
                            sels++;
                        }
                    }

                    

                    if (sels == 1)//must have atleast 1 weapon
                        return;

                    
                    IsSelected = false;//we'll treat it like unselected

                    PlayerPrefs.SetInt("loadoutslot_" + WeaponId, -1);//remove id from loadout
                    Debug.Log("Clearing weapon id " + WeaponId + " from loadoutslot_" + WeaponId);

                    ConnectMenu.instance.Loadout.Remove(weapon);//remove it from our loadout

                    

                    if (SceneManager.GetActiveScene().name != "Main")
                    {
                        Feedback.ShowPopup("Your changes will take effect after you respawn.", 1f);
                    }
                }

                
            }
            else if(!weapon.IsUnlocked)
            {
                Feedback.ShowPopup("Requirement:\nRank " + GetComponent<LevelRequirement>().Level, 1f);
            }
        }
        else
        {
            // A DemoRequirement on the tile blocks selection entirely and only shows its
            // requirement text.
            Feedback.ShowPopup("Requirement:\n" + GetComponent<DemoRequirement>().Requirement, 1f);
        }
    }
}
