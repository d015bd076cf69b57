/*
 * Spawns a character's jutsu effects and keeps them in step across the network. SpawnJutsu, called
 * on the caster's side, checks chakra, removes any running per-second jutsu, allocates a network
 * view ID and runs _SpawnJutsu locally. _SpawnJutsu instantiates the matching prefab and tags it
 * with that ID. On the owner it configures the effect, charges chakra and relays itself to the
 * other peers; on remote copies it strips the collider and effect script. Update drains chakra
 * each frame while a per-second jutsu is held with the right mouse button, and
 * TerminateCurrentJutsu removes such a jutsu on every peer by its shared view ID.
 */
using UnityEngine;

public class jutsuSpawner : MonoBehaviour {	
	/// <summary>
	/// Chakra pool of the local character, found through the "Character Info" object in Start; read
	/// for affordability checks and drained here.
	/// </summary>
	private charInfoScript cis;
	/// <summary>
	/// Holds the prefab references that _SpawnJutsu instantiates, one per jutsu name.
	/// </summary>
	private jutsuScript jscript;
	/// <summary>
	/// Last object _SpawnJutsu instantiated; its networkView.viewID is what SpawnJutsu and
	/// TerminateCurrentJutsu pass to Network.Destroy.
	/// </summary>
	private GameObject currentJutsuObj;
	/// <summary>
	/// Jutsu chosen by the last SpawnJutsu call; null until then, and null again after
	/// TerminateCurrentJutsu ends a per-second one. Its damageType decides whether the effect
	/// drains chakra continuously.
	/// </summary>
	private jutsuScript.Jutsu currentJutsu;
	// Use this for initialization
	void Start () {
		// Start needs a scene object named exactly "Character Info" carrying both components; if
		// none exists, GameObject.Find returns null and the next line throws.
		GameObject charInfo = GameObject.Find("Character Info");
		cis = charInfo.GetComponent<charInfoScript>();
		jscript = charInfo.GetComponent<jutsuScript>();
	}
	
	// Update is called once per frame
	void Update () {
		// Only the owning peer pays chakra; remote copies of this character skip all input
		// handling.
		if(!networkView.isMine) return;
		else{
			if(Input.GetMouseButton(1)){
				if(currentJutsu != null){
					// Checked every frame, so the drain stops once chakra falls below the jutsu's
					// consumption value, though the effect object itself is left alive here.
					if(cis.currentChakra >= currentJutsu.chakraConsumption){
						if(currentJutsu.damageType.Equals ("PerSecond")){
							// Scaling by Time.deltaTime makes chakraConsumption a per-second rate:
							// with a cost of 10 and a 0.02 s frame, 0.2 chakra is taken this
							// frame, about 10 for each second held.
							cis.DecreaseChakra(Time.deltaTime * currentJutsu.chakraConsumption, "consumption", 
								NetworkViewID.unassigned, NetworkViewID.unassigned);
						}
					}
				}
			}
		}
	}
	
	public void TerminateCurrentJutsu(){
		if(currentJutsu != null){
			// Only per-second jutsu are destroyed; for any other type the call does nothing and
			// currentJutsu stays set.
			if(currentJutsu.damageType.Equals ("PerSecond")){
				// Destroying by view ID removes the instance on every peer, since _SpawnJutsu gave
				// each peer's copy the same ID.
				Network.Destroy(currentJutsuObj.networkView.viewID);
				currentJutsu = null;
			}
		}
	}
	
	public void SpawnJutsu(jutsuScript.Jutsu js){
		// The affordability test comes first, so a jutsu the player can't pay for leaves the
		// running one untouched.
		if(cis.currentChakra >= js.chakraConsumption){
			if(currentJutsu != null){
				// A running continuous effect is removed before the new one replaces
				// currentJutsuObj; otherwise its reference would be overwritten and it could no
				// longer be destroyed by ID.
				if(currentJutsu.damageType.Equals("PerSecond")){
					Network.Destroy(currentJutsuObj.networkView.viewID);
				}
			}
			currentJutsu = js;
			// The ID is allocated once on the caster and passed through the RPC, so every peer's
			// copy of the effect shares it.
			NetworkViewID viewID = Network.AllocateViewID();
			// Called directly rather than as an RPC: this local run builds the owner's copy, and
			// the end of _SpawnJutsu relays the call to the others.
			_SpawnJutsu(js.jutsuName, viewID);
		}
	}
	
