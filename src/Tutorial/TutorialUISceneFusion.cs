/*
 * Tutorial fusion scene. On Load it binds the sibling top bar to the tutorial user data and hands
 * the model to the controller, and OnBack dispatches again when control returns here. Static
 * helpers compute the preview exp, skill exp and coin cost for card or item materials, with card
 * exp and card cost taken as fixed values from the tutorial data.
 */
using System.Collections.Generic;
using AW_APIMasterList;
using AW_GameDefine;
using UnityEngine;

namespace Tutorial
{
    public class TutorialUISceneFusion : TutorialUIScene
    {
        public TutorialFusionController controller;

        public override void Load(IModel data)
        {
            // Requires a sibling named "Tutorial Top bar" under the parent; otherwise Find returns
            // null and .gameObject throws.
            GameObject obj1 = transform.parent.transform.Find("Tutorial Top bar").gameObject;
            UserStatusManager.Instance.TopBarView = obj1.GetComponent<TopBarView>();
            UserStatusManager.Instance.TopBarView.Display(TutorialBootManager.Instance.us_data, TutorialBootManager.Instance.s_data);

            // A non-FusionModel argument becomes null, which Dispatch replaces with a new model.
            model = data as FusionModel;
            controller.Dispatch((FusionModel)model);
        }

        public override void OnBack(IModel data)
        {
            // Returning from the sort screen copies its pool into the current model before
            // dispatching. Any other non-FusionModel value sets model to null and skips the
            // dispatch.
            CharacterSortModel sortModel = data as CharacterSortModel;
            if (sortModel == null)
            {
                model = data as FusionModel;
                if (model != null)
                {
                    controller.Dispatch((FusionModel)model);
                }
            }
            else
            {
                ((FusionModel)model).pool = sortModel.Pool;
                controller.Dispatch((FusionModel)model);
            }
        }

        public static float GetExp(List<UserCardModel> cardsSelected)
        {
            TutorialData tData = TutorialBootManager.Instance.tutorial_data;

            return tData.fusion_exp;
        }

        public static float GetItemExp(List<UserItemDisplayModel> cardsSelected)
        {
            float exp = 0;

            return exp;
        }

        public static float GetSkillExp(List<UserCardModel> cardsSelected)
        {
            float skillExp = 0;

            foreach (var cardModel in cardsSelected)
            {
                if ( cardModel == null )
                    continue;
                // Each non-null card adds base + base*(SkillLevel-1)*correction; for example, base
                // 10, correction 0.5 and skill level 3 give 10 + 10*2*0.5 = 20.
                skillExp += AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.skill_exp_base + AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.skill_exp_base * ( ( cardModel.SkillLevel-1)*AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.skill_correction );
            }

            return skillExp;
        }

        public static float GetItemSkillExp(List<UserItemDisplayModel> cardsSelected)
        {
            float skillExp = 0;

            foreach (var cardModel in cardsSelected)
            {
                if ( cardModel == null )
                    continue;
                
                // Items missing from the combine-item master add nothing.
                var t = AW_MasterManager.MasterManager.Instanse.getItemMasterById(AW_GameDefine.GameDefine.itemType.CombineItem, cardModel.Id);

                if (t != null)
                {
                    var item = ((AW_MasterManager.CombineItem)t);
                    skillExp += item.exp_sp;
                }
            }

            return skillExp;
        }


        public static float GetSpendMoney(UserCardModel mainCardSelected, List<UserCardModel> cardsSelected)
        {
            TutorialData tData = TutorialBootManager.Instance.tutorial_data;

            return tData.fusion_money;
        }

        /// <summary>
        /// Cost is the base card level times use_money_base, plus use_money_matterial for each list
        /// entry, nulls included; for example, level 5, base 100, per-item 50 and 3 items give 500
        /// + 150 = 650.
        /// </summary>
        public static float GetItemSpendMoney(UserCardModel mainCardSelected, List<UserItemDisplayModel> cardsSelected)
        {
            float totalMoney = 0;
            float mainCardLevel = 0;
            float use_money_base = 0;
            float use_money_matterial = 1;
            mainCardLevel = mainCardSelected.Level;
            use_money_base = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.use_money_base;
            use_money_matterial = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.use_money_matterial;

            int cnt = cardsSelected.Count;	
            totalMoney =mainCardLevel* use_money_base + cnt * use_money_matterial;
            return totalMoney;
        }
    }
}
