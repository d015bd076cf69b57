/*
 * Reports a ninja type pick from a popup list to the lobby manager as the chosen item's index,
 * ignoring selections that leave the value unchanged.
 */
using UnityEngine;

public class popupScript : MonoBehaviour {

	lobbyManagerScript lobby;
	string current;

	// Use this for initialization
	void Start () {
		lobby = GameObject.Find("Lobby Manager").GetComponent<lobbyManagerScript>();
		current = GetComponent<UIPopupList>().value;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnSelect()
	{
		if(GetComponent<UIPopupList>().value != current)
		{
			lobby.ChangeNinjaType(GetComponent<UIPopupList>().items.IndexOf(GetComponent<UIPopupList>().value));
			current = GetComponent<UIPopupList>().value;
		}
	}
}
