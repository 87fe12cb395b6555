/*
 * Builds the card grid for the party-formation step where the player swaps in a card. At step
 * TS_PARTY_FOMRMATION_1_04 it clones one view per card into Cards, with the change card placed
 * first. Tapping that card writes it into the party and moves the tutorial to
 * TS_PARTY_FOMRMATION_1_05. At any other step the grid stays empty and taps do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Audio;
using ELMERIA.Util;
using UI.Scroller;
using AssetBundles;
using AW_API_MasterRequestData;
using AW_BattleData;
using AW_API_AppDefine;

namespace Tutorial
{
    public class TutorialMainCharSelectionScene : TutorialUIScene
    {
        public Transform Cards;
        public TutorialUserCardGridCard view;

        public GameObject partyFormation_1_03;
        
        private void OnEnable()
        {
            partyFormation_1_03.SetActive(false);
            if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_04)
            {
                partyFormation_1_03.SetActive(true);
                TutorialData td = TutorialBootManager.Instance.tutorial_data;

                // The change card goes first, displayed without the Main mark and with false as
                // the last argument, unlike every other card.
                TutorialUserCardGridCard c00 = Utils.Clone (view, Cards);
                c00.Display (td.change_card_id, TutorialUserCardGridCard.DispType.None, false);
                c00.onTap.AddListener (() => onCardTap (td.change_card_id));

                foreach (var id in td.user_card_list)
                {
                    // Skipped here so the change card, already placed first, does not appear
                    // twice.
                    if (td.change_card_id == id)
                    {
                        continue;
                    }
                    TutorialUserCardGridCard c0 = Utils.Clone(view, Cards);

                    bool main_flg = false;
                    // Cards also listed in main_user_card_list are displayed with DispType.Main,
                    // the rest with DispType.None.
                    foreach (var m_id in td.main_user_card_list)
                    {
                        if (m_id == id)
                        {
                            main_flg = true;
                            break;
                        }
                    }

                    if (main_flg == true)
                    {
                        c0.Display(id, TutorialUserCardGridCard.DispType.Main,true);
                    }
                    else
                    {
                        c0.Display(id, TutorialUserCardGridCard.DispType.None,true);
                    }
                    c0.onTap.AddListener(() => onCardTap(id));
                
                }
            }
        }

        public void onCardTap(int cardId)
        {
            if (TutorialBootManager.Instance.TutorialSteps != (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_04)
            {
                return;
            }
            var td = TutorialBootManager.Instance.tutorial_data;
            // Only the change card is accepted. Party slots are 1-based, so change_card_slot 2
            // writes party_data[1], taking the card id and the stored status from the tutorial
            // data.
            if (td.change_card_id == cardId)
            {
                td.party_data[td.change_card_slot-1].card_master_id = td.change_card_id;
                td.party_data[td.change_card_slot-1].status = td.status;

                TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_05);
                TutorialUISceneManager.Instance.LocalTransition (TutorialUIScene.Id.PartyFormationMain);
            }
        }
    }
}
