/*
 * Button handler that moves to the armament fusion card selection scene with no model.
 */
using UnityEngine;

public class ToCardSelection : MonoBehaviour {
	
	public void Go(){
		UISceneManager.Instance.Transition(UIScene.Id.AddArmorFusionSelectCard, null);
	}
}
