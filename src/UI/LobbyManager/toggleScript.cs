/*
 * Forwards clicks on the ready toggle to the lobby manager while its button is enabled, sending
 * only values that differ from the last one sent, starting from the toggle's initial value.
 */
using UnityEngine;

public class toggleScript : MonoBehaviour {

	lobbyManagerScript lobby;
	bool current;
	
	// Use this for initialization
	void Start () {
		lobby = GameObject.Find("Lobby Manager").GetComponent<lobbyManagerScript>();
		current = GetComponent<UIToggle>().value;
	}

	// Update is called once per frame
	void Update () {
	}

	void OnClick()
	{
		if(GetComponent<UIButton>().enabled)
		{
			if(GetComponent<UIToggle>().value != current)
			{
				lobby.ChangeReady(GetComponent<UIToggle>().value);
				current = GetComponent<UIToggle>().value;
			}
		}
	}
}
