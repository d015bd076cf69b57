/*
 * Quits the application when its object receives an OnClick message.
 */
using UnityEngine;

public class menuExitButtonScript : MonoBehaviour {

	void OnClick()
	{
		Application.Quit();
	}
}
