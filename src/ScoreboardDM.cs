/*
 * Single-list scoreboard: each AddPlayerSlot call appends a ScorePlayerSlot row to ScrollContent
 * and fills in its name, kills, deaths, ping and rank sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardDM : MonoBehaviour {
	public GameObject ScorePlayerSlot;
	public Transform ScrollContent;

	/// <summary>
	/// Takes the same arguments as ScoreBoard.AddPlayerSlot, but team is never read here.
	/// </summary>
	public void AddPlayerSlot(string team, int level, string name, string kills,string deaths,string ping){
		GameObject newobj = Instantiate(ScorePlayerSlot, Vector3.zero, Quaternion.identity) as GameObject;
			newobj.transform.SetParent(ScrollContent);
		// Rows stack in the order the calls arrive.
		newobj.transform.SetAsLastSibling();
		newobj.GetComponent<ScorePlayerSlot>().Playername.text = name;
		newobj.GetComponent<ScorePlayerSlot>().Kills.text = kills + "";
		newobj.GetComponent<ScorePlayerSlot>().Deaths.text = deaths + "";
		newobj.GetComponent<ScorePlayerSlot>().Ping.text = ping + "ms";
		newobj.GetComponent<ScorePlayerSlot>().RankSprite.sprite = GameResources.instance.GetRankSpriteByLevel(level);
	}
}
