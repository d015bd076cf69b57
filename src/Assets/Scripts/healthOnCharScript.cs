/*
 * Gives each character not owned by this machine a floating health bar under the GUI manager's
 * otherHealthBars, named after the owner. It also switches the character's collider on or off by
 * RPC. The local player's own character gets no bar, so DecreaseHealthLocal does nothing for it.
 */
using UnityEngine;

public class healthOnCharScript : MonoBehaviour {
	
	public GameObject healthBarPrefab;
	
	private UISlider healthBar;
	
	void Start () {
		if(!networkView.isMine){
			GameObject go = Instantiate(healthBarPrefab) as GameObject;
			go.transform.parent = GameObject.Find("GUI Manager").GetComponent<InGameGUIManagerScript>().otherHealthBars.transform;
			go.transform.localScale = Vector3.one;
			go.name = networkView.owner.ToString();
			healthBar = go.GetComponent<UISlider>();
			healthBar.value = 1f;
		}
	}
	
	public void DecreaseHealthLocal (float chakra, float maxChakra) {
		if(healthBar != null)
			healthBar.value = chakra / maxChakra;
	}
	
	[RPC]
	void DisableOrEnableCollisions (bool enable) {
		collider.enabled = enable;
	}
}
