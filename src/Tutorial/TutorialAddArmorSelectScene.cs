/*
 * Armor selection list for the tutorial party formation. When enabled at step
 * TS_PARTY_FOMRMATION_SELECT_1_04, it shows the guide, clones an active card for change_ea_id
 * first, then one grayed card for every other id in user_armor_list. A tap acts only at that step
 * and only for change_ea_id: it assigns that armor to the party slot, advances to step 1_07 and
 * returns to the party formation main scene.
 */
using DG.Tweening;
using UnityEngine;
using GameCore;
using Audio;

namespace Tutorial
{
    public class TutorialAddArmorSelectScene : TutorialUIScene
    {
        public Transform Eas;
        public TutorialAddArmorGridCard view;
        public GameObject partyFormation_1_06;

        private void OnEnable()
        {
            // The guide is hidden first, so at any other step it stays off and no cards are
            // created.
            partyFormation_1_06.SetActive(false);
            if(TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_SELECT_1_04)
            {
                partyFormation_1_06.SetActive(true);
                TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
                // とりあえず第1回のチュートリアル用のデータだけ作ります
                var target_ea = Utils.Clone<TutorialAddArmorGridCard>(view, Eas);
                // Passing gray false keeps this card's trigger enabled, making it the one tappable
                // card.
                target_ea.Display (tutorial_data.change_ea_id, false);
                target_ea.onTap.AddListener (() => onEaTap (tutorial_data.change_ea_id ));

                // ベストパーティカードを除く自分の付与ずみカードを表示
                foreach( var ea in tutorial_data.user_armor_list)
                {
                    // Skips the target id so it appears only once, at the top.
                    if (tutorial_data.change_ea_id == ea)
                    {
                        continue;
                    }

                    var eaView = Utils.Clone<TutorialAddArmorGridCard>(view, Eas);
                    // gray defaults to true, which disables the trigger, so these cards cannot be
                    // tapped.
                    eaView.Display (ea);
                    // eaView is declared inside the loop, so each listener reports its own card's
                    // id.
                    eaView.onTap.AddListener (() => onEaTap (eaView.id));
                }
            }
        }

        void onEaTap (int eaId)
        {
            Debug.Log( eaId);
            // Taps at any other step are ignored.
            if(TutorialBootManager.Instance.TutorialSteps != (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_SELECT_1_04)
            {
                return;
            }
            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
            // とりあえず第1回のチュートリアル用のデータだけ作ります
            if (tutorial_data.change_ea_id == eaId)
            {
                // change_ea_slot counts from 1, so slot 1 writes party_data[0].
                tutorial_data.party_data[tutorial_data.change_ea_slot - 1].add_armor_id = tutorial_data.change_ea_id;
                TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_07);
                TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.PartyFormationMain, null, true); // 戻る
            }
        }
    }
}
