/*
 * Builds a MainModel whose card_master_ids copy, in party order, each party_data slot's
 * card_master_id from the tutorial data, then hands it to the controller's Dispatch, which draws
 * the main panel.
 */
using UnityEngine;
using AW_API_AppDefine;
using QuavoVio;
using AW_API_PostCreate;

namespace Tutorial
{
    public class TutorialMainPanelScene : TutorialUIScene
    {
        public TutorialMainPanelController controller;

        public override void Load(IModel data)
        {
            var td = TutorialBootManager.Instance.tutorial_data;

            MainModel mm = new MainModel();
            mm.card_master_ids = new int[td.party_data.Length];
            for(int i = 0; i < mm.card_master_ids.Length; ++i)
            {
                mm.card_master_ids[i] = td.party_data[i].card_master_id;
            }
            controller.Dispatch (mm);
        }
    }
}
