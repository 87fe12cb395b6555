/*
 * Pairs each tab label with its panel, and on selection dims every label and panel and then lights
 * the chosen pair. OnEnable rebuilds the map and selects the defaultOn tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabbedPanel : MonoBehaviour {

	[System.Serializable]
	public class TabElement
	{
		public TabLabel label;
		public TabPanel panel;

		public TabElement(TabLabel l, TabPanel p){
			label = l;
			panel = p;
		}
	}
	public TabElement[] Tabs;

	public int defaultOn = 0;

	Dictionary<TabLabel, TabPanel> tabs = new Dictionary<TabLabel, TabPanel>();

	void OnEnable()
	{
		tabs.Clear();

		foreach (TabElement e in Tabs)
		{
			// Dictionary.Add throws on a null or repeated label, so each label may appear only
			// once.
			tabs.Add(e.label, e.panel);
		}

		// An out-of-range defaultOn, such as -1, selects nothing.
		if (defaultOn >= 0 && defaultOn < Tabs.Length)
		{
			Select(Tabs[defaultOn].label);
		}
	}

	public void Select(TabLabel label)
	{
		Debug.Log("Selecting "+label);
		foreach (var key in tabs.Keys)
		{
			key.Lowlite();
			if (tabs[key] != null)
			{
				tabs[key].Lowlite();
			}
		}
		label.Hilite();
		// The label must be one of the Tabs, or the indexer throws KeyNotFoundException.
		if (tabs[label] != null)
		{
			tabs[label].Hilite();
		}
	}
}
