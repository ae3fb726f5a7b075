/*
 * Keeps a single persistent lobby controller that builds the player's weapon loadout from saved
 * preferences, creates Photon rooms from the selected options and loads the room's map once a room
 * is joined. Start reads the saved loadout and stats and fills the option lists. CreateRoom turns
 * the selected indexes into room properties. Photon then calls OnJoinedRoom, which starts LoadMap
 * and fades the screen to black through OnGUI. OnLevelWasLoaded sets the lobby interface or
 * in-game state after each scene change, and the connectingToRoom flag links the join, fade and
 * failure callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ==================================================
// ========================================================== CONNECT MENU
// ==================================================
public class ConnectMenu : Photon.MonoBehaviour 
{
    // ========= START VARIABLES - SINGLETON =========
    public static ConnectMenu instance;

    public int maxAi;
    public float timer;
    public float redtimer;
    // ========= END VARIABLES - SINGLETON =========

    // ========= START VARIABLES - PRIVATE =========


    public string regionConnected;

    public string WEAPONSALLOW;

    private int Kills;
    private int Deaths;
    private int GamePlays;

    public string newRoomName;
    private string playerName;
    public string SearchRoom;

    /// <summary>
    /// Index into maxPlayersOptions, not a player count; CreateRoom converts it with
    /// maxPlayersOptions[maxPlayers].
    /// </summary>
    public int maxPlayers;

    // room options variables

    private int once ;
    private int once2;
    /// <summary>
    /// Index into timeOptions; the value sent to the room is timeOptions[roundDuration].
    /// </summary>
    public int roundDuration;
    /// <summary>
    /// Index into allMaps; CreateRoom reads its mapName into the room's "MapName" property.
    /// </summary>
    public int selectedMap;
    public static int playerdgameonce;
    public string gameMode;
    private string servnamefix;
    private int playersinpaco;

    public GUISkin guiSKin;

    public Texture blackScreen;
    public Texture top;
    public Texture lockicon;
    public Texture btnTexture2;
    public Texture btnTexture3;
    public Texture fadeTexture0;
    public Texture tex; 
    
    private Vector2 scroll;
    private Vector2 mapScroll;

    private int Players;

    public static string globalplayername;
    private float fadeValue = 0f;
    private int fadeDir;
    private int rooms;
    private int onetimecode;

    // Network

    public RoomInfo[] allRooms;

    private
bool createRoom = false;
    /// <summary>
    /// Set while joining or loading a map; FadeScreen draws the black overlay only while this is
    /// true, and the failure and connect callbacks clear it.
    /// </summary>
    private
bool connectingToRoom = false; 
    // 	// 	// ==================================================
    // 	// 	// ============================================ PUBLIC
    // 	// 	// ==================================================
    public string Clan = string.Empty;

    public static bool chooseserve = false;

    /// <summary>
    /// Active loadout; CreateRoom refuses to create a room while it is empty.
    /// </summary>
    public List<Weapon> Loadout = new List<Weapon>();
    /// <summary>
    /// Optional backup of the loadout; OnLeftRoom swaps it back into Loadout and clears it.
    /// </summary>
    public List<Weapon> OwnLoadout;
    public List<int> maxPlayersOptions = new List<int>();
    public List<int> timeOptions = new List<int>();
    private string roomexist = string.Empty;
    [System.Serializable]
    public class AllMaps
    {
        public string mapName;
        public Texture2D mapPreview;
    }

    public List<AllMaps> allMaps;

    public string GameVersion = "1.0";
    public GameObject Serverchoose;

    public static string Password = string.Empty;
    public static string Password2 = string.Empty;
    // ==================================================
    // ============================================ START
    // ==================================================
    void Awake()
    {
        // Static access point for other scripts; DontDestroyOnLoad keeps this object, and so its
        // Photon callbacks and OnLevelWasLoaded, alive across map loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
 
    }




    // 	// Use this for initialization
    void Start()
    {
        // Password
        if (PlayerPrefs.GetString("password")!=string.Empty)
        {
            LoginInterface.instance.Password.text = PlayerPrefs.GetString("password");
        }

        // A missing "first_time" key reads as 0, so on first run every weapon's loadout slot is
        // stored as -1, meaning empty.
        if (PlayerPrefs.GetInt("first_time") == 0)
        {
            for (int i = 0; i < GameResources.instance.GameWeapons.Count; i++)
            {
                PlayerPrefs.SetInt("loadoutslot_" + GameResources.instance.GameWeapons.IndexOf(GameResources.instance.GameWeapons[i]), -1);
            }
            PlayerPrefs.SetInt("first_time", 1);
        }

        bool savedLoadout = false;

        int maxSlots = 3;

        for (int i = 0; i < GameResources.instance.GameWeapons.Count; i++)
        {
            // Each saved slot stores a weapon index, and at most three are taken in index order;
            // for example, saved slots 0→2, 4→4 and 5→5 add weapons 2, 4 and 5.
            if (Loadout.Count < maxSlots && PlayerPrefs.GetInt("loadoutslot_" + i) != -1)
            {
                Loadout.Add(GameResources.instance.GameWeapons[PlayerPrefs.GetInt("loadoutslot_" + i)]);
                savedLoadout = true;
            }
        }

        // If no slot was saved, every weapon flagged AddOnStart is added, with no three-slot cap
        // here, and its slot saves its own index so the next run finds a saved loadout.
        if (!savedLoadout)
        {
            for (int i = 0; i < GameResources.instance.GameWeapons.Count; i++)
            {
                if (GameResources.instance.GameWeapons[i].AddOnStart)
                {
                    Loadout.Add(GameResources.instance.GameWeapons[i]);
                    PlayerPrefs.SetInt("loadoutslot_" + i, i);
                }
            }
        }

        if (playerdgameonce == 0)
        {
            GamePlays = PlayerPrefs.GetInt("GamePlays");
        }
        // Saves the play count plus one; with a stored value of 3 this writes 4, and the reread
        // below then leaves GamePlays at 4.
        PlayerPrefs.SetInt("GamePlays", GamePlays + 1);

        PhotonNetwork.isMessageQueueRunning = true;

        // Initial room list snapshot; Update refreshes it every frame while connected.
        allRooms = PhotonNetwork.GetRoomList();

        // set our default values
        newRoomName = "Room " + Random.Range(111, 9999);
        playerName = "Player " + Random.Range(111, 9999);

        maxPlayersOptions.Add(2);
        maxPlayersOptions.Add(4);
        maxPlayersOptions.Add(6);
        maxPlayersOptions.Add(8);
        maxPlayersOptions.Add(10);
        maxPlayersOptions.Add(12);
        maxPlayersOptions.Add(14);

        // Resolves to index 6, so the default room size is 14 players.
        maxPlayers = maxPlayersOptions.IndexOf(maxPlayersOptions[6]);
        selectedMap = 0;

        timeOptions.Add(1);
        timeOptions.Add(5);
        timeOptions.Add(10);
        timeOptions.Add(15);
        timeOptions.Add(20);
        timeOptions.Add(40);
        timeOptions.Add(50);
        timeOptions.Add(60);

        // Resolves to index 4, so the default round length option is 20.
        roundDuration = timeOptions.IndexOf(timeOptions[4]);
        selectedMap = 0;
        gameMode = "DM";

        if (PlayerPrefs.HasKey("PlayerName"))
        {
            playerName = PlayerPrefs.GetString("PlayerName");
        }
       
        playerName = Authentication.instance.MyAccount.username;

        if (PlayerPrefs.HasKey("Kills"))
        {
            Kills = PlayerPrefs.GetInt("Kills");
        }

        if (PlayerPrefs.HasKey("Deaths"))
        {
            Deaths = PlayerPrefs.GetInt("Deaths");
        }

        // Rereads the count after the increment above, so the field holds the updated number of
        // plays.
        GamePlays = PlayerPrefs.GetInt("GamePlays");

        if (PlayerPrefs.HasKey("Clan"))
        {
            Clan = PlayerPrefs.GetString("Clan");
        }

    }




    // ==================================================
    // ============================================ UPDATE
    // ==================================================
    void Update()
    {


        float spread = 3f;
        float nextTime = 0f;
        if (!PhotonNetwork.connected)
        {
            if (Time.time - spread > nextTime)
                nextTime = Time.time - Time.deltaTime;

            while (nextTime < Time.time)
            {
                nextTime += spread;

            }
        }

      
        
            if (PhotonNetwork.connected)
            {
                // Refreshes the room list every frame while connected, so the lobby always works
                // from Photon's latest cached list.
                allRooms = PhotonNetwork.GetRoomList();
            }

           
    }


    // ==================================================
    // ======================== PUBLIC - CREATE ROOM
    // ==================================================
    public void CreateRoom()
    {
        // A room without a loadout is rejected with a six-second popup before any name or network
        // work is done.
        if (Loadout.Count == 0)
        {
            Feedback.ShowPopup("Select at least one weapon on your loadout before creating a match!", 6f);
            return;
        }

        // Ensures the player name and room name are not blank before they are used for the network
        // name and room name.
        CheckPlayerNameAndRoom();
 

        // Holding the 1 key with the name "DevPlayer" adds three trailing spaces to the network
        // name; otherwise the account username is used.
        if (Input.GetKey("1") && playerName == "DevPlayer")
        {
            PhotonNetwork.player.name = playerName + "   ";
        }

        else PhotonNetwork.player.name = Authentication.instance.MyAccount.username;

    

        // These properties travel with the room, and OnJoinedRoom reads "MapName" from them to
        // pick the scene to load.
        ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
        customProperties["MapName"] = allMaps[selectedMap].mapName;
        customProperties["RoundDuration"] = timeOptions[roundDuration];
        customProperties["GameMode"] = gameMode;
        customProperties["Password"] = LobbyInterface.instance.MatchPassword.text;
        customProperties["Version"] = VersionChecker.instance.currentVersion;

        // Listing these five keys makes Photon include them in lobby room listings, so the room
        // list can show map, duration, mode, password and version without joining.
        string[] lobbyVariables = new string[5];

        lobbyVariables[0] = "MapName";
        lobbyVariables[1] = "RoundDuration";
        lobbyVariables[2] = "GameMode";
        lobbyVariables[3] = "Password";
        lobbyVariables[4] = "Version";

        RoomOptions roomOptions = new RoomOptions();

        // YouVsBots ignores the selected size and always allows 12 players.
        if (gameMode == "YouVsBots")
        {
            roomOptions.maxPlayers = 12;
        }

        else roomOptions.maxPlayers = (byte)maxPlayersOptions[maxPlayers];

        roomOptions.isOpen = true;
        roomOptions.isVisible = true;
        roomOptions.customRoomProperties = customProperties;
        roomOptions.customRoomPropertiesForLobby = lobbyVariables;

        // The room name joins the chosen name and mode, for example "Room 1234: DM"; the null
        // lobby uses Photon's default lobby.
        PhotonNetwork.CreateRoom(newRoomName + ": " + gameMode, roomOptions, (TypedLobby)null);

        Feedback.ShowPopup("LOADING", 10f);
  
    }

    // ==================================================
    // ============================== PROTECTED - FADE SCREEN
    // ==================================================
    void OnGUI() { FadeScreen(); }
    void FadeScreen()
    {
        if (connectingToRoom)
        {
            fadeDir = 1;
            // Alpha rises by 15 per second and is clamped to 1, so the screen is fully black after
            // about a fifteenth of a second.
            fadeValue += fadeDir * 15 * Time.deltaTime;
            fadeValue = Mathf.Clamp01(fadeValue);
            GUI.color = new Color(1, 1, 1, fadeValue);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackScreen);
            GUI.color = Color.white;
        }
    }

    // ==================================================
    // ============================ PRIVATE - LOAD MAP
    // ==================================================
    IEnumerator LoadMap(string sceneName)
    {
    
        // Disable photon stuff
        connectingToRoom = true;
        // Pausing the message queue stops Photon from dispatching network messages while the old
        // scene unloads and the new one loads.
        PhotonNetwork.isMessageQueueRunning = false;
        fadeDir = 1;
        // The one-second wait gives the fade time to cover the screen before the scene load
        // starts.
        yield return new WaitForSeconds(1f);
        Application.backgroundLoadingPriority = ThreadPriority.High;
        // Loads the map asynchronously at high background priority; the coroutine finishes when
        // the load completes.
        AsyncOperation async = Application.LoadLevelAsync(sceneName);
        yield return async;
    }

    // ==================================================
    // ============================ PRIVATE - CHECK USERNAME/ROOMNAME
    // ==================================================
    void CheckPlayerNameAndRoom()
    {
        playerName = Authentication.instance.MyAccount.username;


        playerName = Authentication.instance.MyAccount.username;

        // Blank means empty after removing spaces, so "   " gets a random name such as "Player523"
        // (the range gives 111 to 998).
        string name = playerName.Replace(" ", string.Empty);
        if (name == string.Empty)
        {
            playerName = "Player" + Random.Range(111, 999);
        }

        // A clan made only of spaces is reduced to an empty string.
        string clan = Clan.Replace(" ", string.Empty);
        if (clan == string.Empty)
        {
            Clan = string.Empty;
        }

        // A blank room name is replaced with "Room Name " and a number from 111 to 998.
        string nroom = newRoomName.Replace(" ", string.Empty);
        if (nroom == string.Empty)
        {
            newRoomName = "Room Name " + Random.Range(111, 999);
        }
    }


    // ==================================================
    // ============================== PHOTON - JOINED ROOM
    // ==================================================
    void OnJoinedRoom()
    {
        Feedback.ShowPopup("LOADING", 10f);
        print("Joined room: " + newRoomName);
        connectingToRoom = true;

        // The map comes from the joined room's "MapName" property, so joining another player's
        // room loads the map they chose.
        StartCoroutine(LoadMap((string)PhotonNetwork.room.customProperties["MapName"]));
    }
    // ==================================================
    // ============================================== PHOTON - JOINED LOBBY
    // ==================================================
    void OnJoinedLobby()
    {
        print("Joined master server");
    }


    // ==================================================
    // ================================ PHOTON - LEAVE ROOM
    // ==================================================
    void OnLeftRoom()
    {
        Debug.Log("Left room");
        // Restores the backed-up loadout only once; clearing OwnLoadout stops a later leave from
        // overwriting Loadout again.
        if (OwnLoadout != null)
        {
            Loadout = OwnLoadout;
            OwnLoadout = null;
        }
    }
    // ==================================================
    // ============================ PHOTON - FAILED JOIN ROOM
    // ==================================================
    void OnPhotonJoinRoomFailed()
    {
        print("Failed on connecting to room");
        connectingToRoom = false;
    }
    // ==================================================
    // ===================================== PHOTON - FAILED CREATE ROOM
    // ==================================================
    void OnPhotonCreateRoomFailed()
    {
        print("Failed on creating room");
        connectingToRoom = false;
    }

    // 	// ==================================================
    // 	// ===================================== PHOTON - PLAYER CONNECTED
    // 	// ==================================================
    void OnPhotonPlayerConnected()
    {
        print("Player connected");
    }
    // 	// ==================================================
    // 	// ================================== PHOTON - CONNECTED
    // 	// ==================================================
    void OnConnectedToPhoton()
    {
        print("We connected to Photon Cloud");

        // Leaves any current room so that the return to "Main" starts outside a room.
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom();
        }

        connectingToRoom = false;

        // Loading "Main" triggers OnLevelWasLoaded, which resets the lobby interface.
        Application.LoadLevel("Main");
    }
    // ==================================================
    // ================================ PHOTON - LOAD LEVEL
    // ==================================================
    public void OnLevelWasLoaded(int id)
    {
        Feedback.ClosePopup();

        // "LOGIN" and "Main" count as menu scenes: the in-game flag is cleared, the lobby is shown
        // on screen 1 and progress is pushed.
        if (Application.loadedLevelName == "LOGIN" || Application.loadedLevelName == "Main")
        {
            Settings.instance.IsInGame = false;
            Feedback.ClosePopup();
            LobbyInterface.instance.Feed();
            LobbyInterface.instance.SetScreen(1);
            MenuButtonHandler.instance.ActiveButtons.Clear();
            Authentication.instance.PushProgress();
         
        }
        else
        {
            // Any other scene is treated as a match.
            Settings.instance.IsInGame = true;
        }

        // Settings are reapplied after every scene load, menu or match.
        Settings.instance.ApplyFeedback();
        Settings.instance.OnStart();
    }

    // ==================================================
    // =================================== PHOTON - DISCONNECTED
    // ==================================================
    void OnDisconnectedFromPhoton()
    {
        print("We disconencted from Photon Cloud");
    }
}
