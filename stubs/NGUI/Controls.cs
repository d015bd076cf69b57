// Stand-in for NGUI (a paid Unity package): input fields, popups, toggles, buttons and layout.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if(value == mValue) return;
			mValue = value;
			if(enabled) EventDelegate.Execute(onChange);
		}
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onDeselect = new List<EventDelegate>();

	void OnSelect(bool selected)
	{
		if(!selected) EventDelegate.Execute(onDeselect);
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string value;
}

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UITable : MonoBehaviour
{
	public float rowHeight = 30f;

	public void Reposition()
	{
		// Stacks active children at a fixed rowHeight, while NGUI's UITable spaces them by their
		// measured bounds.
		int i = 0;
		foreach(Transform child in transform)
			if(child.gameObject.activeSelf) child.localPosition = new Vector3(0f, -rowHeight * i++, 0f);
	}
}

public class UIGrid : UITable {}
