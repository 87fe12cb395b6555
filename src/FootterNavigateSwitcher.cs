/*
 * Enables or disables every active Toggle on this object and its children in one call.
 */
using UnityEngine;
using UnityEngine.UI;

public class FootterNavigateSwitcher : MonoBehaviour {

	public void OnSwitch ( bool on ) {
		Toggle[] toggles = this.GetComponentsInChildren<Toggle> ();
		foreach (Toggle toggle in toggles) {
			toggle.enabled = on;
		}
	}
	
}
