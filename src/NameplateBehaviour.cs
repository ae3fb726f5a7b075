/*
 * Keeps a nameplate at its controller's screen position, showing the owner's name and a rank
 * sprite chosen from the owner's level property.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameplateBehaviour : MonoBehaviour {
	private Image rankSprite;
	private Text playername;
	[HideInInspector]
	public Transform controller;
	// Use this for initialization
	void Start () {
		// The first child holds the rank Image, while the Text sits on this object.
		rankSprite = transform.GetChild(0).GetComponent<Image>();
		playername = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		if(controller != null){
			if(controller == null || Camera.main == null){
				return;
			}
			try{
				// Projects a point 2 units above the controller into screen space; any exception,
				// such as a missing component or level property, is swallowed and that frame is
				// skipped.
				transform.position = Camera.main.WorldToScreenPoint(controller.position + Vector3.up * 2f);
				PhotonPlayer owner = controller.GetComponent<PlayerNetworkController>().photonView.owner;
				playername.text = owner.name;
				rankSprite.sprite = GameResources.instance.GetRankSpriteByLevel((int)owner.customProperties["level"]);
			}catch{
				return;
			}
		}
	}
}
