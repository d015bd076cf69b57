/*
 * Clicking this object hides the current panel and shows the next one.
 */
using UnityEngine;

public class GUI_ChangerScript : MonoBehaviour {
	public GameObject currentPanel;
	public GameObject nextPanel;

	void Start () {
	
	}
	
	void Update () {
	
	}

	void OnClick() {
		currentPanel.SetActive(false);
		nextPanel.SetActive(true);
	}
}
