/*
 * One slot in the party-target picker: keeps a selection flag and shows the background and arrow
 * images only while it is selected. SelectSkillParty sets and reads the flag through SetSelect and
 * IsSelect.
 */
namespace MelnoZa {
	using ELMERIA.Util;
	using UnityEngine;
	using UnityEngine.UI;

	public class SelectSkillPartyChara : MonoBehaviour {
		public Button selectButton;
		public Image chara;
		public Image selectBg;
		public Image selectArrow;

		private bool isSelect;

		public bool IsSelect() { return isSelect; }
		public void SetSelect(bool isSelect) {
			this.isSelect = isSelect;
			selectBg.gameObject.SetActive(isSelect);
			selectArrow.gameObject.SetActive(isSelect);
		}

		// Use this for initialization
		void Start() {

		}

		// Update is called once per frame
		void Update() {

		}
	}
}
