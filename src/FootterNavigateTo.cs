/*
 * Blocks rapid repeated footer taps. A button-driven navigation starts a half-second coroutine
 * that clears UseFooter, and while it is clear other ToggleNavigate calls do not navigate.
 * UseFooter, waitList and uniqueId are static, so all footer tabs share them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FootterNavigateTo : MonoBehaviour {

	private static bool UseFooter = true;
	private static Dictionary<int, IEnumerator> waitList = new Dictionary<int, IEnumerator>();
	private static int uniqueId = 0;

	private bool useButton = false;

	public void ToggleNavigateButton()
	{
		NavigateTo c = GetComponent<NavigateTo>();
		Toggle toggle = GetComponent<Toggle>();

		if(toggle != null && c != null && UseFooter)
		{
			// Marks the next change as button-driven; switching off and then on makes the toggle
			// change value even if it was already on.
			useButton = true;
			toggle.isOn = false;
			toggle.isOn = true;
		} 
		Debug.Log ("Button");

	}
	public void ToggleNavigate()
	{
		NavigateTo c = GetComponent<NavigateTo>();

		//フッタ移行制御
		//同時に連打ことで画面遷移しちゃうのを回避
		if (UseFooter == false && !useButton ) {
			foreach ( IEnumerator p in waitList.Values )
				StopCoroutine ( p );
			
			if (waitList.Count > 0) {
				waitList.Clear ();
				FootterNavigateSwitcher switcher = transform.parent.GetComponent<FootterNavigateSwitcher> ();
				switcher.OnSwitch (true);
				UseFooter = true;
			}
		}

		if(c != null && UseFooter) {

			if ( useButton && c.IsToggleNavigateButton () ) {
				//連打回避の為復帰処理を行うコルーチンを実行
				IEnumerator ie = WaitNavigate ( uniqueId );
				StartCoroutine ( ie );
				waitList.Add ( uniqueId, ie );
				// Ids wrap at 10000: 9999 is followed by 0.
				uniqueId = ( uniqueId + 1 ) % 10000;
				useButton = false;
			}

			c.ToggleNavigate ();
		}
	}

	/// <summary>
	/// Holds the block for 0.5 s, then lifts it and removes its own waitList entry.
	/// </summary>
	IEnumerator WaitNavigate (int id)
    {
		FootterNavigateSwitcher switcher = transform.parent.GetComponent<FootterNavigateSwitcher> ();
        UseFooter = false;

		yield return new WaitForSeconds(0.5f);

		UseFooter = true;
        waitList.Remove ( id );
    }
}
