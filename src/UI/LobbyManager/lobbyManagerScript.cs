/*
 * Runs a networked game lobby on Unity's legacy networking: the host starts a server and keeps the
 * player list, and clients connect and send their requests to it by RPC. Host actions call the
 * list-editing helpers directly. Client actions reach server RPC handlers that do the same work,
 * keyed by the sender's NetworkPlayer. After each change the server broadcasts buffered RPCs that
 * every peer uses to show, hide or update rows in the spectator, team A and team B panels, so late
 * joiners replay the current layout. An active row marks an occupied slot. The host edits the game
 * settings, mirrors them to clients, and on start hands settings and players to the network
 * manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class lobbyManagerScript : MonoBehaviour {
	public GameObject lobbyPanel;
	public GameObject joinPanel;
	public GameObject createPanel;
	public GameObject feedbackPanel;
	public GameObject mainPanel;

	public GameObject infoLabel;
	public GameObject feedbackLabel;

	public GameObject backButton;
	public GameObject startButton;

	/// <summary>
	/// Stored by SetHostPlayerData or SetClientPlayerData and read later in the connection
	/// callbacks.
	/// </summary>
	string playerName;
	string gameMode;
	string map;
	/// <summary>
	/// Header text built on the host in OnServerInitialized and sent to each client as it connects.
	/// </summary>
	string clientSideInfo;
	/// <summary>
	/// Filled only on the host, by OnServerInitialized and the AddNewPlayer RPC; clients only see
	/// the panels the RPCs draw.
	/// </summary>
	List<PlayerInfos> playerList;

	public GameObject spectatorRowsPanel;
	public GameObject teamARowsPanel;
	public GameObject teamBRowsPanel;

	/// <summary>
	/// Rows in each panel's child order; a player's rowIndex indexes the array for their team.
	/// </summary>
	GameObject[] spectatorRows;
	GameObject[] teamARows;
	GameObject[] teamBRows;

	// Game Setup Data
	public UIInput maxChakra;
	public UIInput cooldown;
	public UIInput timeMins;
	public UIInput timeSecs;
	public UIInput redTicket;
	public UIInput blueTicket;
	public UIInput spawnTime;

	/// <summary>
	/// playerCount is the connection limit given to InitializeServer; port is used both to host and
	/// to connect.
	/// </summary>
	int playerCount = 12;
	int port = 1923;

	/// <summary>
	/// Parallel arrays indexed by ninjaType to build the popup text, e.g. index 2 gives "Lightning"
	/// + " $3"; an index outside 0 to 5 throws.
	/// </summary>
	string[] ninjaTypes = { "Fire", "Wind", "Lightning", "Earth", "Water", "Medic" };
	string[] suffixes = { " $1", " $2", " $3", " $4", " $5", " $6" };

	void Awake()
	{
		networkView.group = 0;
	}

	// Use this for initialization
	void Start () {
		playerList = new List<PlayerInfos>();
		// Arrays are sized from the panels' child counts, so row i is child i of its panel.
		spectatorRows = new GameObject[spectatorRowsPanel.transform.childCount];
		teamARows = new GameObject[teamARowsPanel.transform.childCount];
		teamBRows = new GameObject[teamBRowsPanel.transform.childCount];

		for(int i = 0; i < spectatorRows.Length; i++)
		{
			spectatorRows[i] = spectatorRowsPanel.transform.GetChild(i).gameObject;
		}
		for(int i = 0; i < teamARows.Length; i++)
		{
			teamARows[i] = teamARowsPanel.transform.GetChild(i).gameObject;
		}
		for(int i = 0; i < teamBRows.Length; i++)
		{
			teamBRows[i] = teamBRowsPanel.transform.GetChild(i).gameObject;
		}

		startButton.GetComponent<UIButton>().isEnabled = true;
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnStartButtonClick()
	{
		// Only the host can start; on clients the click does nothing.
		if(Network.isServer)
		{
			networkManagerScript networkManager = GameObject.Find("Network Manager").GetComponent<networkManagerScript>();

			// int.Parse throws FormatException on empty or non-numeric input, which stops the
			// method before anything reaches the network manager.
			int _maxChakra = int.Parse(maxChakra.value);
			int _cooldown = int.Parse(cooldown.value);
			// Total seconds, e.g. 5 minutes and 30 seconds give 5 * 60 + 30 = 330.
			int _time = int.Parse(timeMins.value) * 60 + int.Parse(timeSecs.value);
			int _redTicket = int.Parse(redTicket.value);
			int _blueTicket = int.Parse(blueTicket.value);
			int _spawnTime = int.Parse(spawnTime.value);
			networkManager.SetGameSettings(_maxChakra, _cooldown, _time, _redTicket, _blueTicket, _spawnTime);
			// Every entry is copied, including the host's own, with its team, row and ninja type.
			for(int i = 0; i < playerList.Count; i++)
			{
				networkManager.SetPlayerData(playerList[i].name, playerList[i].player, playerList[i].isReady, playerList[i].team, playerList[i].ninjaType, playerList[i].playerType, playerList[i].rowIndex);
			}
			CancelInvoke();

			// The level load comes last, after the settings and every player have been handed
			// over.
			networkManager.gameMode = gameMode;
			networkManager.map = map;
			networkManager.LetsLoadLevel();
		}
	}

	public void OnBackButtonClick()
	{
		if(Network.isServer)
		{
			// Clients are dropped with a disconnection notice before the server itself shuts down.
			foreach(NetworkPlayer player in Network.connections)
				Network.CloseConnection(player, true);
			Network.Disconnect();

			lobbyPanel.SetActive(false);
			createPanel.SetActive(true);
			// Clearing the list and hiding every row frees all slots for FindEmptyRow when a new
			// server is started.
			playerList.Clear();

			foreach(GameObject go in teamARows)
			{
				go.SetActive(false);
			}
			foreach(GameObject go in teamBRows)
			{
				go.SetActive(false);
			}
			foreach(GameObject go in spectatorRows)
			{
				go.SetActive(false);
			}
		}
		else
		{
			// A client just leaves and returns to the join panel.
			Network.Disconnect();

			lobbyPanel.SetActive(false);
			joinPanel.SetActive(true);
		}
	}
	
	public void ChangeReady(bool ready)
	{		
		if(Network.isServer)
		{
			SetReady(Network.player, ready);
		}
		else
		{
			networkView.RPC("ReadyChanged", RPCMode.Server, ready);
		}
	}

	/// <summary>
	/// PlayerInfos is a struct, so the entry is copied, changed and written back. The new state
	/// goes out AllBuffered, so later joiners also get it. A player not in the list changes
	/// nothing.
	/// </summary>
	void SetReady(NetworkPlayer np, bool ready)
	{
		for(int i = 0; i < playerList.Count; i++)
		{
			if(playerList[i].player == np)
			{
				PlayerInfos pInfo = playerList[i];
				pInfo.isReady = ready;
				playerList[i] = pInfo;
				networkView.RPC("SendReadyToAll", RPCMode.AllBuffered, pInfo.team, pInfo.rowIndex, pInfo.isReady);
				break;
			}
		}
	}

	/// <summary>
	/// Runs on the host every 0.1 seconds for as long as the coroutine lives, showing the start
	/// button only while every listed player is ready and on a team.
	/// </summary>
	IEnumerator _CheckTotalReady()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.1f);

			bool isOK = true;
			foreach(PlayerInfos pInfo in playerList)
			{
				// Spectators (team 0) block the start even when ready; an empty list would leave
				// isOK true.
				if(!pInfo.isReady || pInfo.team == 0)
				{
					isOK = false;
				}
			}

			if(isOK)
			{
				startButton.SetActive(true);
			}
			else
			{
				startButton.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Host applies its own change directly; a client asks the server, which applies it for the
	/// sender.
	/// </summary>
	public void ChangeNinjaType(int index)
	{
		if(Network.isServer)
		{
			SetNinjaType(Network.player, index);
		}
		else
		{			
			networkView.RPC("NinjaTypeChanged", RPCMode.Server, index);
		}
	}

	/// <summary>
	/// Same copy, change and write-back as SetReady, then a buffered broadcast of the new type for
	/// that team and row.
	/// </summary>
	void SetNinjaType(NetworkPlayer np, int index)
	{
		for(int i = 0; i < playerList.Count; i++)
		{
			if(playerList[i].player == np)
			{
				PlayerInfos pInfo = playerList[i];
				pInfo.ninjaType = index;
				playerList[i] = pInfo;
				networkView.RPC("SendNinjaTypeToAll", RPCMode.AllBuffered, pInfo.team, pInfo.rowIndex, pInfo.ninjaType);
				break;
			}
		}
	}

	public void SpecButtonClicked()
	{
		if(Network.isServer)
		{
			// playerList[0] is the host's own entry, because OnServerInitialized adds it first.
			if(!IsAlreadyInPanel(0, playerList[0].player))
			{
				int i = FindEmptyRow(0);
				// A full panel returns -1 and leaves the player where they are.
				if(i >= 0)
				{
					// Must run before SetPlayerTeam, because it reads the old team and row to hide
					// that row on every peer.
					DeleteOldLocation(Network.player);
					SetPlayerTeam(0, i, Network.player);
					networkView.RPC("AddToSpectators", RPCMode.AllBuffered, playerList[0].name, i, playerList[0].player);
				}
			}
		}
		else
		{
			networkView.RPC("ChangeToSpectator", RPCMode.Server);
		}
	}

	public void TeamAButtonClicked()
	{
		if(Network.isServer)
		{
			if(!IsAlreadyInPanel(1, playerList[0].player))
			{
				int i = FindEmptyRow(1);
				if(i >= 0)
				{
					DeleteOldLocation(Network.player);
					SetPlayerTeam(1, i, Network.player);
					// Read back after SetPlayerTeam, so the broadcast carries the new row together
					// with the current ready state and ninja type.
					PlayerInfos pInfo = GetPlayerData(playerList[0].player);
					networkView.RPC("AddToTeamA", RPCMode.AllBuffered, pInfo.name, pInfo.isReady, pInfo.ninjaType, i, pInfo.player);
				}
			}
		}
		else
		{
			networkView.RPC("ChangeToTeamA", RPCMode.Server);
		}
	}
	
	public void TeamBButtonClicked()
	{
		if(Network.isServer)
		{
			if(!IsAlreadyInPanel(2, playerList[0].player))
			{
				int i = FindEmptyRow(2);
				if(i >= 0)
				{
					DeleteOldLocation(Network.player);
					SetPlayerTeam(2, i, Network.player);
					PlayerInfos pInfo = GetPlayerData(playerList[0].player);
					networkView.RPC("AddToTeamB", RPCMode.AllBuffered, pInfo.name, pInfo.isReady, pInfo.ninjaType, i, pInfo.player);
				}
			}
		}
		else
		{
			networkView.RPC("ChangeToTeamB", RPCMode.Server);
		}
	}

	/// <summary>
	/// Only stores the lobby data and starts the server; the lobby panel and the host's entry
	/// appear later, in OnServerInitialized.
	/// </summary>
	public void SetHostPlayerData(string playerName, string password, string gameMode, string map)
	{
		this.playerName = playerName;
		this.gameMode = gameMode;
		this.map = map;

		// An empty password leaves Network.incomingPassword as it was.
		if(password.Length > 0)
		{
			Network.incomingPassword = password;
		}

		// NAT punchthrough is requested only when the machine has no public address.
		bool useNat = !Network.HavePublicAddress();
		NetworkConnectionError error = Network.InitializeServer(playerCount, port, useNat);
		if(error != NetworkConnectionError.NoError)
		{
			feedbackLabel.GetComponent<UILabel>().text = error.ToString();
			feedbackPanel.SetActive(true);
			return;
		}
	}

	/// <summary>
	/// Returns a default PlayerInfos (null name, team 0, row 0) when the player is not in the list.
	/// </summary>
	PlayerInfos GetPlayerData(NetworkPlayer np)
	{
		for(int i = 0; i < playerList.Count; i++)
		{
			if(playerList[i].player == np)
			{
				return playerList[i];
			}
		}

		return new PlayerInfos();
	}

	/// <summary>
	/// Updates only the list entry; the callers send the panel RPCs themselves.
	/// </summary>
	void SetPlayerTeam(int team, int rowIndex, NetworkPlayer np)
	{
		for(int i = 0; i < playerList.Count; i++)
		{
			if(playerList[i].player == np)
			{
				PlayerInfos pInfo = playerList[i];
				pInfo.team = team;
				pInfo.rowIndex = rowIndex;
				playerList[i] = pInfo;
				break;
			}
		}
	}

	/// <summary>
	/// Reads the player's current team and row and tells every peer to hide that row.
	/// </summary>
	void DeleteOldLocation(NetworkPlayer np)
	{
		int oldType = -1;
		int oldRowIndex = -1;

		for(int i = 0; i < playerList.Count; i++)
		{
			if(playerList[i].player == np)
			{
				oldType = playerList[i].team;
				oldRowIndex = playerList[i].rowIndex;
				break;
			}
		}

		// For an unknown player this sends -1, -1, which matches no branch in
		// DeletePlayerFromPanel and hides nothing.
		networkView.RPC("DeletePlayerFromPanel", RPCMode.AllBuffered, oldType, oldRowIndex);
	}

	/// <summary>
	/// True only when the player is listed and already on that team; unknown players give false.
	/// </summary>
	bool IsAlreadyInPanel(int teamIndex, NetworkPlayer np)
	{
		for(int i = 0; i < playerList.Count; i++)
		{
			if(playerList[i].player == np)
			{
				if(playerList[i].team == teamIndex)
				{
					Debug.Log("Already in it!");
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first inactive row of the panel, e.g. rows 0 and 1 active and row 2 hidden gives
	/// 2. Returns -1 when the panel is full or teamIndex is not 0, 1 or 2.
	/// </summary>
	int FindEmptyRow(int teamIndex)
	{
		if(teamIndex == 0)
		{
			for(int i = 0; i < spectatorRows.Length; i++)
			{
				if(!spectatorRows[i].activeSelf)
				{
					return i;
				}
			}
		}
		else if(teamIndex == 1)
		{
			for(int i = 0; i < teamARows.Length; i++)
			{
				if(!teamARows[i].activeSelf)
				{
					return i;
				}
			}
		}
		else if(teamIndex == 2)
		{
			for(int i = 0; i < teamBRows.Length; i++)
			{
				if(!teamBRows[i].activeSelf)
				{
					return i;
				}
			}
		}
		return -1;
	}

	public void SetClientPlayerData(string playerName, string ip, string password)
	{
		this.playerName = playerName;
		NetworkConnectionError error;
		// The password overload is used only when a password was typed.
		if(password.Length > 0)
		{
			error = Network.Connect(ip, port, password);
		}
		else
		{
			error = Network.Connect(ip, port);
		}
		// Only errors returned at once show here; failures found later arrive in
		// OnFailedToConnect.
		if(error != NetworkConnectionError.NoError)
		{
			feedbackLabel.GetComponent<UILabel>().text = error.ToString();
			feedbackPanel.SetActive(true);
			return;
		}

		// Clients cannot start the game, so their start button is greyed out.
		startButton.GetComponent<UIButton>().isEnabled = false;
	}

	/// <summary>
	/// Removes only the first entry for that player.
	/// </summary>
	void RemoveFromList(NetworkPlayer player)
	{
		for(int i = 0; i < playerList.Count; i++)
		{
			if(playerList[i].player == player)
			{
				playerList.Remove(playerList[i]);
				return;
			}
		}
	}

	void OnServerInitialized()
	{
		lobbyPanel.SetActive(true);
		// Declared without new, so every field must be assigned before the struct is used.
		// playerType 0 marks the host, and clients get 1.
		PlayerInfos pInfo;
		pInfo.name = playerName;
		pInfo.player = Network.player;
		pInfo.isReady = false;
		pInfo.team = 0;
		pInfo.ninjaType = 0;
		pInfo.playerType = 0;
		pInfo.rowIndex = -1;
		int index = FindEmptyRow(0);
		pInfo.rowIndex = index;
		playerList.Add(pInfo);
		// Buffered, so clients that join later also draw the host in the spectator panel.
		networkView.RPC("AddToSpectators", RPCMode.AllBuffered, playerList[0].name, index, playerList[0].player);

		// The bracketed hex codes are NGUI colour tags: labels in orange, values in white.
		infoLabel.GetComponent<UILabel>().text = "[FFB517]Server IP: [FFFFFF]" + Network.player.ipAddress + 
			                                     "   [FFB517]Game Mode: [FFFFFF]" + gameMode +
			                                     "   [FFB517]Map: [FFFFFF]" + map;

		// Shows the host's name rather than its IP; OnPlayerConnected sends this to each new
		// client.
		clientSideInfo = "[FFB517]Server Owner: [FFFFFF]" + pInfo.name +
			             "   [FFB517]Game Mode: [FFFFFF]" + gameMode +
			             "   [FFB517]Map: [FFFFFF]" + map;

		if(Network.isServer)
		{
			StartCoroutine("_CheckTotalReady");
		}

		// The host may edit the settings, so their inputs and colliders are switched on.
		maxChakra.enabled = true;
		maxChakra.GetComponent<BoxCollider>().enabled = true;
		cooldown.enabled = true;
		cooldown.GetComponent<BoxCollider>().enabled = true;
		timeMins.enabled = true;
		timeMins.GetComponent<BoxCollider>().enabled = true;
		timeSecs.enabled = true;
		timeSecs.GetComponent<BoxCollider>().enabled = true;
		redTicket.enabled = true;
		redTicket.GetComponent<BoxCollider>().enabled = true;
		blueTicket.enabled = true;
		blueTicket.GetComponent<BoxCollider>().enabled = true;
		spawnTime.enabled = true;
		spawnTime.GetComponent<BoxCollider>().enabled = true;
	}

	void OnConnectedToServer()
	{
		// Registers this client's name with the server, which adds it to the list and puts it in
		// the spectator panel for everyone.
		networkView.RPC("AddNewPlayer", RPCMode.Server, playerName);
		lobbyPanel.SetActive(true);
		// Clients cannot edit the settings; they receive the host's values through
		// _SettingsUpdated.
		maxChakra.enabled = false;
		maxChakra.GetComponent<BoxCollider>().enabled = false;
		cooldown.enabled = false;
		cooldown.GetComponent<BoxCollider>().enabled = false;
		timeMins.enabled = false;
		timeMins.GetComponent<BoxCollider>().enabled = false;
		timeSecs.enabled = false;
		timeSecs.GetComponent<BoxCollider>().enabled = false;
		redTicket.enabled = false;
		redTicket.GetComponent<BoxCollider>().enabled = false;
		blueTicket.enabled = false;
		blueTicket.GetComponent<BoxCollider>().enabled = false;
		spawnTime.enabled = false;
		spawnTime.GetComponent<BoxCollider>().enabled = false;
	}

	void OnPlayerConnected(NetworkPlayer player)
	{
		Debug.Log("server player: " + Network.player.ToString() + " / client player: " + player.ToString());
		Debug.Log("Length: " + Network.connections.Length.ToString());
		// Both calls go straight to the new player, so they see the header and the current
		// settings at once.
		networkView.RPC("ServerInfo", player, clientSideInfo);
		networkView.RPC("_SettingsUpdated", player, 
		                maxChakra.value, 
		                cooldown.value, 
		                timeMins.value, 
		                timeSecs.value,
		                redTicket.value,
		                blueTicket.value,
		                spawnTime.value);

		// Eleven clients plus the host fill the twelve slots passed to InitializeServer.
		if(Network.connections.Length == 11)
		{
			Network.maxConnections = -1;
		}
	}

	void OnPlayerDisconnected(NetworkPlayer player)
	{
		// Runs before RemoveFromList, because it needs the player's entry to find the row to hide.
		DeleteOldLocation(player);
		RemoveFromList(player);
		Debug.Log("Clean up after player " + player);
		// Clears buffered RPCs tied to that player and destroys its networked objects.
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
		Debug.Log("Length: " + Network.connections.Length.ToString());
	}
	
	void OnFailedToConnect(NetworkConnectionError error)
	{
		// While the create, join or main panel is visible, the error is not shown.
		if(createPanel.activeSelf || joinPanel.activeSelf || mainPanel.activeSelf)
			return;

		feedbackLabel.GetComponent<UILabel>().text = error.ToString(); 
		feedbackPanel.SetActive(true);
	}
	
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		// On the host the back button already handles the UI, so it returns here.
		if(Network.isServer)
			return;
		
		lobbyPanel.SetActive(false);
		feedbackLabel.GetComponent<UILabel>().text = info.ToString(); 
		feedbackPanel.SetActive(true);
	}

	public void SettingsUpdated()
	{
		// OthersBuffered sends the values to current clients and keeps them for later joiners, in
		// addition to the direct send in OnPlayerConnected.
		networkView.RPC("_SettingsUpdated", RPCMode.OthersBuffered, 
		                maxChakra.value, 
		                cooldown.value, 
		                timeMins.value, 
		                timeSecs.value,
		                redTicket.value,
		                blueTicket.value,
		                spawnTime.value);
	}

	/// <summary>
	/// Values travel as the raw input strings; they are parsed only when the host starts the game.
	/// </summary>
	[RPC]
	void _SettingsUpdated(string maxChakraVal, string cooldownVal, string timeMinsVal, string timeSecsVal, string redTicketVal, string blueTicketVal, string spawnTimeVal)
	{
		maxChakra.value = maxChakraVal;
		cooldown.value = cooldownVal;
		timeMins.value = timeMinsVal;
		timeSecs.value = timeSecsVal;
		redTicket.value = redTicketVal;
		blueTicket.value = blueTicketVal;
		spawnTime.value = spawnTimeVal;
	}

	[RPC]
	void ServerInfo(string info)
	{
		infoLabel.GetComponent<UILabel>().text = info;
	}

	[RPC]
	void SendReadyToAll(int team, int rowIndex, bool ready)
	{
		// Spectator rows have no ready toggle, so team 0 is ignored. A ready player's popup is
		// locked so the ninja type cannot change.
		if(team == 1)
		{
			teamARows[rowIndex].transform.FindChild("Toggle").GetComponent<UIToggle>().value = ready;
			teamARows[rowIndex].transform.FindChild("Popup List").GetComponent<UIButton>().isEnabled = !ready;
		}
		else if(team == 2)
		{
			teamBRows[rowIndex].transform.FindChild("Toggle").GetComponent<UIToggle>().value = ready;
			teamBRows[rowIndex].transform.FindChild("Popup List").GetComponent<UIButton>().isEnabled = !ready;
		}
	}

	[RPC]
	void SendNinjaTypeToAll(int team, int rowIndex, int ninjaType)
	{
		if(team == 1)
		{
			teamARows[rowIndex].transform.FindChild("Popup List").GetComponent<UIPopupList>().value = ninjaTypes[ninjaType] + suffixes[ninjaType];
		}
		else if(team == 2)
		{
			teamBRows[rowIndex].transform.FindChild("Popup List").GetComponent<UIPopupList>().value = ninjaTypes[ninjaType] + suffixes[ninjaType];
		}
	}

	/// <summary>
	/// Hiding the row frees it for FindEmptyRow, and Reposition closes the gap: a UITable for
	/// spectators and a UIGrid for the teams.
	/// </summary>
	[RPC]
	void DeletePlayerFromPanel(int team, int rowIndex)
	{
		if(team == 0)
		{
			spectatorRows[rowIndex].SetActive(false);
			spectatorRowsPanel.GetComponent<UITable>().Reposition();
		}
		else if(team == 1)
		{
			teamARows[rowIndex].SetActive(false);
			teamARowsPanel.GetComponent<UIGrid>().Reposition();
		}
		else if(team == 2)
		{
			teamBRows[rowIndex].SetActive(false);
			teamBRowsPanel.GetComponent<UIGrid>().Reposition();
		}
	}

	[RPC]
	void AddToSpectators(string name, int rowIndex, NetworkPlayer np)
	{
		// The name label is the row's first child.
		spectatorRows[rowIndex].transform.GetChild(0).GetComponent<UILabel>().text = name;
		spectatorRows[rowIndex].SetActive(true);
		spectatorRowsPanel.GetComponent<UITable>().Reposition();
	}
	
	[RPC]
	void AddToTeamA(string name, bool ready, int ninjaType, int rowIndex, NetworkPlayer np)
	{
		// Only the peer who owns the row can use its toggle and popup, and the popup only while
		// not ready; every other peer sees the row locked.
		if(Network.player == np)
		{
			teamARows[rowIndex].transform.FindChild("Popup List").GetComponent<UIButton>().isEnabled = !ready;
			teamARows[rowIndex].transform.FindChild("Toggle").GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			teamARows[rowIndex].transform.FindChild("Popup List").GetComponent<UIButton>().isEnabled = false;
			teamARows[rowIndex].transform.FindChild("Toggle").GetComponent<UIButton>().isEnabled = false;
		}
		// The row is filled in first and then activated; an active row also marks the slot as
		// taken.
		teamARows[rowIndex].transform.FindChild("Popup List").GetComponent<UIPopupList>().value = ninjaTypes[ninjaType] + suffixes[ninjaType];
		teamARows[rowIndex].transform.FindChild("Sprite").GetChild(0).GetComponent<UILabel>().text = name;
		teamARows[rowIndex].transform.FindChild("Toggle").GetComponent<UIToggle>().value = ready;
		teamARows[rowIndex].SetActive(true);
		teamARowsPanel.GetComponent<UIGrid>().Reposition();
	}
	
	[RPC]
	void AddToTeamB(string name, bool ready, int ninjaType, int rowIndex, NetworkPlayer np)
	{
		// Same rules as AddToTeamA, applied to the team B rows.
		if(Network.player == np)
		{
			teamBRows[rowIndex].transform.FindChild("Popup List").GetComponent<UIButton>().isEnabled = !ready;
			teamBRows[rowIndex].transform.FindChild("Toggle").GetComponent<UIButton>().isEnabled = true;
		}
		else
		{
			teamBRows[rowIndex].transform.FindChild("Popup List").GetComponent<UIButton>().isEnabled = false;
			teamBRows[rowIndex].transform.FindChild("Toggle").GetComponent<UIButton>().isEnabled = false;
		}
		teamBRows[rowIndex].transform.FindChild("Popup List").GetComponent<UIPopupList>().value = ninjaTypes[ninjaType] + suffixes[ninjaType];
		teamBRows[rowIndex].transform.FindChild("Sprite").GetChild(0).GetComponent<UILabel>().text = name;
		teamBRows[rowIndex].transform.FindChild("Toggle").GetComponent<UIToggle>().value = ready;
		teamBRows[rowIndex].SetActive(true);
		teamBRowsPanel.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Runs on the server for each joining client. The sender comes from NetworkMessageInfo, and
	/// the client starts as a not-ready spectator in the first free row.
	/// </summary>
	[RPC]
	void AddNewPlayer(string name, NetworkMessageInfo info)
	{
		PlayerInfos pInfo;
		pInfo.name = name;
		pInfo.player = info.sender;
		pInfo.isReady = false;
		pInfo.team = 0;
		pInfo.ninjaType = 0;
		pInfo.playerType = 1;
		int index = FindEmptyRow(0);
		pInfo.rowIndex = index;
		playerList.Add(pInfo);
		networkView.RPC("AddToSpectators", RPCMode.AllBuffered, name, index, info.sender);
	}

	/// <summary>
	/// Server side of SpecButtonClicked for a client, using the sender in place of the host's own
	/// entry.
	/// </summary>
	[RPC]
	void ChangeToSpectator(NetworkMessageInfo info)
	{
		if(!IsAlreadyInPanel(0, info.sender))
		{
			int i = FindEmptyRow(0);
			if(i >= 0)
			{
				DeleteOldLocation(info.sender);
				SetPlayerTeam(0, i, info.sender);
				PlayerInfos pInfo = GetPlayerData(info.sender);
				networkView.RPC("AddToSpectators", RPCMode.AllBuffered, pInfo.name, i, info.sender);
			}
		}
	}
	
	/// <summary>
	/// Server side of TeamAButtonClicked for a client: same checks and order, keyed by the sender.
	/// </summary>
	[RPC]
	void ChangeToTeamA(NetworkMessageInfo info)
	{
		if(!IsAlreadyInPanel(1, info.sender))
		{
			int i = FindEmptyRow(1);
			if(i >= 0)
			{
				DeleteOldLocation(info.sender);
				SetPlayerTeam(1, i, info.sender);
				PlayerInfos pInfo = GetPlayerData(info.sender);
				networkView.RPC("AddToTeamA", RPCMode.AllBuffered, pInfo.name, pInfo.isReady, pInfo.ninjaType, i, info.sender);
			}
		}
	}
	
	/// <summary>
	/// Server side of TeamBButtonClicked for a client: same checks and order, keyed by the sender.
	/// </summary>
	[RPC]
	void ChangeToTeamB(NetworkMessageInfo info)
	{
		if(!IsAlreadyInPanel(2, info.sender))
		{
			int i = FindEmptyRow(2);
			if(i >= 0)
			{
				DeleteOldLocation(info.sender);
				SetPlayerTeam(2, i, info.sender);
				PlayerInfos pInfo = GetPlayerData(info.sender);
				networkView.RPC("AddToTeamB", RPCMode.AllBuffered, pInfo.name, pInfo.isReady, pInfo.ninjaType, i, info.sender);
			}
		}
	}

	/// <summary>
	/// The sender's identity comes from the message itself, not from a parameter the client passes.
	/// </summary>
	[RPC]
	void NinjaTypeChanged(int index, NetworkMessageInfo info)
	{
		SetNinjaType(info.sender, index);
	}
	
	[RPC]
	void ReadyChanged(bool ready, NetworkMessageInfo info)
	{
		SetReady(info.sender, ready);
	}

	/// <summary>
	/// team is 0 for spectators, 1 for team A and 2 for team B; rowIndex indexes that team's row
	/// array.
	/// </summary>
	struct PlayerInfos
	{
		public string name;
		public NetworkPlayer player;
		public bool isReady;
		public int team;
		public int ninjaType;
		public int playerType;
		public int rowIndex;
	}
}
