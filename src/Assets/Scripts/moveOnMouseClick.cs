using UnityEngine;

public class moveOnMouseClick : MonoBehaviour {
	private Transform myTransform;
	private Vector3 destinationPosition;
	private float destinationDistance;
	private charInfoScript cis;
	
	public float moveSpeed;
	private float _moveSpeed;
	
	private bool isRotating;

	private networkAnimator networkAnim;
	private bool run;
	private bool _run;
	private float animSpeed = 1.0f;
	private float _animSpeed = 1.0f; 
	private float zoomValue;
	// Use this for initialization
	void Start () {
		networkAnim = GetComponent<networkAnimator>();
		_moveSpeed = moveSpeed;
		myTransform = transform;
		destinationPosition = myTransform.position;
		
		GameObject charInfo = GameObject.Find("Character Info");
		cis = charInfo.GetComponent<charInfoScript>();
		zoomValue = Camera.main.fieldOfView;
	}
	
	// Update is called once per frame
	void Update () {
		if(networkView.isMine && !cis.gameOver){
			
			// Scrolling down widens the field of view and scrolling up narrows it, at 500 degrees
			// per second clamped to 40–60. At 60 fps one frame moves it about 8.3 degrees.
			if(Input.GetAxis("Mouse ScrollWheel") < 0 ){
				zoomValue += Time.deltaTime * 500;
				zoomValue = Mathf.Clamp(zoomValue,40,60);
				Camera.main.fieldOfView = zoomValue;
			}
			if(Input.GetAxis("Mouse ScrollWheel") > 0){
				zoomValue -= Time.deltaTime * 500;
				zoomValue = Mathf.Clamp(zoomValue,40,60);
				Camera.main.fieldOfView = zoomValue;
			}
			
			if(!cis.isAlive){
				// Keeps the destination on the spawn point while dead, so after respawn the
				// character doesn't walk back to where it died.
				destinationPosition = cis.GetSpawnPosition();
				return;// If not return, below statement will execute at run state and it will move to destination position.
			}
			// Measured before the click handling below, so this frame's move and idle check use
			// the distance to last frame's destination.
			destinationDistance = Vector3.Distance(destinationPosition, myTransform.position);
			
			#region Determine Movement
			// IF CHARACTER REACHES DESTINATION OR THE RIGHT CLICK IS HOLDED
			if(destinationDistance < 0.5f || Input.GetMouseButton(1)){
				_moveSpeed = 0.0f;
				_run = false;
				_animSpeed = 1.0f;
				
				// INCREASE CHAKRA BY 0.50 PER SECOND
				if(cis.currentChakra < cis.maxChakra)
					cis.IncreaseChakra(Time.deltaTime * 0.5f,"consumption");
				
			}
			else if(destinationDistance > 0.5f){ // IF CHARACTER DESTINATION IS SET
				// IF SHIFT IS PRESSED AND HAVE SOME CHAKRA
				if(Input.GetKey(KeyCode.LeftShift) && cis.currentChakra > 0){
					// Sprinting doubles the speed but costs 1 chakra per second.
					_moveSpeed = moveSpeed * 2;
					
					// 1 CHAKRA PER SECOND WHILE RUNNING
					cis.DecreaseChakra(Time.deltaTime,"consumption",NetworkViewID.unassigned,NetworkViewID.unassigned);
					_animSpeed = 1.0f;
					
				}
				// IF SHIFT IS NOT PRESSED OR HAVE NO CHAKRA LEFT
				else{
					// INCREASE CHAKRA BY 0.25 PER SECOND
					if(cis.currentChakra < cis.maxChakra)
						cis.IncreaseChakra(Time.deltaTime* 0.25f,"consumption");
					
					_moveSpeed = moveSpeed;
					// Walking reuses the run animation at half speed.
					_animSpeed = 0.5f;
				}
				
				_run = true;
			}
			#endregion
			
			#region Animation Change
			// Sent only when something changes, because each call adds a buffered RPC for every
			// other peer.
			if(run != _run || animSpeed != _animSpeed){
				run = _run;
				animSpeed = _animSpeed;
				networkAnim.ChangeAnimationState("run",run.ToString(),"bool",animSpeed);
			}
			#endregion
			
			
			
			
			#region Clicks
			if(Input.GetMouseButtonDown(0) && !Input.GetMouseButton(1)){ // Left Click
				isRotating = false;
				// we create an invisible plane to determine the clicked position by raycasting.
				Plane playerPlane = new Plane(Vector3.up,myTransform.position);
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				float hitdist = 0.0f;
				if(playerPlane.Raycast(ray, out hitdist)){
					// Get the point that is clicked
					Vector3 targetPoint = ray.GetPoint(hitdist);
					
					destinationPosition = ray.GetPoint(hitdist);
					
					// Rotate to face hit point
					Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);
					myTransform.rotation = targetRotation;
				}
			}
	
			else if(Input.GetMouseButton(0) && !Input.GetMouseButton(1)){ // Left Hold
				isRotating = false;
				// we create an invisible plane to determine the clicked position by raycasting.
				Plane playerPlane = new Plane(Vector3.up, myTransform.position);
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				float hitdist = 0.0f;
				if(playerPlane.Raycast(ray, out hitdist)){
					// Get the point that is clicked
					Vector3 targetPoint = ray.GetPoint(hitdist);
					
					destinationPosition = ray.GetPoint(hitdist);
					
					// Rotate to face hit point
					Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);
					myTransform.rotation = targetRotation;
				}
			}
			else if(Input.GetMouseButton(1)){ // Right Hold
				Plane playerPlane = new Plane(Vector3.up, myTransform.position);
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				float hitdist = 0.0f;
				if(playerPlane.Raycast(ray, out hitdist)){
					// Get the point that is clicked
					Vector3 targetPoint = ray.GetPoint(hitdist);
					
					// Rotate to face hit point
					Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);
					myTransform.rotation = targetRotation;
					
					isRotating = true;
				}
			}
			else if(Input.GetMouseButtonUp(1)){ // Right Click Released
				// Releasing right-click drops the old destination so the character stays where it
				// stood while aiming.
				isRotating = false;
				destinationPosition = myTransform.position;
			}
			#endregion
			
			#region Move To Position
			// When the characters destination is set and the right-click rotation is not held.
			if(destinationDistance > 0.5f && !isRotating){
				myTransform.position = Vector3.MoveTowards(myTransform.position, destinationPosition, _moveSpeed * Time.deltaTime);
			}
			#endregion
		}
	}
	
	private void OnTriggerEnter(Collider other){
		if(!networkView.isMine)return;
		if(other.name.Contains("HealthPack")){
			// A pack is only used up when chakra is below max.
			if(cis.currentChakra == cis.maxChakra)return;
			// The name must follow "HealthPack_<percent>": "HealthPack_25" with maxChakra 200
			// restores 50. int.Parse throws if the part after the underscore is missing or not a
			// number.
			string[] part = other.name.Split('_');
			int rate = int.Parse(part[1]);
			cis.IncreaseChakra(cis.maxChakra * rate * 0.01f, "Heal");
			// Removes the pack on every peer, not just locally.
			Network.Destroy(other.gameObject);
		}
	}
}
