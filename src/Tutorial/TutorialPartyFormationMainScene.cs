/*
 * Shows the party formation screen during tutorial steps 1_03, 1_05 and 1_07. It builds three card
 * views and stat panels from the tutorial data and points an arrow at what the player must tap
 * next. On each enable it copies the after-fusion stats into slot 0, shows that step's overlay
 * object, rebuilds the views and places the arrow. In step 1_03 a tap on the card slot named by
 * the tutorial data, or in step 1_05 a tap on the named EA slot, advances the step and moves to a
 * selection scene. Placing the arrow for 1_07 advances the step to mission select at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Tutorial
{
		public class TutorialPartyFormationMainScene : TutorialUIScene
		{
				/// <summary>
				/// Number of slots drawn; slots past the end of party_data are shown with zero
				/// values.
				/// </summary>
				private const int CharMax = 3;
				/// <summary>
				/// StatMain, StatSub1 and StatSub2 show slots 1, 2 and 3 in that order.
				/// </summary>
				public TutorialCardStats StatMain;
				public TutorialCardStats StatSub1;
				public TutorialCardStats StatSub2;
				public Transform Cards;
				/// <summary>
				/// Template cloned once per slot under Cards.
				/// </summary>
				public TutorialDeckCardView view;
				/// <summary>
				/// At most one of these overlays is active, the one matching the current step; all
				/// are hidden at the start of OnEnable.
				/// </summary>
				public GameObject partyFormation_1_03;
				public GameObject partyFormation_1_05;
				public GameObject partyFormation_1_07;
				public Text DeckName;
				public Image Arrow;
				/// <summary>
				/// Indexed by slot − 1, since the slot numbers in the tutorial data start at 1; for
				/// example change_card_slot 2 reads DeckArrowPosX[1].
				/// </summary>
				public int[] DeckArrowPosX;
				public int DeckArrowCardPosY;
				public int DeckArrowEaPosY;
				/// <summary>
				/// Arrow position used in step 1_07, where the arrow points down instead of at a
				/// deck slot.
				/// </summary>
				public int MypageArrowPosX;
				public int MypageArrowPosY;
				/// <summary>
				/// Clones made by this scene, destroyed by __Clear before each rebuild so repeated
				/// enables do not stack cards.
				/// </summary>
				private List<TutorialDeckCardView> views = new List<TutorialDeckCardView>();
				/// <summary>
				/// True while the arrow keeps its original rotation; each flip is a relative
				/// 180-degree Rotate, so the flag stops repeated enables from flipping it twice.
				/// </summary>
				private bool arrowDown = true;
		
				private void OnEnable ()
				{
						partyFormation_1_03.SetActive (false);
						partyFormation_1_05.SetActive (false);
						partyFormation_1_07.SetActive (false);
						Arrow.gameObject.SetActive (false);
						TutorialData data = TutorialBootManager.Instance.tutorial_data;
						// プレビュー用に前提演出の体力を代入
						data.party_data [0].status.level = data.after_fusion_status.level;
						// This runs on every enable whatever the step, and needs party_data to
						// have at least one entry, although the loop below handles shorter arrays.
						data.party_data [0].status.hp = data.after_fusion_status.hp;
						data.party_data [0].status.atk = data.after_fusion_status.atk;
						data.party_data [0].status.def = data.after_fusion_status.def;
						data.party_data [0].status.spd = data.after_fusion_status.spd;

						if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_03) {
								partyFormation_1_03.SetActive (true);
						}
						if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_05) {
								partyFormation_1_05.SetActive (true);
						}
						if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_07) {
								partyFormation_1_07.SetActive (true);
                                // The navigation bar is a sibling under the same parent; during
                                // 1_07 only Button 1 stays interactable.
                                var NavigationBar = transform.parent.transform.Find("Tutorial Navigation bar").gameObject;
                                if(NavigationBar != null)
                                {
                                    var inner = NavigationBar.transform.FindChild("GameObject").gameObject;
                                    if(inner != null)
                                    {
                                        inner.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>().interactable = true;
                                        inner.transform.FindChild("Button 2").gameObject.GetComponent<Toggle>().interactable = false;
                                        inner.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>().interactable = false;
                                        inner.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>().interactable = false;
                                        inner.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>().interactable = false;
                                        inner.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>().interactable = false;
                                    }
                                }
						}
                        if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_03
							|| TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_05
							|| TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_07) {
								var tutorialData = TutorialBootManager.Instance.tutorial_data;
								
								// displaying cards, EAs
								if (views.Count > 0) {
										__Clear ();
								}
								// i is the 1-based slot number. With party_data of length 2, i = 3
								// keeps all zeros, so StatSub2 shows "???" and the card view shows
								// its placeholder.
								for (int i = 1; i <= CharMax; i++) {
										int level = 0;
										int hp = 0;
										int atk = 0;
										int def = 0;
										int spd = 0;
										int card_masters_id = 0;
										int ea_masters_id = 0;
										if (tutorialData.party_data.Length >= i) {
												level = tutorialData.party_data [i - 1].status.level;
												hp = tutorialData.party_data [i - 1].status.hp;
												atk = tutorialData.party_data [i - 1].status.atk;
												def = tutorialData.party_data [i - 1].status.def;
												spd = tutorialData.party_data [i - 1].status.spd;
												card_masters_id = tutorialData.party_data [i - 1].card_master_id;
												ea_masters_id = tutorialData.party_data [i - 1].add_armor_id;

										}

										
										switch (i) {
										case 1:
												StatMain.Display (level, hp, atk, def, spd); 
												break;
										case 2:
												StatSub1.Display (level, hp, atk, def, spd); 
												break;

										case 3:
												StatSub2.Display (level, hp, atk, def, spd); 
												break;
										}

										var card = Utils.Clone (this.view, Cards);
										card.Display (card_masters_id, ea_masters_id, i, false);
										views.Add (card);
                                        // The lambdas capture the clone and read card.slot when
                                        // tapped; Display has just set it to i.
                                        card.OnPortraitSelection.AddListener(() => {
                                            OnCardTap(card.slot);
                                        });
                                        card.OnButtonSelection.AddListener(() => { OnEaTap(card.slot); });
                                }

								DeckName.text = tutorialData.deck_name;
								// Runs only inside the step check above, so __setArrow always hits
								// one of its three cases.
								__setArrow (tutorialData);
						}
				}

				void __Clear ()
				{
						foreach (var view in views) {
								Destroy (view.gameObject);
						}
						views.Clear ();
				}

				/// <summary>
				/// Raises the card tap event.
				/// </summary>
				/// <param name="slotNo">Slot no.</param>
				void OnCardTap (int slotNo)
				{
						// Taps are ignored outside step 1_03, and also on any slot other than
						// change_card_slot.
						if (TutorialBootManager.Instance.TutorialSteps != (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_03) {
								return;
						}
						var d = TutorialBootManager.Instance.tutorial_data;
						if (slotNo == d.change_card_slot) {
								// The step is set before the transition, so the selection scene
								// sees 1_04.
								TutorialBootManager.Instance.SetTutorialStep (TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_04);
								TutorialUISceneManager.Instance.LocalTransition (TutorialUIScene.Id.MainCharSelection);
						}
				}

				/// <summary>
				/// Raises the ea tap event.
				/// </summary>
				/// <param name="slotNo">Member no.</param>
				void OnEaTap (int slotNo)
				{
						// Same gating as OnCardTap, for step 1_05 and the change_ea_slot slot.
						if (TutorialBootManager.Instance.TutorialSteps != (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_05) {
								return;
						}
						var d = TutorialBootManager.Instance.tutorial_data;
						if (slotNo == d.change_ea_slot) {
								TutorialBootManager.Instance.SetTutorialStep (TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_06);
								TutorialUISceneManager.Instance.LocalTransition (TutorialUIScene.Id.AddArmorSelect);
						}
                  
				}
				private void __setArrow(TutorialData data)
				{
						switch (TutorialBootManager.Instance.TutorialSteps) {
						case (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_03:
								if (arrowDown) {
										arrowDown = false;
										// First use in 1_03 or 1_05 turns the arrow up; later
										// calls only move it.
										Arrow.gameObject.GetComponent<RectTransform> ().Rotate (new Vector3 (0, 0, 180));
								}
								Arrow.gameObject.GetComponent<RectTransform> ().localPosition = new Vector3 (DeckArrowPosX [data.change_card_slot - 1], DeckArrowCardPosY);
								break;
						case (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_05:
								if (arrowDown) {
										arrowDown = false;
										Arrow.gameObject.GetComponent<RectTransform> ().Rotate (new Vector3 (0, 0, 180));
								}
								Arrow.gameObject.GetComponent<RectTransform> ().localPosition = new Vector3 (DeckArrowPosX [data.change_ea_slot - 1], DeckArrowEaPosY);

								break;
						case (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_07:

								if (!arrowDown) {
										arrowDown = true;
										Arrow.gameObject.GetComponent<RectTransform> ().Rotate (new Vector3 (0, 0, 180));
								}
								Arrow.gameObject.GetComponent<RectTransform> ().localPosition = new Vector3 (MypageArrowPosX, MypageArrowPosY);
								// The step moves to mission select as soon as the arrow is placed.
								// A later enable of this scene then matches none of the three
								// steps and builds nothing.
								TutorialBootManager.Instance.SetTutorialStep (TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_01);
								break;
						}
						Arrow.gameObject.SetActive (true);
				}
		}
}
