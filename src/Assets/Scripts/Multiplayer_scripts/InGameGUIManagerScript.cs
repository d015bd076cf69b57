/*
 * Drives the in-game HUD for a networked match: the player list, the local health readout, the
 * jutsu helper and controls panels, the match timer and team tickets, and the end-of-match
 * statistics screen. Awake adds a NetworkView with state synchronization off, so every shared
 * change travels as an RPC. Most of these RPCs are buffered, so peers that join later replay the
 * setup. The instance that calls InitTimeBar runs the countdown. When time or a team's tickets run
 * out, GameOver stops every peer and asks each to report its statistics. Once the server has them
 * all, it ranks them, broadcasts one row per player and then shows the result panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameGUIManagerScript : MonoBehaviour {
	public GameObject rightTopRowPrefab;
	public GameObject playerListPanel;
	public GameObject playerListBg;
	public UILabel mainHealthLabel;
	public UISlider mainHealthBar;
	public GameObject otherHealthBars;
	public UISprite ninjaTag;
	public UISprite trans;
	public GameObject handSealsPanel;
	public GameObject mainHealthBarPanel;
	public GameObject timerParent;
	public UILabel timeLabel;
	public UILabel redLabel;
	public UILabel blueLabel;
	public GameObject helperParent;
	public GameObject helperPrefab;
	public GameObject statisticsPanel;
	public GameObject rowsHeader;
	public GameObject statisticsPrefab;
	public UITexture victoryHeader;
	public Texture2D[] victorious;
	public GameObject feedbackParent;
	public GameObject controlsParent;
	public GameObject exitParent;

	int totalSeconds;
	/// <summary>
	/// Set only after CreateHelperList finds a jutsuScript, so key 1 does nothing until the helper
	/// rows exist.
	/// </summary>
	bool showHelper;
	TweenPosition tp;
	TweenPosition controlsTP;
	/// <summary>
	/// Number of statistics reports received; compared with the connection count to know when all
	/// have arrived.
	/// </summary>
	int statisticsSendCount;
	charInfoScript cis;

	public List<playerStatistic> statisticsList;

	public struct playerStatistic {
		public string charName;
		public int team;
		public int ninjaType;
		public int kill;
		public int death;
		public int jutsuCount;
		public float chakraUsed;
		public float damageTaken;
		public int sealCount;
	}

	void Awake() {
		statisticsList = new List<playerStatistic>();
		mainHealthLabel.text = string.Empty;
		playerListPanel.SetActive(false);
		playerListBg.SetActive(false);
		gameObject.AddComponent<NetworkView>();
		networkView.stateSynchronization = NetworkStateSynchronization.Off;

		tp = helperParent.GetComponent<TweenPosition>();
		controlsTP = controlsParent.GetComponent<TweenPosition>();
		cis = GameObject.Find("Character Info").GetComponent<charInfoScript>();
	}

	void Update() {
		// The helper and controls panels are mutually exclusive: opening one plays the other back
		// in reverse first.
		if(showHelper && Input.GetKeyDown(KeyCode.Alpha1) && !cis.gameOver) {
			if(controlsTP.direction == AnimationOrTween.Direction.Forward) {
				controlsTP.PlayReverse();
			}
			tp.Toggle();
		}

		if(Input.GetKeyDown(KeyCode.Alpha2) && !cis.gameOver) {
			if(tp.direction == AnimationOrTween.Direction.Forward) {
				tp.PlayReverse();
			}
			controlsTP.Toggle();
		}

		// Escape first closes whatever overlay is open (feedback, helper, controls or exit
		// dialog). Only when nothing was closed does it open the exit dialog, so a second Escape
		// on the dialog closes it again.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			bool isActive = true;

			if(feedbackParent.activeSelf) {
				feedbackParent.SetActive(false);
				isActive = false;
			}

			if(tp.direction == AnimationOrTween.Direction.Forward) {
				tp.PlayReverse();
				isActive = false;
			}
			
			if(controlsTP.direction == AnimationOrTween.Direction.Forward) {
				controlsTP.PlayReverse();
				isActive = false;
			}

			if(exitParent.activeSelf) {
				exitParent.SetActive(false);
				isActive = false;
			}

			if(isActive) {
				exitParent.SetActive(true);
			}
		}
	}

	public void ExitNoButtonClicked() {
		exitParent.SetActive(false);
	}

	/// <summary>
	/// Marks the game over, leaves the session, destroys the "Network Manager" object and loads
	/// scene index 0.
	/// </summary>
	public void ExitYesButtonClicked() {
		cis.gameOver = true;
		Network.Disconnect();
		Destroy(GameObject.Find("Network Manager"));
		Application.LoadLevel(0);
	}

	public void SetMainHealth(float amount) {
		// "F0" rounds to a whole number, e.g. 57.6 shows as "58".
		mainHealthLabel.text = amount.ToString("F0");
	}

	public void PlayerListInit(string name, int team, int rowIndex, int ninjaType, NetworkPlayer np) {
		// Buffered to all, so every peer, including this one and any that join later, builds the
		// same row through CreateList.
		networkView.RPC("CreateList", RPCMode.AllBuffered, name, team, rowIndex, ninjaType, np);
	}

	public void SetNinjaTag(int ninjaIndex) {
		handSealsPanel.SetActive(true);
		mainHealthBarPanel.SetActive(true);
		feedbackParent.SetActive(true);
		ninjaTag.gameObject.SetActive(true);
		switch(ninjaIndex) {
		case 0: 
			ninjaTag.spriteName = "Fire"; 
			trans.spriteName = "Fire";
			break;
		case 1: 
			ninjaTag.spriteName = "Wind"; 
			trans.spriteName = "Wind";
			break;
		case 2: 
			ninjaTag.spriteName = "Lightning"; 
			trans.spriteName = "Lightning";
			break;
		case 3: 
			ninjaTag.spriteName = "Earth"; 
			trans.spriteName = "Earth";
			break;
		case 4: 
			ninjaTag.spriteName = "Water"; 
			trans.spriteName = "Water";
			break;
		case 5: 
			ninjaTag.spriteName = "Medic"; 
			trans.spriteName = "Medic";
			break;
		}
	}

	[RPC]
	void CreateHelperList() {
		jutsuScript jutsuScript = GameObject.Find("Character Info").GetComponent<jutsuScript>();
		if(jutsuScript != null) {
			foreach(jutsuScript.Jutsu jutsuEntity in jutsuScript.jutsuList) {
				if(jutsuEntity.ninjaType == cis.ninjaType) {
					GameObject go = Instantiate(helperPrefab) as GameObject;
					go.transform.parent = helperParent.transform;
					go.transform.localScale = Vector3.one;
					go.transform.FindChild("Jutsu Name").GetComponent<UILabel>().text = jutsuEntity.jutsuName;
					go.transform.FindChild("Chakra Values").GetComponent<UILabel>().text = string.Format("Cost: [00FF00]{0}[-] / Damage: [FF0000]{1}[-]", jutsuEntity.chakraConsumption, jutsuEntity.damage);

					Transform sealsParent = go.transform.FindChild("Helper Seals");
					int index = 0;
					// Seal slots are children named "1", "2", … in sequence order; each used slot
					// gets its sprite and is switched on, and unused slots keep their prefab
					// state.
					foreach(jutsuScript.SEAL hs in jutsuEntity.handSeals) {
						sealsParent.FindChild((index+1).ToString()).GetComponent<UISprite>().spriteName = GetSpriteName(hs);
						sealsParent.FindChild((index+1).ToString()).gameObject.SetActive(true);
						index++;
					}

					helperParent.GetComponent<UITable>().Reposition();
					helperParent.GetComponent<UISprite>().height += 85;
				}
			}

			showHelper = true;
		}
	}

	/// <summary>
	/// Maps a seal to its sprite name; any unlisted value gives an empty name.
	/// </summary>
	string GetSpriteName(jutsuScript.SEAL seal) {
		switch(seal) {
		case jutsuScript.SEAL.BIRD:
			return "Bird";
		case jutsuScript.SEAL.BOAR:
			return "Boar";
		case jutsuScript.SEAL.DOG:
			return "Dog";
		case jutsuScript.SEAL.DRAGON:
			return "Dragon";
		case jutsuScript.SEAL.HORSE:
			return "Horse";
		case jutsuScript.SEAL.MONKEY:
			return "Monkey";
		case jutsuScript.SEAL.OX:
			return "Ox";
		case jutsuScript.SEAL.RABBIT:
			return "Rabbit";
		case jutsuScript.SEAL.RAM:
			return "Ram";
		case jutsuScript.SEAL.RAT:
			return "Rat";
		case jutsuScript.SEAL.SNAKE:
			return "Snake";
		case jutsuScript.SEAL.TIGER:
			return "Tiger";
		default:
			return string.Empty;
		}
	}

	[RPC]
	void CreateList(string name, int team, int rowIndex, int ninjaType, NetworkPlayer np) {
		if(Network.player == np) {
			SetNinjaTag(ninjaType);
		}

		playerListPanel.SetActive(true);
		playerListBg.SetActive(true);
		
		GameObject go = Instantiate(rightTopRowPrefab) as GameObject;
		// Each team reserves six slots: team 1 rowIndex 0 gives "PlayerRow1", team 2 rowIndex 2
		// gives 6+2+1 = "PlayerRow9". UpdateKillDeadPanel uses the same formula to find the row.
		go.name = "PlayerRow" + (((team-1) * 6) + rowIndex + 1);
		go.transform.parent = playerListPanel.transform;
		go.transform.localScale = new Vector3(240f, 240f, 240f);	//for setting up correct size.
		go.transform.GetChild(0).GetComponent<UILabel>().text = name;
		// Team 1 names are dark red; any other team is dark blue.
		if(team == 1) {
			go.transform.GetChild(0).GetComponent<UILabel>().color = new Color(0.56f, 0f, 0f, 1f);
		} else {
			go.transform.GetChild(0).GetComponent<UILabel>().color = new Color(0f, 0f, 0.56f, 1f);
		}

		playerListBg.GetComponent<UISprite>().height += 25;
		playerListPanel.GetComponent<UITable>().Reposition();
	}

	[RPC]
	void _DecreaseChakra(NetworkPlayer np, NetworkViewID viewID, float chakra, float maxChakra) {
		if(Network.player == np) {
			mainHealthLabel.text = Mathf.RoundToInt(chakra).ToString();
			mainHealthBar.value = chakra/maxChakra;
		} else {
			NetworkView nView = NetworkView.Find(viewID);
			nView.gameObject.GetComponent<healthOnCharScript>().DecreaseHealthLocal(chakra, maxChakra);
		}
	}

	public void InitTimeBar(int initTime, int redTicket, int blueTicket) {
		timerParent.SetActive(true);
		redLabel.text = redTicket.ToString();
		blueLabel.text = blueTicket.ToString();
		totalSeconds = initTime;
		// E.g. 125 seconds gives minutes 2 and seconds 5, shown as "02 : 05".
		int minutes = totalSeconds / 60;
		int seconds = totalSeconds % 60;
		timeLabel.text = string.Format("{0} : {1}", minutes.ToString("D2"), seconds.ToString("D2"));
		networkView.RPC("InitTimer", RPCMode.AllBuffered, timeLabel.text, redLabel.text, blueLabel.text);
		// Started by name so UpdateTicketBar can stop it with StopCoroutine("MainTimer").
		StartCoroutine("MainTimer");
	}

	[RPC]
	void InitTimer(string currentTime, string red, string blue) {
		timerParent.SetActive(true);
		timeLabel.text = currentTime;
		redLabel.text = red;
		blueLabel.text = blue;
	}

	[RPC]
	void UpdateTimer(string currentTime) {
		timeLabel.text = currentTime;
	}	

	/// <summary>
	/// Ticks once a second on the instance that started it. It formats the label locally and sends
	/// it only to the other peers, then ends the match when the count reaches zero.
	/// </summary>
	IEnumerator MainTimer() {
		while(totalSeconds > 0) {
			yield return new WaitForSeconds(1f);
			totalSeconds--;
			int minutes = totalSeconds / 60;
			int seconds = totalSeconds % 60;
			timeLabel.text = string.Format("{0} : {1}", minutes.ToString("D2"), seconds.ToString("D2"));
			networkView.RPC("UpdateTimer", RPCMode.Others, timeLabel.text);
		}

		GameOver();
	}

	[RPC]
	void UpdateKillDeadPanel(int team, int rowIndex, int amount, string type) {
		string targetName = "PlayerRow" + (((team-1) * 6) + rowIndex + 1);
		foreach(Transform child in playerListPanel.transform) {
			if(child.name.Equals(targetName, System.StringComparison.OrdinalIgnoreCase)) {
				if(type.Equals("kill")) {
					UILabel targetLabel = child.FindChild("Label4").GetComponent<UILabel>();
					targetLabel.text = amount.ToString();
				} else if(type.Equals("death")) {
					UILabel targetLabel = child.FindChild("Label5").GetComponent<UILabel>();
					targetLabel.text = amount.ToString();
				}
			}
		}
	}

	[RPC]
	void UpdateTicketBar(int team) {
		if(team == 1) {
			int result = int.Parse(redLabel.text) - 1;
			if(result >= 0) {
				redLabel.text = result.ToString();
			}
			if(result == 0 && Network.isServer) {
				StopCoroutine("MainTimer");
				GameOver();
			}
		} else if(team == 2) {
			int result = int.Parse(blueLabel.text) - 1;
			if(result >= 0) {
				blueLabel.text = result.ToString();
			}
			if(result == 0 && Network.isServer) {
				StopCoroutine("MainTimer");
				GameOver();
			}
		}
	}

	void GameOver() {
		// StopEveybody makes each peer send its statistics to the server. This instance's own
		// statistics are added by a direct call, which supplies the extra report counted in
		// SendStatisticsToServer.
		networkView.RPC("StopEveybody", RPCMode.AllBuffered);
		SendStatisticsToServer(cis.charName, cis.team, cis.ninjaType, cis.kill, cis.death, cis.nOfJutsuPerformed, cis.nOfHandSealsPerformed, cis.nOfDamagePerformed, cis.nOfDamageTaken);
	}

	[RPC]
	void StopEveybody() {
		Debug.Log("Game Ended...");
		cis.gameOver = true;
		cis.isAlive = false;
		networkView.RPC("SendStatisticsToServer", RPCMode.Server, cis.charName, cis.team, cis.ninjaType, cis.kill, cis.death, cis.nOfJutsuPerformed, cis.nOfHandSealsPerformed, cis.nOfDamagePerformed, cis.nOfDamageTaken);
	}

	[RPC]
	void SendStatisticsToServer(string name, int team, int ninjaType, int kill, int death, int jutsuCount, int sealCount, float chakraUsed, float damageTaken) {
		var ps = new playerStatistic();
		ps.charName = name;
		ps.team = team;
		ps.ninjaType = ninjaType;
		ps.kill = kill;
		ps.death = death;
		ps.jutsuCount = jutsuCount;
		ps.sealCount = sealCount;
		ps.chakraUsed = chakraUsed;
		ps.damageTaken = damageTaken;
		statisticsList.Add(ps);

		statisticsSendCount++;
		
		if(statisticsSendCount == Network.connections.Length + 1) {
			Debug.Log("Got all statistics!");
			BuildStatisticsGUI();
		}
	}

	void BuildStatisticsGUI() {
		// Ascending sort by kills, then reversed, gives most kills first; the order of tied
		// players is not fixed.
		statisticsList.Sort(
		   delegate(playerStatistic s1, playerStatistic s2) {
			return s1.kill.CompareTo(s2.kill);
		});
		statisticsList.Reverse();

		int index = 1;
		foreach(playerStatistic ps in statisticsList) {
			// The 1-based rank becomes each row's object name, so the rows order by rank.
			networkView.RPC("CreateStatistics", RPCMode.AllBuffered, index.ToString(), ps.charName, ps.team, ps.ninjaType, ps.kill, ps.death, ps.jutsuCount, ps.sealCount, ps.chakraUsed, ps.damageTaken);
			index++;
		}

		int red = int.Parse(redLabel.text);
		int blue = int.Parse(blueLabel.text);
		int spriteIndex = -1;
		
		// More remaining red tickets picks texture 0, more blue picks 1, and a tie picks 2, e.g.
		// red 3 and blue 5 gives 1.
		if(red == blue) {
			spriteIndex = 2;
		} else if(red > blue) {
			spriteIndex = 0;
		} else {
			spriteIndex = 1;
		}
		
		StartCoroutine(StatisticsPanelWithDelay(spriteIndex));
	}

	[RPC]
	void CreateStatistics(string objName, string name, int team, int ninjaType, int kill, int death, int jutsuCount, int sealCount, float chakraUsed, float damageTaken) {
		GameObject go = Instantiate(statisticsPrefab) as GameObject;
		go.transform.parent = rowsHeader.transform;
		go.transform.localScale = Vector3.one;
		go.name = objName;
		
		UISprite type = go.transform.FindChild("Type").GetComponent<UISprite>();
		// An unlisted ninjaType keeps the prefab's sprite.
		switch(ninjaType) {
		case 0:
			type.spriteName = "Fire";
			break;
		case 1:
			type.spriteName = "Wind";
			break;
		case 2:
			type.spriteName = "Lightning";
			break;
		case 3:
			type.spriteName = "Earth";
			break;
		case 4:
			type.spriteName = "Water";
			break;
		case 5:
			type.spriteName = "Medic";
			break;
		}
		go.transform.FindChild("Name").GetComponent<UILabel>().text = name;
		go.transform.FindChild("Kills").GetComponent<UILabel>().text = kill.ToString();
		go.transform.FindChild("Deaths").GetComponent<UILabel>().text = death.ToString();
		go.transform.FindChild("NoOfJutsus").GetComponent<UILabel>().text = jutsuCount.ToString();
		go.transform.FindChild("NoOfSeals").GetComponent<UILabel>().text = sealCount.ToString();
		// Floats are floored for display, e.g. 12.9 shows "12".
		go.transform.FindChild("Chakra Used").GetComponent<UILabel>().text = Mathf.FloorToInt(chakraUsed).ToString();
		go.transform.FindChild("Damage Taken").GetComponent<UILabel>().text = Mathf.FloorToInt(damageTaken).ToString();

		if(team == 1) {
			go.transform.FindChild("border").GetComponent<UISprite>().color = Color.red;
		} else if(team == 2) {
			go.transform.FindChild("border").GetComponent<UISprite>().color = Color.blue;
		}
	}

	IEnumerator StatisticsPanelWithDelay(int index) {
		// Waits two seconds after the rows are sent before every peer opens the panel.
		yield return new WaitForSeconds(2.0f);
		networkView.RPC("ShowStatisticsPanel", RPCMode.AllBuffered, index);
	}

	[RPC]
	void ShowStatisticsPanel(int index) {
		// Index comes from BuildStatisticsGUI (0 to 2), so victorious needs at least three
		// textures.
		victoryHeader.mainTexture = victorious[index];
		statisticsPanel.SetActive(true);
		helperParent.SetActive(false);
		rowsHeader.GetComponent<UITable>().Reposition();
	}

	public void CloseFeedbackMenu() {
		feedbackParent.SetActive(false);
	}

	[RPC]
	void RemoveLocalHelathBar(string id) {
		Destroy(otherHealthBars.transform.FindChild(id).gameObject);
	}
}
