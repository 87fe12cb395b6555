/*
 * Shows its content on Hilite and hides it on Lowlite.
 */
using UnityEngine;

public class TabPanel : MonoBehaviour {

	public RectTransform content;

	public void Hilite()
	{
		content.gameObject.SetActive(true);
	}
	public void Lowlite()
	{
		content.gameObject.SetActive(false);
	}
}
