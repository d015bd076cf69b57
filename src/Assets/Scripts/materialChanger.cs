/*
 * Switches the skinned mesh to the red material for team 1 or the blue one for team 2; any other
 * team value changes nothing.
 */
using UnityEngine;

public class materialChanger : MonoBehaviour {
	
	public Material redTeamMaterial;
	public Material blueTeamMaterial;
	
	public void ChangeMaterial (int team) {
		if(team == 1){
			GetComponent<SkinnedMeshRenderer>().material = redTeamMaterial;
		}
		else if(team == 2){
			GetComponent<SkinnedMeshRenderer>().material = blueTeamMaterial;
		}
	}
}