	/// <summary>
	/// Runs on the caster through SpawnJutsu and on every other peer through the relay at the end.
	/// Names are compared exactly, and each branch follows the same pattern: instantiate, record as
	/// currentJutsuObj, assign the shared view ID, then configure the copy on the owner or strip it
	/// on a remote peer.
	/// </summary>
	[RPC]
	private void _SpawnJutsu(string name, NetworkViewID viewID){
		if(name.Equals ("Flamethrower Jutsu")){
			// Streams are spawned at the "mouth" child and parented to it so they follow the
			// character's facing; if that child is missing, FindChild returns null and the next
			// line throws.
			Transform mouth = transform.FindChild("mouth");
			GameObject ftObj = Instantiate(jscript.flameThrowerPrefab,mouth.position,mouth.rotation) as GameObject;
			ftObj.transform.parent = mouth;
			currentJutsuObj = ftObj;
			// Assigning the allocated ID ties this local instance to the instances with the same
			// ID on the other peers.
			ftObj.networkView.viewID = viewID;
			
			// Only the owner's copy is given a caster and the jutsu's stats.
			if(networkView.isMine){
				particleAttributes pAttrib = ftObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				// Remote copies lose their collider and effect script, so they are visual only and
				// contact is handled by the owner's copy alone.
				Destroy(ftObj.GetComponent<BoxCollider>());
				Destroy(ftObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Fireball Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			// Ball-type effects start at the mouth but are not parented, so they move
			// independently once spawned.
			GameObject fbObj = Instantiate(jscript.fireballPrefab,mouth.position,mouth.rotation) as GameObject;
			currentJutsuObj = fbObj;
			fbObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = fbObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(fbObj.GetComponent<SphereCollider>());
				Destroy(fbObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Fire Wall Jutsu")){
			// Walls spawn at the character's own position and rotation, unparented, so they stay
			// where they were cast.
			GameObject fwObj = Instantiate(jscript.firewallPrefab,transform.position,transform.rotation) as GameObject;
			currentJutsuObj = fwObj;
			fwObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = fwObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(fwObj.GetComponent<SphereCollider>());
				Destroy(fwObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Lightning Blade Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject lbObj = Instantiate(jscript.lightningBladePrefab,mouth.position,mouth.rotation) as GameObject;
			// Parenting must come before the local offsets below, because localEulerAngles and
			// localPosition are relative to the mouth: the blade is tilted 90 degrees about x and
			// pushed 5 units along the mouth's forward axis.
			lbObj.transform.parent = mouth;
			currentJutsuObj = lbObj;
			currentJutsuObj.transform.localEulerAngles = new Vector3(90f,0f,0f);
			currentJutsuObj.transform.localPosition = new Vector3(0f,0f,5f);
			lbObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = lbObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(lbObj.GetComponent<BoxCollider>());
				Destroy(lbObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Lightning Bolt Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject lboltObj = Instantiate(jscript.lightningBoltPrefab,mouth.position,mouth.rotation) as GameObject;
			currentJutsuObj = lboltObj;
			lboltObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = lboltObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(lboltObj.GetComponent<SphereCollider>());
				Destroy(lboltObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Lightning Wall Jutsu")){
			GameObject lwObj = Instantiate(jscript.lightningWallPrefab,transform.position,transform.rotation) as GameObject;
			currentJutsuObj = lwObj;
			lwObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = lwObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(lwObj.GetComponent<SphereCollider>());
				Destroy(lwObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Wind Stream Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject wsObj = Instantiate(jscript.windStreamPrefab,mouth.position,mouth.rotation) as GameObject;
			wsObj.transform.parent = mouth;
			currentJutsuObj = wsObj;
			wsObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = wsObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(wsObj.GetComponent<BoxCollider>());
				Destroy(wsObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Windball Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject wballObj = Instantiate(jscript.windballPrefab,mouth.position,mouth.rotation) as GameObject;
			currentJutsuObj = wballObj;
			wballObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = wballObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(wballObj.GetComponent<SphereCollider>());
				Destroy(wballObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Wind Wall Jutsu")){
			GameObject wwObj = Instantiate(jscript.windwallPrefab,transform.position,transform.rotation) as GameObject;
			currentJutsuObj = wwObj;
			wwObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = wwObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(wwObj.GetComponent<SphereCollider>());
				Destroy(wwObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Mudshot Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject msObj = Instantiate(jscript.mudshotPrefab,mouth.position,mouth.rotation) as GameObject;
			msObj.transform.parent = mouth;
			currentJutsuObj = msObj;
			msObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = msObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(msObj.GetComponent<BoxCollider>());
				Destroy(msObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Mudball Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject mbObj = Instantiate(jscript.mudballPrefab,mouth.position,mouth.rotation) as GameObject;
			currentJutsuObj = mbObj;
			mbObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = mbObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(mbObj.GetComponent<SphereCollider>());
				Destroy(mbObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Earth Wall Jutsu")){
			GameObject ewObj = Instantiate(jscript.earthWallPrefab,transform.position,transform.rotation) as GameObject;
			currentJutsuObj = ewObj;
			ewObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = ewObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(ewObj.GetComponent<SphereCollider>());
				Destroy(ewObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Water Stream Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject wsObj = Instantiate(jscript.waterStreamPrefab,mouth.position,mouth.rotation) as GameObject;
			wsObj.transform.parent = mouth;
			currentJutsuObj = wsObj;
			wsObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = wsObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(wsObj.GetComponent<BoxCollider>());
				Destroy(wsObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Water Ball Jutsu")){
			Transform mouth = transform.FindChild("mouth");
			GameObject fbObj = Instantiate(jscript.waterBallPrefab,mouth.position,mouth.rotation) as GameObject;
			currentJutsuObj = fbObj;
			fbObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = fbObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(fbObj.GetComponent<SphereCollider>());
				Destroy(fbObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals ("Water Wall Jutsu")){
			GameObject wwObj = Instantiate(jscript.waterWallPrefab,transform.position,transform.rotation) as GameObject;
			currentJutsuObj = wwObj;
			wwObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				particleAttributes pAttrib = wwObj.GetComponent<particleAttributes>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(wwObj.GetComponent<SphereCollider>());
				Destroy(wwObj.GetComponent<particleAttributes>());
			}
		}
		else if(name.Equals("Healing Jutsu")){
			// Healing effects are parented to the character itself so they follow it, and they use
			// healingParticleScript and a CapsuleCollider instead of particleAttributes.
			GameObject healObj = Instantiate(jscript.healingPrafab, transform.position, transform.rotation) as GameObject;
			healObj.transform.parent = transform;
			currentJutsuObj = healObj;
			healObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				healingParticleScript pAttrib = healObj.GetComponent<healingParticleScript>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(healObj.GetComponent<CapsuleCollider>());
				Destroy(healObj.GetComponent<healingParticleScript>());
			}
		}
		else if(name.Equals("Self Healing Jutsu")){
			GameObject healObj = Instantiate(jscript.selfHealingPrefab, transform.position, transform.rotation) as GameObject;
			healObj.transform.parent = transform;
			currentJutsuObj = healObj;
			healObj.networkView.viewID = viewID;
			
			if(networkView.isMine){
				healingParticleScript pAttrib = healObj.GetComponent<healingParticleScript>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(healObj.GetComponent<CapsuleCollider>());
				Destroy(healObj.GetComponent<healingParticleScript>());
			}
		}
		else if(name.Equals("Life Leech Jutsu")){
			GameObject healObj = Instantiate(jscript.lifeLeechPrafab, transform.position, transform.rotation) as GameObject;
			healObj.transform.parent = transform;
			currentJutsuObj = healObj;
			healObj.networkView.viewID = viewID;
			if(networkView.isMine){
				healingParticleScript pAttrib = healObj.GetComponent<healingParticleScript>();
				pAttrib.SetCaster(cis.mainCharacter);
				pAttrib.SetJutsuAttributes(currentJutsu);
			}
			else{
				Destroy(healObj.GetComponent<CapsuleCollider>());
				Destroy(healObj.GetComponent<healingParticleScript>());
			}
		}
		
		// Only the owner charges the cost and relays; remote peers run this method with isMine
		// false, so the relay never bounces back.
		if(networkView.isMine && currentJutsu != null){
			// Unlike Update's per-frame drain, the whole chakraConsumption is taken at once here
			// as the casting cost, for example 10 for a cost of 10.
			cis.DecreaseChakra(currentJutsu.chakraConsumption, "consumption",
								NetworkViewID.unassigned, NetworkViewID.unassigned);
			// RPCMode.Others sends without buffering, so clients that join later won't receive
			// effects that were already spawned.
			networkView.RPC("_SpawnJutsu",RPCMode.Others, name, viewID);
		}
	}
	
}
