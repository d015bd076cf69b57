/*
 * Keeps one object alive across scene loads to do four jobs. It collects a lobby entry per player
 * and holds the match settings. When play starts, it sends each player its own entry and the
 * settings by RPC. It also loads the map on every peer and tells the server when each peer has
 * arrived. LoadLevel pauses incoming messages until OnLevelWasLoaded resumes them; after scene 1
 * loads, AnnounceArrival runs and the server counts arrivals in PlayerComeIn. When every peer has
 * arrived, the spawn manager's BeginButtonClicked runs. That in turn calls DistributeCharInfos and
 * GameBegin, which read the values SetGameSettings stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class networkManagerScript : MonoBehaviour {

	public GameObject CharInfoObject;
	
	/// <summary>
	/// One lobby entry, stored by value in playerList.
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

    List<PlayerInfos> playerList;

    public string gameMode;
    public string map;
    /// <summary>
    /// Sent as lastLevelPrefix + 1 on each load, so the first load from 0 sends 1.
    /// </summary>
    private int lastLevelPrefix;

	
	int playerCount = 0;
	spawnManagerScript sms;

    public int maxChakra;
    public int cooldown;
    public int timeLimit;
    public int redPoints;
    public int bluePoints;
    public int spawnTime;
    
    void Awake()
    {

        DontDestroyOnLoad (this.gameObject);
		
		// Putting this view's RPCs in group 1 lets LetsLoadLevel clear its buffered calls with
		// RemoveRPCsInGroup(1).
		networkView.group = 1;
    }

    // Use this for initialization
    void Start()
    {
        // The list is created here, so SetPlayerData called before Start would find it null.
        playerList = new List<PlayerInfos>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetPlayerData(string name, NetworkPlayer player, bool isReady, int team, int ninjaType, int playerType, int rowIndex)
    {
        PlayerInfos tempInfo = new PlayerInfos();

        tempInfo.name = name;
        tempInfo.player = player; 
        tempInfo.isReady = isReady;
        tempInfo.team = team; 
        tempInfo.ninjaType = ninjaType;
        tempInfo.playerType = playerType;
        tempInfo.rowIndex = rowIndex;

        // Entries are appended with no duplicate check, so registering the same player twice gives
        // two entries.
        playerList.Add(tempInfo);
    }
	
	public void DistributeCharInfos()
	{
		InGameGUIManagerScript igm = GameObject.Find("GUI Manager").GetComponent<InGameGUIManagerScript>();
		
		Debug.Log (playerList.Count);
		
		PlayerInfos[] piArray = playerList.ToArray();
		
		foreach (PlayerInfos element in piArray)
		{	
			// Remote players get their entry by RPC. The local branch reads playerList[0] rather
			// than element, so the host's own entry is expected to be first in the list.
			if(element.player != Network.player)
				networkView.RPC("SetMyInfo",element.player, element.name, element.team, element.ninjaType
						, element.rowIndex, maxChakra, cooldown, spawnTime);
			else
				SetMyInfo(playerList[0].name, playerList[0].team, playerList[0].ninjaType, 
						playerList[0].rowIndex, maxChakra, cooldown, spawnTime);
		}	 
		
		// The GUI player list is filled only after every player has been sent its info.
		foreach(PlayerInfos element in piArray)
		{
			igm.PlayerListInit (element.name, element.team, element.rowIndex, element.ninjaType, element.player);
		}
		
		// AllBuffered means peers that receive the buffered calls later still build the helper
		// list.
		igm.networkView.RPC("CreateHelperList", RPCMode.AllBuffered);
	}
	
	[RPC]
	void SetMyInfo(string name, int team, int ninjaType, int rowIndex, 
		int _maxChakra, int _cooldown, int _spawnTime)
	{
		
			
		// CharInfoObject must already be set, either in the inspector or by AnnounceArrival in the
		// loaded scene.
		charInfoScript ci = CharInfoObject.GetComponent<charInfoScript>();
		ci.SetCharInfo(name, team, ninjaType, rowIndex, _maxChakra, _cooldown, _spawnTime);
	}
	
	public void LetsLoadLevel()
	{
		Debug.Log ("Loading...");
		
		// Delete all rpc in group 0 and 1 to allow loading level
		Network.RemoveRPCsInGroup(0);
		Network.RemoveRPCsInGroup(1);
		
		// OthersBuffered does not run on the sender, so the server loads the map itself just
		// below. The level name is always "Map1".
		networkView.RPC("LoadLevel", RPCMode.OthersBuffered, "Map1", lastLevelPrefix + 1);

		if(Network.isServer)
		{
			LoadLevel("Map1", lastLevelPrefix + 1);
		}
	}
	
	[RPC]
	void LoadLevel(string level, int levelPrefix)
	{
		lastLevelPrefix = levelPrefix;
		
		// There is no reason to send any updates until we are at the new level
		Network.SetSendingEnabled(0, false);
		
		// We need to stop receiving because first the level must be loaded.
		// Once the level is loaded, rpc's and other state update attached to objects in the level are allowed to fire
        Network.isMessageQueueRunning = false;
		
        Application.LoadLevel(level);

        // Re-Enable Sending
        Network.SetSendingEnabled(0, true);


        // The object is marked again so it survives the scene switch just requested.
        DontDestroyOnLoad (this.gameObject);
        OnNetworkLoadedLevel();
	}
	
	void OnNetworkLoadedLevel()
	{
    }

    void OnLevelWasLoaded(int level)
    {
        // Resumes the message queue that LoadLevel stopped, now that the scene's objects exist.
        Network.isMessageQueueRunning = true;

        // Only scene 1 announces arrival. CancelInvoke keeps a repeated load from scheduling two
        // announcements, and the one-second delay runs before it.
        if (level == 1)
        {
            CancelInvoke("AnnounceArrival");
            Invoke("AnnounceArrival", 1f);
        }
    }

    void AnnounceArrival()
    {
		// The new scene brings its own Character Info object, so the reference is looked up again.
		CharInfoObject = GameObject.Find("Character Info");
        
		Debug.Log ("successfully loaded!");
		
		if (Network.isServer)
		{
			// sms is assigned only on the server, the one peer where PlayerComeIn runs.
			sms = GameObject.Find("Spawn Manager").GetComponent<spawnManagerScript>();
			PlayerComeIn();
		}
		else
		{
			networkView.RPC("PlayerComeIn", RPCMode.Server);
		}
		

    }
	
	[RPC]
	void PlayerComeIn()
	{
		playerCount++ ;
		// Arrivals include the server itself. With 3 clients, connections.Length is 3, so the 4th
		// call makes playerCount 4 and starts the game.
		if (playerCount ==  Network.connections.Length + 1 )
		{		
			sms.BeginButtonClicked();
		}	
		Debug.Log (playerCount);
	}

    public void GameBegin()
    {
        InGameGUIManagerScript igm = GameObject.Find("GUI Manager").GetComponent<InGameGUIManagerScript>();
        igm.InitTimeBar(timeLimit, redPoints, bluePoints);
    }

    /// <summary>
    /// maxChakra, cooldown and spawnTime feed DistributeCharInfos; timeLimit and both point values
    /// feed GameBegin.
    /// </summary>
    public void SetGameSettings(int _chakra, int _cCooldown, int _timer, int _redpoints, int _bluepoints, int _spawnTime)
    {
        maxChakra = _chakra;
        cooldown = _cCooldown;
        timeLimit = _timer;
        redPoints = _redpoints;
        bluePoints = _bluepoints;
        spawnTime = _spawnTime;
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        // Cleanup happens only during scene 1. It removes the player's health bar on every peer by
        // the player's string form, then drops that player's buffered RPCs and
        // network-instantiated objects.
        if (Application.loadedLevel == 1)
        {
            InGameGUIManagerScript igm = GameObject.Find("GUI Manager").GetComponent<InGameGUIManagerScript>();
            igm.networkView.RPC("RemoveLocalHelathBar", RPCMode.AllBuffered, player.ToString());

            Debug.Log("Clean up after player " + player);
            Network.RemoveRPCs(player);
            Network.DestroyPlayerObjects(player);
            
            Debug.Log("Length: " + Network.connections.Length.ToString());
        }
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (Application.loadedLevel == 1)
        {
            InGameGUIManagerScript igm = GameObject.Find("GUI Manager").GetComponent<InGameGUIManagerScript>();
            // Losing the server during a match shows the exit panel.
            igm.exitParent.SetActive(true);
        }
    }
}
