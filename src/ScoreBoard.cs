/*
 * Builds a two-team scoreboard: AddPlayerSlot instantiates a ScorePlayerSlot row from the prefab,
 * places it under the team A or team B content and fills in its texts and rank sprite.
 * ScorePlayerSlot only holds a row's UI references and keeps its scale at one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard : MonoBehaviour {
	public Text TeamAName;
	public Text TeamBName;

	public GameObject ScorePlayerSlot;
	public Transform TeamAContent;
	public Transform TeamBContent;

	public void AddPlayerSlot(string team, int level, string name, string kills,string deaths,string ping){
		GameObject newplayer = Instantiate(ScorePlayerSlot, Vector3.zero, Quaternion.identity) as GameObject;
		// Only a name equal to team_1's teamName goes to team A; any other string, including an
		// unknown team, lands in team B.
		if(team == RoomMultiplayerMenu.instance.team_1.teamName){
			newplayer.transform.SetParent(TeamAContent);
		}else{
			newplayer.transform.SetParent(TeamBContent);
		}
		// Appends the row at the end, so rows appear in the order of the calls.
		newplayer.transform.SetAsLastSibling();
		newplayer.GetComponent<ScorePlayerSlot>().Playername.text = name;
		newplayer.GetComponent<ScorePlayerSlot>().Kills.text = kills + "";
		newplayer.GetComponent<ScorePlayerSlot>().Deaths.text = deaths + "";
		// "ms" is appended to the ping string, so "45" shows as "45ms".
		newplayer.GetComponent<ScorePlayerSlot>().Ping.text = ping + "ms";
		newplayer.GetComponent<ScorePlayerSlot>().RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(level);
	}


}

public class ScorePlayerSlot : MonoBehaviour {
	public Text Playername;
	public Text Kills;
	public Text Deaths;
	public Text Ping;
	public Image RankSprite;
	void LateUpdate(){
		transform.localScale = new Vector3(1,1,1);
	}
}
