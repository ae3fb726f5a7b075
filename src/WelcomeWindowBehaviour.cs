/*
 * Fills the lobby welcome panel from the current account: Start, rerun after each level load,
 * calls AccountUtility.GenerateGuest and then SetUserInfo, which writes name, level, rank sprite
 * and experience bar at once. A coroutine then fills ranking, kill and game counts after
 * Authentication has fetched the ranking position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WelcomeWindowBehaviour : MonoBehaviour
{
    public static WelcomeWindowBehaviour instance;

    public Text Welcome;
    public Text Username;

    public Slider experience;
    public Text Level;
    public Text Statistics;
    public Image Rank;

    public Text gamesWon, gamesLost, botkills, gamesPlayed;

    void Awake()
    {
        instance = this;
    }
    void OnLevelWasLoaded()
    {
        Start();
    }
    void Start()
    {
        AccountUtility.GenerateGuest();
        instance.SetUserInfo(Authentication.instance.MyAccount.username, Authentication.instance.MyAccount.experience, Authentication.instance.MyAccount.level);
    }

    public void SetUserInfo(string username, float experience, int level)
    {
        Welcome.text = "Welcome back, " + username + "!";//welcome
        Username.text = username;//what is our username
        // The bar maximum grows linearly with level: a baseExp of 100 at level 3 gives 300.
        this.experience.maxValue = GameResources.instance.baseExp * level;//what is the max experience required for the level up
        this.experience.value = experience;//set proper experience
        Level.text = level.ToString();
        // Cleared here and filled only once the ranking coroutine finishes.
        Statistics.text = string.Empty;
        Rank.sprite = GameResources.instance.GetRankSpriteByLevel(level);
        StartCoroutine(GetPositionInRanking());
    }

    IEnumerator GetPositionInRanking()
    {
        // Waits for the nested ranking request to finish before reading MyAccount.
        yield return StartCoroutine(Authentication.instance._GetPositionInRanking());

        Statistics.text = "Ranking: " + Authentication.instance.MyAccount.PositionInRanking + "\nKills: " + Authentication.instance.MyAccount.kills + "\nDeaths: " + Authentication.instance.MyAccount.deaths;

        gamesWon.text = "Games Won: " + Authentication.instance.MyAccount.gamesWon.ToString();
        gamesLost.text = "Games Lost: " + Authentication.instance.MyAccount.gamesLost.ToString();
        gamesPlayed.text = "Games played: " + Authentication.instance.MyAccount.gamesPlayed.ToString();

        botkills.text = "Bot Kills: " + Authentication.instance.MyAccount.botkills.ToString();
    }
}
