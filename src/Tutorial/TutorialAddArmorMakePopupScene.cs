/*
 * Builds the popup model from tutorial data and ignores the data argument. The first entry of the
 * tutorial's add-armor list supplies the armor's id, name and description, so that list must hold
 * at least one entry or indexing throws. All five sub-effect ids are set to 0, and the model is
 * dispatched to the controller on the same object.
 */
using UnityEngine;
using Audio;

namespace Tutorial
{
    public class TutorialAddArmorMakePopupScene : TutorialUIScene
    {
        public override void Load(IModel data)
        {
            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;

            //アーマーを作る
            UserEnhancedArmorModel enhancedArmor = new UserEnhancedArmorModel();
            enhancedArmor.EnhancedArmor = new EnhancedArmorModel();
            enhancedArmor.EnhancedArmor.Id = tutorial_data.add_armor_list_data[0].master_id;
            enhancedArmor.EnhancedArmor.Name = tutorial_data.add_armor_list_data[0].name;
            enhancedArmor.EnhancedArmor.Description = tutorial_data.add_armor_list_data[0].effect_str;
            AddArmorMakePopupModel  param = new AddArmorMakePopupModel(null, enhancedArmor);

            param.Armor.SubEffectIds = new int[5]{0, 0, 0, 0, 0};
            
            this.GetComponent<TutorialAddArmorMakePopupController>().Dispatch(param);
        }
    }
}
