/*
 * Smooths remote copies of a character toward the position and yaw last received from its owner.
 * The owner records whether the right mouse button is held and writes position, yaw and that flag
 * on each network tick. Remote peers read these values and restart interpolation from their
 * current pose, and Update moves them toward the target over the measured interval between
 * packets.
 */
using UnityEngine;

public class networkMovement : MonoBehaviour {
	
	private float lastSynchronizationTime;
	private float syncDelay;
	private float syncTime;
	
	private Vector3 syncStartPosition;
	private Vector3 syncEndPosition;
	
	private float syncStartRotationY;
	private float syncEndRotationY;
	
	private bool rightClick;
	// Use this for initialization
	void Start () {
		syncStartPosition = transform.position;
		syncEndPosition = transform.position;
		
		syncStartRotationY = transform.rotation.eulerAngles.y;
		syncEndRotationY = transform.rotation.eulerAngles.y;
	}
	
	// Update is called once per frame
	void Update () {
		if(networkView.isMine){
			if(Input.GetMouseButtonDown(1))
				rightClick = true;
			if(Input.GetMouseButtonUp(1))
				rightClick = false;
		}
		else
			SyncedMovement();
	}
	
	private void SyncedMovement(){
		syncTime += Time.deltaTime;
		
		// IF the instance is too far away, set the character right at the end position instead of 
		// walking all the way through
		if(Vector3.Distance(syncStartPosition, syncEndPosition) > 5.0f){
			transform.position = syncEndPosition;
		}
		else{
			// The interpolation fraction is the time since the last packet over the gap between
			// packets: with updates 0.1 s apart, 0.05 s after one arrives the copy is halfway;
			// Lerp clamps any fraction past 1.
			transform.position = Vector3.Lerp(syncStartPosition, syncEndPosition, syncTime/syncDelay);
		}
		// While the owner holds right-click to turn in place, yaw snaps to the received value
		// instead of easing toward it.
		if(!rightClick){
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, 
												Mathf.LerpAngle(syncStartRotationY,syncEndRotationY, syncTime/syncDelay),
												transform.eulerAngles.z);
		}
		else{
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, 
												syncEndRotationY,
												transform.eulerAngles.z);
		}
	}
	
	private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info){
		Vector3 syncPosition = transform.position;
		float syncRotationY = transform.rotation.eulerAngles.y;
		bool rightButtonHolded = false;
		
		if(stream.isWriting){
			syncPosition = transform.position;
			syncRotationY = transform.rotation.eulerAngles.y;
			rightButtonHolded = rightClick;
			
			
			stream.Serialize(ref syncPosition);
			stream.Serialize(ref syncRotationY);
			stream.Serialize(ref rightButtonHolded);
		}
		else{
			// Reads must follow the write order above exactly.
			stream.Serialize(ref syncPosition);
			stream.Serialize(ref syncRotationY);
			stream.Serialize(ref rightButtonHolded);
			rightClick = rightButtonHolded;
			
			syncTime = 0.0f;
			syncDelay = Time.time - lastSynchronizationTime;
			lastSynchronizationTime = Time.time;
			
			syncStartPosition = transform.position;
			syncEndPosition = syncPosition;
			
			syncStartRotationY = transform.rotation.eulerAngles.y;
			syncEndRotationY = syncRotationY;
		}
	}
}
