/*
 * Component whose Tap method looks up the DeckView among its parents.
 */
using UnityEngine;

public class ToCharacterCustomize : MonoBehaviour {
	
	void Tap () {
		DeckView deck = GetComponentInParent<DeckView>();
	}
}
