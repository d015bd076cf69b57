/*
 * Spawns characters and pickups in the map scene. BeginButtonClicked acts only on the server: it
 * distributes character info, has every peer spawn its own character through a buffered RPC,
 * starts the timer bar and begins health-package waves. Each peer creates its character locally
 * with a freshly allocated view ID, then tells the others to create a copy with that ID.
 * Respawning moves the existing character back to its spawn point after a delay.
 */
using UnityEngine;
using System.Collections;


public class spawnManagerScript : MonoBehaviour {

    public GameObject charPrefab;
    public GameObject resurrectionPrefab;

	public GameObject beginButton;
	
	public Transform[] spawnPoints;
	
	public GameObject healthPackagePrefab;
	
	public float maxX;
	public float maxZ;
	
	networkManagerScript nm;
	charInfoScript ci;


	// Use this for initialization
	void Awake () {
		
		nm = GameObject.Find("Network Manager").GetComponent<networkManagerScript>();
		ci = GameObject.Find("Character Info").GetComponent<charInfoScript>();
		
		if (Network.isClient)
		{
            // Only the server can start the match, so clients hide the button.
            beginButton.SetActive(false);
		}

    }


	public void BeginButtonClicked()
	{
		if(Network.isServer)
        {
			nm.DistributeCharInfos();
			networkView.RPC("SpawnMainChar", RPCMode.AllBuffered);
			beginButton.SetActive(false);
			nm.GameBegin();
			StartCoroutine("HealthPackageInstantiator");
        }
	}
	
	IEnumerator HealthPackageInstantiator()
	{
		while(!ci.gameOver)
		{
			// The integer Random.Range excludes its maximum, giving 2 to 4 packages per wave every
			// 20 seconds.
			int len = Random.Range(2,5);
			
			for(int i = 0 ; i < len ; i++)
			{
				// Positions are uniform over the rectangle ±maxX by ±maxZ at height 0.
				Vector3 pos = new Vector3(Random.Range(-maxX, maxX), 0, Random.Range(-maxZ, maxZ));
				Network.Instantiate(healthPackagePrefab, pos, Quaternion.identity, 0);
			}
			yield return new WaitForSeconds(20.0f);
		}
	}



    [RPC]
    void SpawnMainChar()
    {
		// There are six spawn slots per team, with teams counted from 1. Team 2 with spawnIndex 3
		// gives (2-1)*6+3 = 9.
		int index = (ci.team - 1) * 6 + ci.spawnIndex;
        GameObject temp = Instantiate(charPrefab, spawnPoints[index].position, spawnPoints[index].rotation) as GameObject;

        // The allocated ID makes this peer the view's owner; the same ID goes to the other peers
        // so their copies match.
        temp.networkView.viewID = Network.AllocateViewID();
		
		materialChanger[] mcs = temp.GetComponentsInChildren<materialChanger>();
		
		foreach (materialChanger mc in mcs) {
			mc.ChangeMaterial(ci.team);
		}
		
		ci.mainCharacter = temp;
		
		string userTag = string.Empty;

		// ninjaType 0 to 5 selects the tag; any other value leaves the tag as an empty string.
		switch(ci.ninjaType)
        {
		
            case 0: userTag = "Fire"; break;
            case 1: userTag = "Wind"; break;
            case 2: userTag = "Lightning"; break;
            case 3: userTag = "Earth"; break;
            case 4: userTag = "Water"; break;
			case 5: userTag = "Medic"; break;
            default: break;
        }
        ci.mainCharacter.tag = userTag;
        
		// Copies are sent to Others without buffering, unlike the buffered particle call that
		// follows.
		networkView.RPC("SpawnAnotherPlayer", RPCMode.Others, temp.networkView.viewID, index, userTag, ci.team);

        networkView.RPC("ResurrectionParticle", RPCMode.AllBuffered, spawnPoints[index].position);
    }

    [RPC]
    void SpawnAnotherPlayer(NetworkViewID viewID, int idx, string ninjaType, int team)
    {    

		GameObject temp = Instantiate(charPrefab, spawnPoints[idx].position, spawnPoints[idx].rotation) as GameObject;
		temp.networkView.viewID = viewID;
		temp.tag = ninjaType;
		
		// Remote copies lose the click-to-move component, so local clicks drive only the peer's
		// own character.
		Destroy (temp.transform.GetComponent<moveOnMouseClick>());
		
		materialChanger[] mcs = temp.GetComponentsInChildren<materialChanger>();
		
		foreach (materialChanger mc in mcs) {
			mc.ChangeMaterial(team);
		}
    }
	
	public void RespawnCharacter()
	{
		StartCoroutine("SpawnCharacterWithDelay");
	}
	
	IEnumerator SpawnCharacterWithDelay()
    {
        yield return new WaitForSeconds(ci.spawnTime);
		
		// The wait of ci.spawnTime seconds runs first, and the character comes back only if the
		// game is still on.
		if(!ci.gameOver)
		{
			
			ci.ResetChakra();
			
			int index = (ci.team - 1) * 6 + ci.spawnIndex;
			
			
			
			ci.mainCharacter.transform.position = spawnPoints[index].position;
			ci.mainCharacter.transform.rotation = spawnPoints[index].rotation;
			
			ci.isAlive = true;
			
			// Clears the death pose via layer 1 and the "die" bool before collisions are
			// re-enabled on all peers.
			ci.mainCharacter.GetComponent<networkAnimator>().ChangeLayerWeight(1, 0.0f);
			ci.mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("die", "False", "bool", 0.75f);
			networkView.RPC("ResurrectionParticle", RPCMode.AllBuffered, spawnPoints[index].position);
			
			ci.mainCharacter.networkView.RPC("DisableOrEnableCollisions", RPCMode.AllBuffered, true);
		}
    }
	
	public Vector3 GetSpawnPosition(int index)
	{
		return spawnPoints[index].position;
	}


    [RPC]
    void ResurrectionParticle(Vector3 pos)
    {
        GameObject temp = Instantiate(resurrectionPrefab, pos, Quaternion.identity) as GameObject;

        // The effect removes itself after 5 seconds.
        Destroy(temp, 5.0f);
    }
}
