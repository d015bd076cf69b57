/*
 * Keeps one player's character state (team, slot, chakra as health, cooldown, spawn time and kill,
 * death and damage counters) and reports every chakra change to all peers through the GUI
 * manager's network view. SetCharInfo must run after Awake, because it uses the GUI manager found
 * there. mainCharacter must be set before any chakra change, because each report carries that
 * character's view ID. IncreaseChakra caps chakra at maxChakra and DecreaseChakra floors it at 0.
 * Damage that reaches 0 kills the character, credits the attacker's owner with a kill, updates the
 * panels and tickets, and asks the spawn manager to respawn.
 */
using UnityEngine;

public class charInfoScript : MonoBehaviour {
	
	public string charName;
	public int team;
	public int ninjaType;
	public int spawnIndex;
	public int maxChakra;
	public float currentChakra;
	public int cooldown;
	public int spawnTime;
	public bool gameOver;
	public bool isAlive;
	public GameObject mainCharacter;
	public int kill;
	public int death;
	public int nOfJutsuPerformed;
	public int nOfHandSealsPerformed;
	public float nOfDamagePerformed;
	public float nOfDamageTaken;
	
	private InGameGUIManagerScript igm;
	
	void Awake () {
		// Needs a scene object named exactly "GUI Manager" with InGameGUIManagerScript when this
		// component wakes, because every chakra report goes through it.
		igm = GameObject.Find("GUI Manager").GetComponent<InGameGUIManagerScript>();
	}
	
	/// <summary>
	/// _rowIndex becomes spawnIndex, the slot within the team. That slot picks the spawn point and
	/// the row in the kill/death panel. Chakra starts full and the character starts alive.
	/// </summary>
	public void SetCharInfo (string _name, int _team, int _ninjaType, int _rowIndex, int _maxChakra, int _cooldown, int _spawnTime) {
		charName = _name;
		team = _team;
		ninjaType = _ninjaType;
		spawnIndex = _rowIndex;
		maxChakra = _maxChakra;
		cooldown = _cooldown;
		spawnTime = _spawnTime;
		currentChakra = maxChakra;
		isAlive = true;
		igm.SetMainHealth(maxChakra);
	}
	
	[RPC]
	public void IncreaseChakra (float amount, string type) {
		// Capped at the maximum: with 90 of 100 chakra and an amount of 25, chakra becomes 100.
		// The new value is reported through the same _DecreaseChakra RPC that DecreaseChakra uses.
		currentChakra = Mathf.Min(currentChakra + amount, maxChakra);
		igm.networkView.RPC("_DecreaseChakra", RPCMode.All, Network.player, mainCharacter.networkView.viewID, currentChakra, (float)maxChakra);
	}
	
	[RPC]
	public void DecreaseChakra (float amount, string type, NetworkViewID attacker, NetworkViewID victim) {
		// Any type other than "consumption" counts as damage. Only damage is ignored for a dead
		// character or a finished game, is added to nOfDamageTaken and can kill. Consumption still
		// lowers chakra while dead.
		bool damage = !type.Equals("consumption");
		if(damage){
			if(!isAlive || gameOver) return;
			nOfDamageTaken += amount;
		}
		currentChakra = Mathf.Max(currentChakra - amount, 0f);
		igm.networkView.RPC("_DecreaseChakra", RPCMode.All, Network.player, mainCharacter.networkView.viewID, currentChakra, (float)maxChakra);
		
		// Only damage kills, so consumption that drains chakra to 0 leaves the character alive.
		// With 10 chakra and 15 damage the floor gives 0 and the character dies. After that,
		// isAlive is false, so later damage returns early and the death is counted once.
		if(damage && currentChakra == 0f){
			isAlive = false;
			death++;
			// AddKill runs on the copy of this object owned by whoever owns the attacker's network
			// view, so the kill is counted on the attacker's side.
			networkView.RPC("AddKill", NetworkView.Find(attacker).owner);
			igm.networkView.RPC("UpdateKillDeadPanel", RPCMode.AllBuffered, team, spawnIndex, death, "death");
			igm.networkView.RPC("UpdateTicketBar", RPCMode.AllBuffered, team);
			
			mainCharacter.GetComponent<networkAnimator>().ChangeAnimationState("die", "True", "bool", 1.0f);
			mainCharacter.networkView.RPC("DisableOrEnableCollisions", RPCMode.AllBuffered, false);
			GameObject.Find("Spawn Manager").GetComponent<spawnManagerScript>().RespawnCharacter();
		}
	}
	
	[RPC]
	void AddKill () {
		kill++;
		igm.networkView.RPC("UpdateKillDeadPanel", RPCMode.AllBuffered, team, spawnIndex, kill, "kill");
	}
	
	public Vector3 GetSpawnPosition () {
		// Six slots per team: team 1 uses spawn points 0–5 and team 2 uses 6–11. For example, team
		// 2 with spawnIndex 3 gives (2-1)*6+3 = 9.
		return GameObject.Find("Spawn Manager").GetComponent<spawnManagerScript>().GetSpawnPosition((team - 1) * 6 + spawnIndex);
	}
	
	public void ResetChakra () {
		// Refills chakra to the maximum and reports it. isAlive is left as it is.
		currentChakra = maxChakra;
		igm.networkView.RPC("_DecreaseChakra", RPCMode.All, Network.player, mainCharacter.networkView.viewID, currentChakra, (float)maxChakra);
	}
}
