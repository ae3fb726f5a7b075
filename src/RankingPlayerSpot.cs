/*
 * Fills one leaderboard row from its LeaderboardAccount when Feed is called, and removes the row
 * if the username is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingPlayerSpot : MonoBehaviour {


	public LeaderboardAccount account;

	public Text Rank;
	public Text LevelAndUsername;
	public Text gamesPlayed;
	public Text Kills;
	public Text Deaths;
	public Text Won;
	public Text Lost;
	public Text zombieKills;
	public Text botKills;
	public Image RankSprite;

	void LateUpdate(){
		transform.localScale = new Vector3(1,1,1);
	}


	public void Feed(){
		// An empty username marks an unused row, so the row destroys itself instead of showing
		// blanks.
		if(account.username == string.Empty){
			Destroy(this.gameObject);
			return;
		}
		Rank.text = string.Empty + account.PositionInRanking;
		// Keeps only the text before any '@'; for example, level 12 with "abc@host" shows "12.
		// abc".
		LevelAndUsername.text = account.level + ". " + account.username.Split('@')[0];
		Kills.text = account.kills + "";
		Deaths.text = account.deaths + "";
		RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(account.level);
		gamesPlayed.text = account.gamesPlayed + "";
		Won.text = account.gamesWon + "";
		Lost.text = account.gamesLost + "";
		zombieKills.text = account.zombieKills + "";
		botKills.text = account.botKills + "";	
	}
}
