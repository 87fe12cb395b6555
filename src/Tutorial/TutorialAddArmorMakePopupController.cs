/*
 * Controller for the tutorial armor-make popup. Dispatch stores the model and has the view display
 * it. The Next button plays the OK sound, sets the tutorial step TS_ADD_ARMOR_1_06, and calls
 * Back(true) on the tutorial UI scene manager.
 */
using Audio;

namespace Tutorial
{
    public class TutorialAddArmorMakePopupController : Controller<AddArmorMakePopupModel>
    {
        private AddArmorMakePopupModel model;
        public AddArmorMakePopupView view;

        public override void Dispatch(AddArmorMakePopupModel data)
        {
            this.model = data;
            view.Display(data);
        }

        public void OnClickNext()
        {
            SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_ADD_ARMOR_1_06);

            TutorialUISceneManager.Instance.Back(true);
        }

        public void OnClickTop()
        {
        }
    }
}
