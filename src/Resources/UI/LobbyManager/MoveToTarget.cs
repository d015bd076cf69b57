/*
 * Moves the object toward a target set by Move at a random speed of 5 to 15 units per second,
 * slowly rolling it on Z, until any collision freezes it for good.
 */
using UnityEngine;

public class MoveToTarget : MonoBehaviour {

	Vector3 target;
	float speed;

	bool freeze;
	float rtt;

	// Use this for initialization
	void Start () {
		speed = Random.Range(5.0f, 15.0f);
	}
	
	// Update is called once per frame
	void Update () {
		if(!freeze)
		{
			transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * speed);
			
			rtt += Time.deltaTime * 0.1f;
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, rtt);
		}
	}

	public void Move(Vector3 trgt)
	{
		target = trgt;
	}

	void OnCollisionEnter(Collision other)
	{
		Debug.Log("enter");
		freeze = true;
	}
}
