/*
 * Drives the in-match HUD and pause overlays for a networked room, with behavior keyed on the
 * room's "GameMode" custom property (TDM, DM, Survival or YouVsBots). Awake turns the component
 * off outside a room. Start spawns the local player in the four known modes and then builds the
 * scoreboard. Tab switches between the live HUD (screen -1) and the scoreboard (screen 1), and the
 * board's rows are rebuilt from Photon player properties each time it opens. SetScreen alone
 * decides which panels are visible, and it also sets the pause flag on RoomMultiplayerMenu and the
 * cursor lock on GameResources; screen 4 writes the end-of-match result.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameInterface : MonoBehaviour
{
	/// <summary>
	/// Index of the screen last passed to SetScreen, where -1 is the HUD with no overlay. Update
	/// compares it with 1 to decide whether Tab opens or closes the scoreboard.
	/// </summary>
	private int curScreen = -1;

	/// <summary>
	/// Assigned in Awake by each instance, so other code can reach this component without holding a
	/// reference. It is set even when the component then disables itself.
	/// </summary>
	public static IngameInterface instance;

	public Text ffaJoinButtonText;

	public Text leadingPlayerScore;

	public GameObject   Menu;

	public GameObject Scores;
    public GameObject ScoresDM;

    public GameObject    Settings;
    public GameObject TimeAndScoresTDM;
    public GameObject TimeAndScoresDM;
    public GameObject    WinScreen;

	/// <summary>
	/// Team board with TeamAContent and TeamBContent row containers and team name labels;
	/// FeedScoreboard writes rows here in TDM rooms.
	/// </summary>
	public ScoreBoard ScoreBoard;
    /// <summary>
    /// Board for DM, Survival and YouVsBots rooms, filled through its ScrollContent.
    /// </summary>
    public ScoreboardDM DMBoard;

	public Text          Time;

	public Text          TeamAScore;

	public Text          TeamBScore;

	public Text          TimeDM;

	public Text          BestPlayerScore;

	public Text          QualityLevel;

	public Slider        Sensitivity;

	public Text          WinText;

	public AudioClip    WinSound;

	public AudioClip LoseSound;

	public AudioClip DrawSound;

	private void Awake()
	{
		instance = this;
		// Outside a room there are no room properties to read, so the component disables itself. A
		// disabled MonoBehaviour gets no Start or Update calls, so none of the later room lookups
		// run.
		if (PhotonNetwork.room == null)
		{
			enabled = false;
			return;
		}

        // Survival rooms relabel the join button; in other modes it keeps the text set in the
        // scene.
        if (PhotonNetwork.room.customProperties ["GameMode"].ToString() == "Survival")
        {
            ffaJoinButtonText.text = "Survival - Join";
        }
	}

	/// <summary>
	/// Writes "teamName: count" into both team headers of the TDM board, using the team names and
	/// counts from RoomMultiplayerMenu. It is called at the end of FeedScoreboard.
	/// </summary>
	private void UpdatePlayerCount()
	{
		ScoreBoard.TeamAName.text = RoomMultiplayerMenu.instance.team_1.teamName + ": " + RoomMultiplayerMenu.instance.Team1Count ();
		ScoreBoard.TeamBName.text = RoomMultiplayerMenu.instance.team_2.teamName + ": " + RoomMultiplayerMenu.instance.Team2Count ();
	}

	private void Start()
	{
        // In the four recognised modes the local player is spawned at once; any other mode value
        // opens the scoreboard instead. The board is filled in both cases.
        if ((string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
            || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots"
            || (string)PhotonNetwork.room.customProperties["GameMode"] == "TDM"
            || (string)PhotonNetwork.room.customProperties["GameMode"] == "DM") {
            
            // The player joins team_1 unless IsDisbalanced returns true when asked about team_1's
            // name, in which case team_2 is used.
            if (!RoomMultiplayerMenu.instance.IsDisbalanced (RoomMultiplayerMenu.instance.team_1.teamName))
            {
                RoomMultiplayerMenu.instance.SpawnPlayer (RoomMultiplayerMenu.instance.team_1.teamName);
            } else
            {
                RoomMultiplayerMenu.instance.SpawnPlayer (RoomMultiplayerMenu.instance.team_2.teamName);
            }
        }
        else
        {
            SetScreen (1);
        }
        FeedScoreboard ();
	}

	private void Update()
	{
        // From any screen other than 1 (HUD, menu or settings), Tab refreshes the scoreboard and
        // opens it paused. From screen 1 it unpauses, relocks the cursor and returns to the HUD.
        if (CFInput.GetKeyDown(KeyCode.Tab))
        {
			if (curScreen != 1)
			{
				// Rows are rebuilt before the board is shown, so it lists the Kills, Deaths and
				// Ping values current when Tab is pressed.
				FeedScoreboard ();
				RoomMultiplayerMenu.instance.isPaused = true;
				SetScreen (1);
				return;
			}
			RoomMultiplayerMenu.instance.isPaused = false;
			GameResources.instance.CursorLocked = true;
			SetScreen (-1);
		}
	}

	/// <summary>
	/// Rebuilds both boards from scratch. It clears the existing rows, adds a row for each
	/// qualifying remote player and then one for the local player, and finally refreshes the team
	/// headers. TDM rooms fill ScoreBoard, while DM, Survival and YouVsBots rooms fill DMBoard. A
	/// player gets a row only when their TeamName matches one of the two team names and level,
	/// Kills, Deaths and Ping are all set; anyone else is skipped without notice.
	/// </summary>
	public void FeedScoreboard()
	{
		// Object.Destroy is deferred to the end of the frame, so the old rows stay children of
		// these containers until then while the new rows are added.
		foreach (Transform item in ScoreBoard.TeamAContent)
		{
			UnityEngine.Object.Destroy (item.gameObject);
		}
		foreach (Transform item in ScoreBoard.TeamBContent)
		{
			UnityEngine.Object.Destroy (item.gameObject);
		}

        foreach (Transform item in DMBoard.ScrollContent)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
			
		// PhotonNetwork.otherPlayers leaves out the local player, who is handled separately after
		// this loop.
		for (int i = 0; i < PhotonNetwork.otherPlayers.Length; i++)
		{
            if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
            {
                if (!string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) && PhotonNetwork.otherPlayers[i].customProperties["TeamName"] != null)
                {
                    if (PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName
                        || PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                    {
                        if (PhotonNetwork.otherPlayers[i].customProperties["level"] != null 
                            && !string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) 
                            && PhotonNetwork.otherPlayers[i].customProperties["Kills"] != null 
                            && PhotonNetwork.otherPlayers[i].customProperties["Deaths"] != null 
                            && PhotonNetwork.otherPlayers[i].customProperties["Ping"] != null)
                        {
                            // The (int) cast unboxes level directly, so it only works if level was
                            // stored as an int. Kills, Deaths and Ping are passed on as strings
                            // through ToString.
                            ScoreBoard.AddPlayerSlot(PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString(),
                                (int)PhotonNetwork.otherPlayers[i].customProperties["level"], 
                                PhotonNetwork.otherPlayers[i].name, 
                                PhotonNetwork.otherPlayers[i].customProperties["Kills"].ToString(),
                                PhotonNetwork.otherPlayers[i].customProperties["Deaths"].ToString(), 
                                PhotonNetwork.otherPlayers[i].customProperties["Ping"].ToString());
                        }
                    }
                }
            }
            else
            {
                if(!string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) && (string)PhotonNetwork.room.customProperties ["GameMode"] == "DM"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots"){
                   
                    if (PhotonNetwork.otherPlayers[i].customProperties["TeamName"] != null)
                    {
                        if (PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName
                            || PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                        {
                            if (PhotonNetwork.otherPlayers[i].customProperties["level"] != null 
                                && !string.IsNullOrEmpty(PhotonNetwork.otherPlayers[i].name) 
                                && PhotonNetwork.otherPlayers[i].customProperties["Kills"] != null 
                                && PhotonNetwork.otherPlayers[i].customProperties["Deaths"] != null 
                                && PhotonNetwork.otherPlayers[i].customProperties["Ping"] != null)
                            {
                                DMBoard.AddPlayerSlot(PhotonNetwork.otherPlayers[i].customProperties["TeamName"].ToString(),
                                    (int)PhotonNetwork.otherPlayers[i].customProperties["level"], 
                                    PhotonNetwork.otherPlayers[i].name, 
                                    PhotonNetwork.otherPlayers[i].customProperties["Kills"].ToString(),
                                    PhotonNetwork.otherPlayers[i].customProperties["Deaths"].ToString(), 
                                    PhotonNetwork.otherPlayers[i].customProperties["Ping"].ToString());
                            }
                        }
                    }
                }
            }
		}

        // The local player goes through the same checks and is added after all remote players.
        if ((string)PhotonNetwork.room.customProperties["GameMode"] == "TDM")
        {
            if (PhotonNetwork.player.customProperties["TeamName"] != null)
            {
                if (PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName
                    || PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                {
                    if (PhotonNetwork.player.customProperties["level"] != null 
                        && !string.IsNullOrEmpty(PhotonNetwork.player.name) 
                        && PhotonNetwork.player.customProperties["Kills"] != null 
                        && PhotonNetwork.player.customProperties["Deaths"] != null
                        && PhotonNetwork.player.customProperties["Ping"] != null)
                    {
                        ScoreBoard.AddPlayerSlot(PhotonNetwork.player.customProperties["TeamName"].ToString(),
                            (int)PhotonNetwork.player.customProperties["level"], 
                            PhotonNetwork.player.name, 
                            PhotonNetwork.player.customProperties["Kills"].ToString(),
                            PhotonNetwork.player.customProperties["Deaths"].ToString(), 
                            PhotonNetwork.player.customProperties["Ping"].ToString());
                    }
                }
            }
        }
        else
        {
            if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "DM"
                || (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
                || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
            {
                if (PhotonNetwork.player.customProperties["TeamName"] != null)
                {
                    if (PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName
                        || PhotonNetwork.player.customProperties["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                    {
                        if (PhotonNetwork.player.customProperties["level"] != null 
                            && !string.IsNullOrEmpty(PhotonNetwork.player.name) 
                            && PhotonNetwork.player.customProperties["Kills"] != null 
                            && PhotonNetwork.player.customProperties["Deaths"] != null
                            && PhotonNetwork.player.customProperties["Ping"] != null)
                        {
                            DMBoard.AddPlayerSlot(PhotonNetwork.player.customProperties["TeamName"].ToString(),
                                (int)PhotonNetwork.player.customProperties["level"], 
                                PhotonNetwork.player.name, 
                                PhotonNetwork.player.customProperties["Kills"].ToString(),
                                PhotonNetwork.player.customProperties["Deaths"].ToString(), 
                                PhotonNetwork.player.customProperties["Ping"].ToString());
                        }
                    }
                }
            }
        }

		// Headers are refreshed on every rebuild, so the counts match the team sizes at the time
		// the board is filled.
		UpdatePlayerCount ();
	}

	/// <summary>
	/// Shows one overlay and hides the rest: -1 HUD, 0 menu, 1 scoreboard, 2 settings, 3 nothing, 4
	/// result screen. The mode-specific panels (the TDM or DM board and the TDM or DM HUD strip)
	/// are switched only when GameMode is one of the four known values; otherwise they keep their
	/// previous state.
	/// </summary>
	public void SetScreen(int i)
	{
		// curScreen is recorded even for values the switch does not handle.
		curScreen = i;
		switch (i)
		{
		// HUD: every overlay is hidden and the time and score strip for the mode is shown. TDM has
		// its own strip, and the other three modes share the DM strip. Gameplay is unpaused and
		// the cursor is locked.
		case -1:
			Menu.SetActive(false);
			Settings.SetActive(false);
                if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(true);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "DM"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(true);
                }

			WinScreen.SetActive(false);
			RoomMultiplayerMenu.instance.isPaused = false;
			GameResources.instance.CursorLocked = true;
			break;
		// Pause menu: the cursor is freed, gameplay is paused, and both HUD strips are hidden so
		// only the menu shows.
		case 0:
			{
				GameResources.instance.CursorLocked = false;
				Menu.SetActive(true);
				Scores.SetActive(false);
				Settings.SetActive(false);
                if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "DM"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
				WinScreen.SetActive(false);
				RoomMultiplayerMenu.instance.isPaused = true;
				break;
			}
		// Scoreboard: shown over the menu panel with the cursor unlocked. The pause flag is left
		// alone here; Update sets it before calling.
		case 1:
			{
				Menu.SetActive(true);
				// The mode branch below decides Scores' final state: TDM keeps it on, and the
				// DM-style modes replace it with ScoresDM.
				Scores.SetActive(true);
				Settings.SetActive(false);
				GameResources.instance.CursorLocked = false;
                if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "TDM")
                {
                    Scores.SetActive(true);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "DM"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(true);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
				WinScreen.SetActive(false);
				break;
			}
		// Settings: only the settings panel shows, and pause and cursor state stay as they were.
		case 2:
                Menu.SetActive(false);
                Scores.SetActive(false);
                Settings.SetActive(true);
                if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "DM"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                WinScreen.SetActive(false);
			break;
		// Hides every panel this component controls and leaves pause and cursor state unchanged.
		case 3:
                Menu.SetActive(false);
                Scores.SetActive(false);
                Settings.SetActive(false);
                if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "DM"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "Survival"
                    || (string)PhotonNetwork.room.customProperties["GameMode"] == "YouVsBots")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                }
                WinScreen.SetActive(false);
			break;
		// Result screen: the win panel is shown and WinText is chosen per mode from the final
		// values on RoomMultiplayerMenu.
		case 4:
                Menu.SetActive(false);
                Scores.SetActive(false);
                Settings.SetActive(false);
                WinScreen.SetActive(true);
                if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "YouVsBots")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                    // In YouVsBots, team1Score above team2Score shows "Your Team Won!". For
                    // example, 3 to 1 wins, 1 to 3 shows "Your Team Lost", and equal scores show
                    // "Draw!".
                    if (RoomMultiplayerMenu.instance.team1Score > RoomMultiplayerMenu.instance.team2Score)
                    {
                        WinText.text = "Your Team Won!";
                    }
                    else if (RoomMultiplayerMenu.instance.team1Score < RoomMultiplayerMenu.instance.team2Score)
                    {
                        WinText.text = "Your Team Lost";
                    }
                    else
                    {
                        WinText.text = "Draw!";
                    }
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "TDM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                    // In TDM the higher score picks the winning team, and the local player's
                    // TeamName decides the wording. For example, team1Score 5 and team2Score 3
                    // with the player on team_2 gives "Your Team Lost". Ties show "Draw!".
                    if (RoomMultiplayerMenu.instance.team1Score > RoomMultiplayerMenu.instance.team2Score)
                    {
                        if (PhotonNetwork.player.customProperties ["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_1.teamName)
                        {
                            WinText.text = "Your Team Won!";
                        } else
                        {
                            WinText.text = "Your Team Lost";
                        }
                    }
                    else if (RoomMultiplayerMenu.instance.team2Score > RoomMultiplayerMenu.instance.team1Score)
                    {
                        if (PhotonNetwork.player.customProperties ["TeamName"].ToString() == RoomMultiplayerMenu.instance.team_2.teamName)
                        {
                            WinText.text = "Your Team Won!";
                        } else
                        {
                            WinText.text = "Your Team Lost";
                        }
                    }
                    else
                    {
                        WinText.text = "Draw!";
                    }
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "DM")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                    // DM shows leadingPlayer followed by " won!" whether or not that is the local
                    // player.
                    if (PhotonNetwork.player.name == RoomMultiplayerMenu.instance.leadingPlayer)
                    {
                        WinText.text = RoomMultiplayerMenu.instance.leadingPlayer + " won!";
                    }
                    else
                    {
                        WinText.text = RoomMultiplayerMenu.instance.leadingPlayer + " won!";
                    }
                }
                else if ((string)PhotonNetwork.room.customProperties ["GameMode"] == "Survival")
                {
                    Scores.SetActive(false);
                    ScoresDM.SetActive(false);
                    TimeAndScoresTDM.SetActive(false);
                    TimeAndScoresDM.SetActive(false);
                    // Survival counts as lost only when WaveHumanSpectatorManager's player list is
                    // empty; any remaining entry shows a win.
                    if (WaveHumanSpectatorManager.instance.players.Count == 0)
                    {
                        WinText.text = "Your Team Lost";
                    }
                    else
                    {
                        WinText.text = "Your Team Won!";
                    }
                }
			break;
		}
	}
}
