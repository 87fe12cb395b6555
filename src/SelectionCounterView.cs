/*
 * Shows an integer count as the text of one UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionCounterView : MonoBehaviour{
	public Text counter;

	public void Display(int cnt){
		counter.text = cnt.ToString();
	}
}
