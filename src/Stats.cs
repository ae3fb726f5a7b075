/*
 * Fills the lobby and stats UI from Authentication's MyAccount and GameResources. Feed runs once
 * at Start, and LateUpdate repeats nearly the same writes every frame, adds the room and player
 * counts from PhotonNetwork, and forces CursorLocked off. Awake stores this component in the
 * static field i, so the last Stats to wake is the one reached through it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour {

	public Slider experianceBar;
	public Image rankImage;
	public Text level;
	public Text rank;
	public Text kills;
    public Text zombieKills;
	public Text deaths;
	public Text openRooms;
	public Text playersOnline;
	public Text experiance;
	public Text gamesPlayed;
	public Text gamesWon;
	public Text gamesLost;
	public Text botkills;


	private void Awake() {
        i = this;
    }

	void Start () {
		Feed();
	}

	public void Feed () {
		// Keeps only the text before the first '@', so abc@x shows as abc; a name without '@' is
		// shown whole.
		LobbyInterface.instance.PlayerNameField.text = Authentication.instance.MyAccount.username.Split('@')[0];
		// With baseExp 100, level 3 and experience 50, the bar maximum is 300 and its value is
		// 150.
		LobbyInterface.instance.ExperienceBar.maxValue = GameResources.instance.baseExp*Authentication.instance.MyAccount.level;
		LobbyInterface.instance.ExperienceBar.value = Authentication.instance.MyAccount.experience + GameResources.instance.baseExp;
		LobbyInterface.instance.Level.text = Authentication.instance.MyAccount.level.ToString();
		LobbyInterface.instance.Rank.text = "Rank: #" +Authentication.instance.MyAccount.PositionInRanking;
		LobbyInterface.instance.RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(Authentication.instance.MyAccount.level);		
		
		gamesPlayed.text = "Games played: " + Authentication.instance.MyAccount.gamesPlayed.ToString();
		gamesWon.text = "Games won: " + Authentication.instance.MyAccount.gamesWon.ToString();
		gamesLost.text = "Games lost: " + Authentication.instance.MyAccount.gamesLost.ToString();
		kills.text = "Kills: " + Authentication.instance.MyAccount.kills.ToString();
		deaths.text = "Deaths: " + Authentication.instance.MyAccount.deaths.ToString();
		// Shows baseExp*level + experience, so 100*3+50 gives 350.
		experiance.text = "Experiance: " + (GameResources.instance.baseExp*Authentication.instance.MyAccount.level+Authentication.instance.MyAccount.experience);
        zombieKills.text = "Zombie: " + Authentication.instance.MyAccount.zombieKills.ToString();
        botkills.text = "Bot Kills: " + Authentication.instance.MyAccount.botkills.ToString();
	}

	void LateUpdate () {
        // Runs every frame while enabled, so the cursor stays unlocked here and the UI follows
        // changes to MyAccount without another Feed call.
        GameResources.instance.CursorLocked = false;
		// Yellow rich-text tags wrap the live room count and show as color when the Text supports
		// rich text.
		openRooms.text = "<color=yellow>"+PhotonNetwork.countOfRooms+"</color> Open Rooms";
		playersOnline.text = "<color=yellow>"+PhotonNetwork.countOfPlayers+"</color> Online Players";
		LobbyInterface.instance.ExperienceBar.maxValue = GameResources.instance.baseExp*Authentication.instance.MyAccount.level;
		LobbyInterface.instance.ExperienceBar.value = Authentication.instance.MyAccount.experience + GameResources.instance.baseExp;
		LobbyInterface.instance.Level.text = Authentication.instance.MyAccount.level.ToString();
		LobbyInterface.instance.Rank.text = "Rank: #" +Authentication.instance.MyAccount.PositionInRanking;
		LobbyInterface.instance.RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(Authentication.instance.MyAccount.level);		
		
		gamesPlayed.text = "Games played: " + Authentication.instance.MyAccount.gamesPlayed.ToString();
		gamesWon.text = "Games won: " + Authentication.instance.MyAccount.gamesWon.ToString();
		gamesLost.text = "Games lost: " + Authentication.instance.MyAccount.gamesLost.ToString();
		kills.text = "Kills: " + Authentication.instance.MyAccount.kills.ToString();
		deaths.text = "Deaths: " + Authentication.instance.MyAccount.deaths.ToString();
		experiance.text = "Experiance: " + (GameResources.instance.baseExp*Authentication.instance.MyAccount.level+Authentication.instance.MyAccount.experience);
        zombieKills.text = "Zombie: " + Authentication.instance.MyAccount.zombieKills.ToString();
        botkills.text = "Bot Kills: " + Authentication.instance.MyAccount.botkills.ToString();
	}
	
	/// <summary>
	/// Static handle set in Awake; a later Awake overwrites it.
	/// </summary>
	public static Stats i;
}
