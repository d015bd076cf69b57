using UnityEngine;

public class passwordToggleScript : MonoBehaviour {

	public GameObject passwordField;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnClick()
	{
		if(GetComponent<UIToggle>().value)
		{
			passwordField.SetActive(true);
		}
		else
		{
			passwordField.SetActive(false);
			// Clearing on hide stops an earlier password from being kept.
			passwordField.GetComponent<UIInput>().value = string.Empty;
		}
	}
}
