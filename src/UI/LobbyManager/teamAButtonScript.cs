using UnityEngine;

public class teamAButtonScript : MonoBehaviour {

	lobbyManagerScript lobby;

	// Use this for initialization
	void Start () {
		// Start throws if no object named "Lobby Manager" exists.
		lobby = GameObject.Find("Lobby Manager").GetComponent<lobbyManagerScript>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClick()
	{
		lobby.TeamAButtonClicked();
	}
}
