/*
 * On each left mouse release, casts a ray from the main camera through the cursor up to 1000
 * units. On a hit it spawns a local shuriken here and sends it toward the hit point.
 */
using UnityEngine;

public class shurikenScript : MonoBehaviour
{

	public GameObject shurikenPrefab;
	
	/// <summary>
	/// Holds only the most recently spawned shuriken.
	/// </summary>
	GameObject shuriken;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{


		if(Input.GetMouseButtonUp(0))
		{

			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitInfo;
			
			if( Physics.Raycast(ray, out hitInfo, 1000.0f) )
			{
               shuriken =  Instantiate(shurikenPrefab, transform.position,  shurikenPrefab.transform.rotation) as GameObject;
                shuriken.GetComponent<MoveToTarget>().Move(hitInfo.point);
			}
			
        }

    }
}
