/*
 * The join button needs a nickname of three or more characters. It sends nickname, IP and password
 * to the lobby, hides its panel, and saves nickname and IP for Awake to fill in next time.
 */
using UnityEngine;

public class joinButtonScript : MonoBehaviour {
	public GameObject currentPanel;
	public lobbyManagerScript lobby;
	public UIInput nickname;
	public UIInput ip;
	public UIInput password;

	void Awake() {
		if(PlayerPrefs.HasKey("nickname")) {
			nickname.value = PlayerPrefs.GetString("nickname");
		}
		if(PlayerPrefs.HasKey("IP")) {
			ip.value = PlayerPrefs.GetString("IP");
		}
	}

	void OnClick() {
		if(nickname.value.Length >= 3) {
			lobby.SetClientPlayerData(nickname.value, ip.value, password.value);
			currentPanel.SetActive(false);
			PlayerPrefs.SetString("nickname", nickname.value);
			PlayerPrefs.SetString("IP", ip.value);
			PlayerPrefs.Save();
		}
	}
}
