/*
 * Holds shared game data (weapon and vehicle lists, rank icons) on a persistent singleton, and
 * turns experience gains into rank-ups and kill-streak announcements. Awake publishes the instance
 * and fills Ranks. GetExp updates the account's level and experience, saves progress and publishes
 * the level over the network, then advances a streak counter whose timer Update advances.
 * GetRankSpriteByLevel reads Ranks, and CursorLocked maps a flag onto Unity's cursor state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Pairs a rank level with its icon; being Serializable, entries can be shown and stored in the
/// inspector.
/// </summary>
[Serializable]
public class GameRank {
	public int level;
	public Sprite rankIco;
}

public class GameResources : MonoBehaviour {
	
	public static GameResources instance;

	public  List<Weapon>     GameWeapons  = new List<Weapon>     ();
	public  List<GameObject> GameVehicles = new List<GameObject> ();
	public  List<GameRank>   Ranks		  = new List<GameRank>	 ();

	public  float 	ExpForKill;
	public  float 	baseExp = 1.5f;
	private bool  	m_cursorLocked;
	/// <summary>
	/// Seconds since the last GetExp call; Update adds frame time and GetExp resets it to 0.
	/// </summary>
	private float 	KillingSpreeTimer;
	/// <summary>
	/// Current streak length; only counts 1 to 11 are announced, and larger counts keep rising
	/// silently.
	/// </summary>
	private int 	killingSpreeMultiplier;
	public  AudioClip levelUpClip;
	public  AudioClip[] KillSpreeClips;

	void Awake() {
		// The last Awake to run becomes instance, and the object survives scene loads, so the rank
		// list and streak state carry across scenes.
		instance = this;
		DontDestroyOnLoad(this.gameObject);

		// Appends levels 1 to 50, each with the sprite at Resources path icons/<level>; a missing
		// asset leaves rankIco null, and entries already set in the inspector stay ahead of these.
		for (int i = 1; i < 51; i++) {
			GameRank r = new GameRank();
			r.level = i;
			r.rankIco = Resources.Load<Sprite>("icons/"+i);
			Ranks.Add(r);
		}
	}

	


	/// <summary>
	/// True locks and hides the cursor; false frees and shows it. Reading returns the last value
	/// set, not Unity's current cursor state.
	/// </summary>
	public bool CursorLocked {
		get {
			return m_cursorLocked;
		}
		
		set {
			m_cursorLocked = value;
			if (value) {
				Cursor.lockState = CursorLockMode.Locked;
			} else {
				Cursor.lockState = CursorLockMode.None;
			}
			Cursor.visible = !(value);
		}
	}

 
	void Update() {
		KillingSpreeTimer += Time.deltaTime;
	}

	public void GetExp( float exp ) { //calculus of weather we will level up or not
		// The threshold is baseExp times level: with baseExp 1.5 at level 4 it is 6, so 5 held
		// plus 2 gained (7) ranks up, while 4 plus 2 (exactly 6) is simply added.
		float lvlMaxExp = (baseExp*(Authentication.instance.MyAccount.level));
		if (Authentication.instance.MyAccount.experience + exp > lvlMaxExp) {
			// At level 50 an overflowing gain is dropped and experience stays as it was.
			if (Authentication.instance.MyAccount.level != 50) {
				RoomMultiplayerMenu.instance.rankUpText.SetActive(true);
				PopupInfoMessage.instance.ShowMessage("Rank Up!", Color.yellow);
				Audio.instance.PlaySound(levelUpClip, 1, transform.position);
				Authentication.instance.MyAccount.level++; //do level up
				Authentication.instance.MyAccount.experience =  0; //utilized another interpretation for easy calculations
				// The part of exp above the threshold is not carried over; progress is saved and
				// the new level set as the player's custom property so other clients can read it.
				Authentication.instance.PushProgress();
				ExitGames.Client.Photon.Hashtable t = new ExitGames.Client.Photon.Hashtable();
				t.Add("level", Authentication.instance.MyAccount.level);
				PhotonNetwork.player.SetCustomProperties(t);
			}
		} else {
			Authentication.instance.MyAccount.experience += exp;
		}

		// A call within 20 seconds of the previous one extends the streak and plays clip index
		// streak minus one, so KillSpreeClips needs 11 entries; a later call restarts the streak
		// at 1. The timer starts at 0, so a first call within 20 s of Awake also counts as step 1.
		if (KillingSpreeTimer <= 20) {
			killingSpreeMultiplier++;
			if (killingSpreeMultiplier == 1) {
				Audio.instance.PlaySound(KillSpreeClips[0], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("First Blood!", Color.red);
			} else if (killingSpreeMultiplier == 2) {
				Audio.instance.PlaySound(KillSpreeClips[1], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Double Kill!", Color.red);
			} else if (killingSpreeMultiplier == 3) {
				Audio.instance.PlaySound(KillSpreeClips[2], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Killing Spree!", Color.red);
			} else if (killingSpreeMultiplier == 4) {
				Audio.instance.PlaySound(KillSpreeClips[3], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Triple Spree!", Color.red);
			} else if (killingSpreeMultiplier == 5) {
				Audio.instance.PlaySound(KillSpreeClips[4], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Mega Kill!", Color.red);
			} else if (killingSpreeMultiplier == 6) {
				Audio.instance.PlaySound(KillSpreeClips[5], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Ultra Kill!", Color.red);
			} else if (killingSpreeMultiplier == 7) {
				Audio.instance.PlaySound(KillSpreeClips[6], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Whicked Sick!", Color.red);
			} else if (killingSpreeMultiplier == 8) {
				Audio.instance.PlaySound(KillSpreeClips[7], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Monster Kill!", Color.red);
			} else if (killingSpreeMultiplier == 9) {
				Audio.instance.PlaySound(KillSpreeClips[8], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Holly Shit!", Color.red);
			} else if (killingSpreeMultiplier == 10) {
				Audio.instance.PlaySound(KillSpreeClips[9], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("RAMPAGE!", Color.red);
			} else if (killingSpreeMultiplier == 11) {
				Audio.instance.PlaySound(KillSpreeClips[10], 1, transform.position);
				PopupInfoMessage.instance.ShowMessage("Combo Whore!", Color.red);
			}

		} else {
			killingSpreeMultiplier = 1;
			Audio.instance.PlaySound(KillSpreeClips[0], 1, transform.position);
			PopupInfoMessage.instance.ShowMessage("First Blood!", Color.red);
		}
		KillingSpreeTimer = 0;
	}

	public Sprite GetRankSpriteByLevel(int level) //returns the rank sprite image attached to the level
	{
		try {
			// Find returns null when no rank has this level, making .rankIco throw; the catch and
			// the null check both fall back to the first rank's icon.
			Sprite r = Ranks.Find(s => s.level == level).rankIco;
			if (r != null) {
				return r;
			}
			
			return Ranks[0].rankIco;
		} catch {
			return Ranks[0].rankIco;
		}
	}
	
}
