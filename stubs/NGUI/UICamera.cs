// Stand-in for NGUI (a paid Unity package): UICamera, what the player's mouse and keyboard do to the widgets.
using UnityEngine;

public static class UICamera
{
	static bool Refused(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		Collider col = go.GetComponent<Collider>();
		return !go.activeInHierarchy || (button != null && !button.isEnabled) || (col != null && !col.enabled);
	}

	public static bool Click(GameObject go)
	{
		if(Refused(go)) return false;
		UIToggle toggle = go.GetComponent<UIToggle>();
		if(toggle != null) toggle.value = !toggle.value;
		UIButton button = go.GetComponent<UIButton>();
		if(button != null) EventDelegate.Execute(button.onClick);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Type(GameObject go, string text)
	{
		UIInput input = go.GetComponent<UIInput>();
		if(Refused(go) || !input.enabled) return false;
		input.value = text;
		go.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Select(GameObject go, string item)
	{
		UIPopupList popup = go.GetComponent<UIPopupList>();
		if(Refused(go) || !popup.items.Contains(item)) return false;
		popup.value = item;
		go.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
