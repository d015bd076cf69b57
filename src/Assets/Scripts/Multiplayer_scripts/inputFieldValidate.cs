/*
 * Clamps an integer input field when focus is lost. The minimum check runs first, then the
 * maximum. Non-numeric text becomes min, or max if only hasMax is set. E.g. with min 1, max 10 and
 * format "D2", "15" becomes "10" and "7" becomes "07".
 */
using UnityEngine;

public class inputFieldValidate : MonoBehaviour {
	public bool hasMin;
	public int min;
	public bool hasMax;
	public int max;
	public string format = string.Empty;
	private UIInput inputField;
	private int temp;

	void Awake() {
		inputField = GetComponent<UIInput>();
	}

	public void FocusLost() {
		if(hasMin) {
			if(int.TryParse(inputField.value, out temp)) {
				if(temp < min) {
					inputField.value = min.ToString(format);
				} else {
					inputField.value = temp.ToString(format);
				}
			} else {
				inputField.value = min.ToString(format);
			}
		}
		if(hasMax) {
			if(int.TryParse(inputField.value, out temp)) {
				if(temp > max) {
					inputField.value = max.ToString(format);
				} else {
					inputField.value = temp.ToString(format);
				}
			} else {
				inputField.value = max.ToString(format);
			}
		}
	}
}
