/*
 * Sets Animator parameters, layer weights and states on this character. When called on the owner,
 * it repeats the same call to the other peers as buffered RPCs so that late joiners replay them;
 * remote peers apply the change without re-sending.
 */
using UnityEngine;

public class networkAnimator : MonoBehaviour {
	
	private Animator kakashiAnim;
	// Use this for initialization
	void Start () {
		kakashiAnim = GetComponentInChildren<Animator>();
	}

	#region RPC.Functions
	[RPC]
	public void ChangeAnimationState(string paramName, string value, string type, float animSpeed){
		switch(type){
			case "bool":
				// Only the exact string "True", which is what bool.ToString() yields, sets true;
				// anything else sets false.
				bool b = value.Equals("True");
				kakashiAnim.SetBool(paramName,b);
				break;
			case "int":
				int i = int.Parse(value);
				kakashiAnim.SetInteger(paramName,i);
				break;
			case "float":
				float f = float.Parse(value);
				kakashiAnim.SetFloat(paramName,f);
				break;
			default:
				break;
		}
		// Passing -1 leaves the playback speed unchanged.
		if(animSpeed != -1.0f){
			kakashiAnim.speed = animSpeed;
		}
		if(networkView.isMine)
			networkView.RPC("ChangeAnimationState",RPCMode.OthersBuffered,paramName,value,type,animSpeed);
	}
	[RPC]
	public void ChangeLayerWeight(int layerIndex, float value){
		
		kakashiAnim.SetLayerWeight(layerIndex, value);
		if(networkView.isMine)
			networkView.RPC("ChangeLayerWeight",RPCMode.OthersBuffered,layerIndex,value);
	}
	
	[RPC]
	public void PlayFromState(string stateName, int layerIndex){
		
		kakashiAnim.Play(stateName, layerIndex);
		if(networkView.isMine)
			networkView.RPC("PlayFromState",RPCMode.OthersBuffered,stateName,layerIndex);
	}
	#endregion
}
