/*
 * Drives the party-target picker for a skill. Play fills one slot per actor and records each actor
 * in activeActorList under its slot index. It then slides the panel in from x -150 and fades it
 * in. End slides the panel out to 150, fades it out, and returns the actors whose slots are active
 * and selected. OnSelect moves a single selection to the tapped slot unless select-all mode is on.
 * Update runs the fade through a DeltaTimer that counts between 0 and 255.
 */
namespace MelnoZa {
	using ELMERIA.Util;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;

	public class SelectSkillParty : MonoBehaviour {
		public BattleSeManager seManager;
		public RectTransform mainTransform;
		public CanvasGroup canvasGroup;
		public List<SelectSkillPartyChara> charaList = new List<SelectSkillPartyChara>();

		private bool isSelectAll;
		private Dictionary<int, CharaActor> activeActorList;
		private DeltaTimer alphaTimer = new DeltaTimer();

		public void Play(bool onlyTrigger, bool isSelectAll, CharaActor trigger, List<CharaActor> actorList) {
			this.isSelectAll = isSelectAll;

			// Slots past the actor count are cleared and hidden. charaList needs at least
			// actorList.Count entries, because the loops below index it per actor.
			for(int i = 0; i < charaList.Count; i++) {
				if(actorList.Count <= i) {
					charaList[i].SetSelect(false);
					charaList[i].gameObject.SetActive(false);
				}
			}

			// Only the trigger's slot is shown and preselected, so End can return at most the
			// trigger.
			if(onlyTrigger) {
				activeActorList = new Dictionary<int, CharaActor>();

				for(int i = 0; i < actorList.Count; i++) {
					if(actorList[i] == trigger) {
						charaList[i].chara.sprite = actorList[i].Chara.GetSprite(CharaAsset.TypeSprite.StatusAvater);
						charaList[i].gameObject.SetActive(true);
						charaList[i].SetSelect(true);
						activeActorList.Add(i, trigger);
					} else {
						charaList[i].SetSelect(false);
						charaList[i].gameObject.SetActive(false);
					}
				}
			} else {
				activeActorList = new Dictionary<int, CharaActor>();

				for(int i = 0; i < actorList.Count; i++) {
					activeActorList.Add(i, actorList[i]);
					CharaActor actor = activeActorList[i];
					charaList[i].gameObject.SetActive(true);

					charaList[i].chara.sprite = actor.Chara.GetSprite(CharaAsset.TypeSprite.StatusAvater);

					// Members with HP at or below zero cannot be picked and start unselected, even
					// in select-all mode.
					if(actor.Chara.HP <= 0) {
						charaList[i].selectButton.interactable = false;
						charaList[i].SetSelect(false);
					} else {
						charaList[i].selectButton.interactable = true;

						if(trigger == actor) {
							charaList[i].SetSelect(true);
						} else {
							charaList[i].SetSelect(isSelectAll);
						}
					}
				}
			}

			canvasGroup.alpha = 0;
			mainTransform.anchoredPosition = new Vector2(-150, mainTransform.anchoredPosition.y);
			mainTransform.DOAnchorPosX(0, 0.5f);
			alphaTimer.Set(0, 255, 0.5f);
		}


		public List<CharaActor> End() {
			mainTransform.DOAnchorPosX(150, 0.5f);
			alphaTimer.Set(255, 0, 0.5f);

			List<CharaActor> returnList = new List<CharaActor>();
			for(int i = 0; i < charaList.Count; i++) {
				// activeInHierarchy also depends on parent objects; skipping inactive slots keeps
				// the lookup to the slots Play activated.
				if(!charaList[i].gameObject.activeInHierarchy) continue;

				if(charaList[i].IsSelect()) {
					returnList.Add(activeActorList[i]);
				}
			}

			return returnList;
		}

		public void OnSelect(int selectIndex) {
			// In select-all mode a tap changes nothing and plays no sound.
			if(isSelectAll) return;

			for(int i = 0; i < charaList.Count; i++) {
				if(i == selectIndex) {
					charaList[i].SetSelect(true);
				} else {
					charaList[i].SetSelect(false);
				}
			}

			seManager.PlaySeOneshot(BattleSeManager.SeType.ChangeTarget);
		}

		private void Start() {
		}

		private void Update() {
			if(!alphaTimer.IsEnd()) {
				alphaTimer.Update(Time.deltaTime);

				// Maps the timer's 0–255 range onto alpha 0–1; for example, 127.5 gives 0.5.
				canvasGroup.alpha = alphaTimer.GetCurrentValue() / 255;
			}
		}
	}
}
