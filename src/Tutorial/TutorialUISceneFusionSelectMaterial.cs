using Common;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    // This is the interface UI scene Fusion select material.
    //

    public class TutorialUISceneFusionSelectMaterial : TutorialUIScene
    {
        // This is the reference to the scene controller.
        //
        public TutorialFusionSelectMaterialController controller;

        // This is the reference to the DataModel.
        //
        private TutorialFusionSelectMaterialModel model_;
        private CharacterSortModel sortModel_;

        // This method is called to load the Tutorialized Fusion select data.
        //
        public override void Load(IModel data)
        {
            model_ = data as TutorialFusionSelectMaterialModel;
            controller.Dispatch(model_);
        }

        // This method is called to when the game engine load data.
        //
        public override void OnBack(IModel data)
        {
            CharacterSortModel sort = data as CharacterSortModel;
            if (sort != null)
            {
                // Load set data.
                sortModel_ = sort;
                controller.Dispatch(model_, sortModel_);
                return;
            }

            FusionSelectMaterialModel fusion = data as FusionSelectMaterialModel;
            if (fusion != null)
            {
                if (model_ != null)
                {
                    controller.Dispatch(model_);
                }
                return;
            }

            // Show.
            CharacterDetailsModel tempModel = data as CharacterDetailsModel;
            if (tempModel != null)
            {
                controller.SetCharacterDetailsModel(tempModel);
                controller.Dispatch(model_);
                return;
            }
        }

        public void SortButton()
        {
            // 10/31 ボタン連打でpopupが複数出力される問題を解消のため
            if (UISceneManager.Instance.currentScenes.Peek() != UIScene.Id.CharacterSortPopup)
            {
                UISceneManager.Instance.SetCheckpoint();
                if (sortModel_ == null)
                    sortModel_ = new CharacterSortModel(model_.pool);
                else
                    sortModel_.Pool = model_.pool;

                sortModel_.sort_type = controller.sortType;
                sortModel_.is_upper = controller.isUpper;

                UISceneManager.Instance.Transition(UIScene.Id.CharacterSortPopup, sortModel_, false);
            }
        }
    }
}
