/*
 * Builds the crafting model from tutorial_data instead of user data: the base is given null, and
 * Pool gets one EnhancedArmamentItemModel for each add_armor_list_data entry, copying its master
 * id, name and effect text.
 */
using AssetBundles;
using DG.Tweening;
using GameCore;
using UnityEngine.Events;
using UnityEngine;

namespace Tutorial
{
    public class TutorialAddArmorMakeModel : AddArmorMakeModel
    {
        public TutorialAddArmorMakeModel() : base(null)
        {
            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
            this.Pool = new EnhancedArmamentItemModel[tutorial_data.add_armor_list_data.Length];
            for (int i = 0; i < this.Pool.Length; i++)
            {
                this.Pool[i] = new EnhancedArmamentItemModel();
                this.Pool[i].Id = tutorial_data.add_armor_list_data[i].master_id;
                // The rarity id is set to the list position, so the first entry gets 0 and the
                // second gets 1.
                this.Pool[i].RarityTypeMastersId = i;
                this.Pool[i].Name = tutorial_data.add_armor_list_data[i].name;
                this.Pool[i].Description = tutorial_data.add_armor_list_data[i].effect_str;
            }
        }
    }
}
