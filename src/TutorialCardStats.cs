/*
 * Shows a card's level, HP, attack, defence and agility as text, with "???" for any value of zero
 * or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCardStats : MonoBehaviour
{

		public Text hp;
		public Text atk;
		public Text def;
		public Text agi;
		public Text lv;
		public Button flipButton;
		private int side = 0;
		private static string dunnoText = "???";
	
		// Use this for initialization
		private void Start ()
		{
				Flip ();
		}

		void OnEnable ()
		{
				side = 0;
				Flip ();
		}
	
		public void Display (int lv, int hp, int atk, int def, int agi)
		{
				// For example, Display(0, 120, 30, 20, 10) shows level "???" and HP "120".
				this.lv.text = (lv > 0) ? lv.ToString () : dunnoText;
				this.hp.text = (hp > 0) ? hp.ToString () : dunnoText;
				this.atk.text = (atk > 0) ? atk.ToString () : dunnoText;
				this.agi.text = (agi > 0) ? agi.ToString () : dunnoText;
				this.def.text = (def > 0) ? def.ToString () : dunnoText;
		}

		public void Flip ()
		{

		}
}
