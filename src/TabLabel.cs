/*
 * Forwards selection to the nearest TabbedPanel above it, found at Start, and marks itself
 * selected or not through its UIStyleTabApplyer Status.
 */
using UnityEngine;

public class TabLabel : MonoBehaviour {

	TabbedPanel parent;

	// Use this for initialization
	void Start () {
		parent = this.GetComponentInParent<TabbedPanel>();
	}

	public void Select()
	{
		parent.Select(this);
	}

	public void ToggleSelect()
	{
		var toggle = GetComponent<UnityEngine.UI.Toggle>();
		// Selects only when the Toggle is on, so switching it off selects nothing.
		if (toggle != null && toggle.isOn)
		{
			Select();
		}
	}

	public void Hilite()
	{
		this.gameObject.GetComponent<UIStyleTabApplyer>().Status = true;
	}

	public void Lowlite()
	{
		this.gameObject.GetComponent<UIStyleTabApplyer>().Status = false;
	}
}
