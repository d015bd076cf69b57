/*
 * Deals a jutsu's damage to characters of the other team that touch its trigger. Each hit sends
 * DecreaseChakra to the victim's owner and adds the amount to the local nOfDamagePerformed.
 * "AtOnce" jutsu hit each victim once for the full damage, remembered in hitList. Other jutsu deal
 * damage times frame time on every frame of contact. Caster and jutsu must be set before the first
 * contact.
 */
using UnityEngine;
using System.Collections.Generic;

public class particleAttributes : MonoBehaviour {
	
	private GameObject caster;
	private jutsuScript.Jutsu jutsu;
	private charInfoScript cis;
	private List<GameObject> hitList = new List<GameObject>();
	
	void Start () {
		cis = GameObject.Find("Character Info").GetComponent<charInfoScript>();
	}
	
	public void SetCaster (GameObject _caster) {
		caster = _caster;
	}
	
	public void SetJutsuAttributes (jutsuScript.Jutsu _jutsu) {
		jutsu = _jutsu;
	}
	
	void OnTriggerEnter (Collider other) {
		OnTriggerStay(other);
	}
	
	void OnTriggerStay (Collider other) {
		GameObject victim = other.gameObject;
		if(victim == caster || victim.GetComponent<healthOnCharScript>() == null) return;
		if(victim.GetComponentInChildren<SkinnedMeshRenderer>().material == caster.GetComponentInChildren<SkinnedMeshRenderer>().material) return;
		
		float amount = jutsu.damage * Time.deltaTime;
		// With damage 30, an "AtOnce" hit deals 30 once. Any other type deals 0.6 per 0.02 s frame
		// while the victim stays inside.
		if(jutsu.damageType.Equals("AtOnce")){
			if(hitList.Contains(victim)) return;
			hitList.Add(victim);
			amount = jutsu.damage;
		}
		cis.networkView.RPC("DecreaseChakra", victim.networkView.owner, amount, "damage", caster.networkView.viewID, victim.networkView.viewID);
		cis.nOfDamagePerformed += amount;
	}
}
