/*
 * Runs the healing-style jutsu effects, chosen by the jutsu's name. Self Healing refills the local
 * chakra every frame. Healing refills teammates inside the trigger. Life Leech drains enemies
 * inside the trigger and adds the drained amount to the local chakra. SetCaster and
 * SetJutsuAttributes must be called before the first Update or trigger contact, because both are
 * read there. A teammate is a character whose model material equals the caster's.
 */
using UnityEngine;

public class healingParticleScript : MonoBehaviour {
	
	private GameObject caster;
	private jutsuScript.Jutsu jutsu;
	private charInfoScript cis;
	
	void Start () {
		cis = GameObject.Find("Character Info").GetComponent<charInfoScript>();
	}
	
	public void SetCaster (GameObject _caster) {
		caster = _caster;
	}
	
	public void SetJutsuAttributes (jutsuScript.Jutsu _jutsu) {
		jutsu = _jutsu;
	}
	
	void Update () {
		// Scaled by frame time: damage 10 with 0.02 s frames adds 0.2 per frame, 10 per second,
		// whether or not anything touches the trigger.
		if(jutsu.jutsuName.Equals("Self Healing Jutsu"))
			cis.IncreaseChakra(jutsu.damage * Time.deltaTime, "Heal");
	}
	
	void OnTriggerEnter (Collider other) {
		OnTriggerStay(other);
	}
	
	void OnTriggerStay (Collider other) {
		GameObject ninja = other.gameObject;
		if(ninja == caster || ninja.GetComponent<healthOnCharScript>() == null) return;
		// A teammate is any character whose child SkinnedMeshRenderer material equals the
		// caster's.
		bool mate = ninja.GetComponentInChildren<SkinnedMeshRenderer>().material == caster.GetComponentInChildren<SkinnedMeshRenderer>().material;
		float amount = jutsu.damage * Time.deltaTime;
		
		if(jutsu.jutsuName.Equals("Healing Jutsu") && mate){
			cis.networkView.RPC("IncreaseChakra", ninja.networkView.owner, amount, "Heal");
		}
		else if(jutsu.jutsuName.Equals("Life Leech Jutsu") && !mate){
			cis.networkView.RPC("DecreaseChakra", ninja.networkView.owner, amount, "damage", caster.networkView.viewID, ninja.networkView.viewID);
			cis.nOfDamagePerformed += amount;
			// The drained amount goes to the chakra found via "Character Info" on the machine
			// running this code.
			cis.IncreaseChakra(amount, "Heal");
		}
	}
}
