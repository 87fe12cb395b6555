/*
 * Every frame, reads the player list from battleScene and updates one placeholder slot per member:
 * dead members' images are greyed, living ones are set back to white, and slots past the member
 * count are hidden. placeholders needs at least as many entries as there are members.
 */
namespace Battle.TBC {
	using System;
	using System.Collections.Generic;
	using MelnoZa;
	using UnityEngine;
	using UnityEngine.UI;

	public class PartyStatus : MonoBehaviour {
		public BattleScene battleScene;

		public Text[] txt_name, hpValue, spValue, atkValue, defValue, velValue;
		public Image[] attributeImage;

		public GameObject[] placeholders;

		private void Update() {
			List<CharaActor> list = battleScene.GetPlayerList();
			if(list != null) {
				for(int i = 0; i < list.Count; i++) {
					if(list[i].Chara.dead) {
						foreach(var image in placeholders[i].GetComponentsInChildren<Image>()) {
							// Only the RGB channels change and the alpha is kept, so a 0.5-alpha
							// image becomes (0.4, 0.4, 0.4, 0.5).
							image.color = new Color(0.4f, 0.4f, 0.4f, image.color.a);
						}
					} else {
						foreach(var image in placeholders[i].GetComponentsInChildren<Image>()) {
							image.color = new Color(1f, 1f, 1f, image.color.a);
						}
					}
					placeholders[i].SetActive(list.Count > i);
				}

				if(list.Count < placeholders.Length) {
					// With 3 members and 5 slots, indices 4 and 3 are hidden.
					for(int i = placeholders.Length - 1; i > list.Count - 1; i--) {
						placeholders[i].SetActive(false);
					}
				}
			}
		}
	}
}
