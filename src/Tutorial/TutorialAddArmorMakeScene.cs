/*
 * Builds a fresh TutorialAddArmorMakeModel on both Load and OnBack and hands it to the controller,
 * ignoring the incoming data, so returning to the screen rebuilds the list from tutorial_data.
 */
using DG.Tweening;
using UnityEngine;
using GameCore;

namespace Tutorial
{
    public class TutorialAddArmorMakeScene : TutorialUIScene
    {
        public TutorialAddArmorMakeController controller;

        public override void Load(IModel data)
        {
            var model = new TutorialAddArmorMakeModel();
            controller.Dispatch(model);
        }

        public override void OnBack(IModel data)
        {
            var model = new TutorialAddArmorMakeModel();
            controller.Dispatch(model);
        }
    }
}
