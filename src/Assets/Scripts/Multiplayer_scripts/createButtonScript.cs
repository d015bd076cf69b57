/*
 * The create-game button checks that the nickname is at least three characters long. It then
 * passes nickname, password, game mode and map to the lobby, hides its panel, and saves the
 * nickname to PlayerPrefs so the next Awake can fill it in.
 */
using UnityEngine;

public class createButtonScript : MonoBehaviour {
	public GameObject currentPanel;
	public lobbyManagerScript lobby;
	public GameObject nickname;
	public GameObject password;
	public GameObject gameMode;
	public GameObject map;

	void Awake() {
		if(PlayerPrefs.HasKey("nickname")) {
			nickname.GetComponent<UIInput>().value = PlayerPrefs.GetString("nickname");
		}
	}

	void OnClick() {
		if(nickname.GetComponent<UIInput>().value.Length >= 3) {
			lobby.SetHostPlayerData(nickname.GetComponent<UIInput>().value, 
			                        password.GetComponent<UIInput>().value,
			                        gameMode.GetComponent<UIPopupList>().value,
			                        map.GetComponent<UIPopupList>().value
			                        );
			
			currentPanel.SetActive(false);
			PlayerPrefs.SetString("nickname", nickname.GetComponent<UIInput>().value);
			PlayerPrefs.Save();
		}
	}
}
