using UnityEngine;
using System.Collections.Generic;

public class NameplatesHandler : MonoBehaviour {
	public static NameplatesHandler instance; 
	public GameObject NameplatePrefab;
	public List<Nameplate> NamePlates = new List<Nameplate>();
	public bool OnlyViewTeammates = true;

	void Awake () {
		instance = this;
	}

	void LateUpdate () {
		//Constantly compare controllers in scene and instances on the basic player ids.
		PlayerNetworkController[] controllersInScene = FindObjectsOfType(typeof(PlayerNetworkController)) as PlayerNetworkController[];
		for(int i = 0; i < controllersInScene.Length; i++){
			//Find the nameplate of this controller's owner
			Nameplate np = NamePlates.Find(n => n.player.name == controllersInScene[i].photonView.owner.name);
			if(np == null){
				//Create new plate for this and add it to list
				if(controllersInScene[i].photonView.owner != PhotonNetwork.player){
					Nameplate newnp = new Nameplate();
					newnp.player = controllersInScene[i].photonView.owner;
					newnp.controller = controllersInScene[i];
					GameObject plateObject = Instantiate(NameplatePrefab, Vector3.zero, Quaternion.identity);
					newnp.plateUI = plateObject.GetComponent<NameplateBehaviour>();
					newnp.plateUI.transform.SetParent(transform);
					newnp.plateUI.transform.SetAsLastSibling();
					newnp.plateUI.controller = controllersInScene[i].transform;
					NamePlates.Add(newnp);
				}
			}else{
				if(np.controller == null){
					//Aparently the controller has respawned, so all we need to do is redirect the pointer target to the new controller
					for(int j = 0; j < controllersInScene.Length; j++){
						if(np.player == controllersInScene[j].photonView.owner){
							np.controller = controllersInScene[j];
							np.plateUI.controller = controllersInScene[j].transform;
						}
					}
				}
			}			
		}
		//Check for dead pointers in our nameplate handling
		for(int i = 0; i < NamePlates.Count; i++){
			bool found = false;
			for(int j = 0; j < PhotonNetwork.playerList.Length; j++){
				if(PhotonNetwork.playerList[j].name == NamePlates[i].player.name){
					found = true;
				}
			}
			if(!found){
				Destroy(NamePlates[i].plateUI.gameObject);
				NamePlates.Remove(NamePlates[i]);
				i--;
			}
		}
		//Check visibility of plates for ons on the camera
		for(int i = 0; i < NamePlates.Count; i++){
			if(NamePlates[i].controller != null){
				if(CanBeSeenByCamera(NamePlates[i].controller.gameObject)){
					//Only enable those who are in the same team
					if(OnlyViewTeammates){
						if((string)NamePlates[i].player.customProperties["TeamName"] == (string)PhotonNetwork.player.customProperties["TeamName"]){
							NamePlates[i].plateUI.gameObject.SetActive(true);
						}else{
							NamePlates[i].plateUI.gameObject.SetActive(false);
						}
					}else{
						NamePlates[i].plateUI.gameObject.SetActive(true);
					}
				}else{
					NamePlates[i].plateUI.gameObject.SetActive(false);
				}
			}
		}
	}

	public bool CanBeSeenByCamera(GameObject obj){
		if(Camera.main == null){return false;}
		var planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		if(GeometryUtility.TestPlanesAABB(planes, obj.GetComponent<Collider>().bounds)){
			return true;
		}
		return false;
	}
}

[System.Serializable]
public class Nameplate{
	public PhotonPlayer player;
	public PlayerNetworkController controller;
	public NameplateBehaviour plateUI;
}
