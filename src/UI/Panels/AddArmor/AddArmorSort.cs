/*
 * Sort popup for the enhanced armor list: one toggle group picks the sort key (obtain order,
 * rarity, push limits, level) and the other picks upper or lower order. On OK it maps the active
 * toggles by GameObject name to a sort type plus two codes; if the controller's popup model has an
 * OK sort callback it hands the codes to it and goes Back, otherwise it sorts
 * controller.model_.AddArmor, stores the choice there and returns with BackLocal. Init restores
 * the toggles from those codes and InitToggle from a sort type and flag. OnDisable clears pmodel,
 * so the callback route lasts only for the opening that set it.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace UI.Panels.AddArmor
{
    public class AddArmorSort : MonoBehaviour
    {
        [SerializeField]
        private ToggleGroup group1;

        [SerializeField]
        private ToggleGroup group2;

        [SerializeField]
        private Toggle Obtain;

        [SerializeField]
        private Toggle Rarity;

        [SerializeField]
        private Toggle PushLimits;

        [SerializeField]
        private Toggle Level;

        [SerializeField]
        private Toggle Upper;

        [SerializeField]
        private Toggle Lower;

        public AddArmorModel model;

        public AddArmorSortPopupController controller;
        public void OnClickOkButton()
        {
            // FirstOrDefault gives null when a group has no toggle on; then nothing is sorted or
            // stored and only BackLocal runs.
            Toggle Group1 = group1.ActiveToggles().FirstOrDefault();
            Toggle Group2 = group2.ActiveToggles().FirstOrDefault();
            if (Group1 != null && Group2 != null)
            {
                Utils.ENHANCED_ARMOR_SORT_TYPE sort_type = Utils.ENHANCED_ARMOR_SORT_TYPE.OBTAIN;
                bool isUpper = true;
                int g1_val = 0;
                int g2_val = 0;

                // Cases match toggle GameObject names exactly; an unmatched name keeps OBTAIN with
                // g1_val 0, which Init also reads as obtain order.
                switch (Group1.name)
                {
                    case "ToggleObtainOrder":
                        sort_type = Utils.ENHANCED_ARMOR_SORT_TYPE.OBTAIN;
                        g1_val = 1;
                        break;

                    case "ToggleRarity":
                        sort_type = Utils.ENHANCED_ARMOR_SORT_TYPE.RARIY;
                        g1_val = 2;
                        break;

                    case "TogglePushLimits":
                        sort_type = Utils.ENHANCED_ARMOR_SORT_TYPE.OVERLAP_COUNT;
                        g1_val = 3;
                        break;

                    case "ToggleLevel":
                        sort_type = Utils.ENHANCED_ARMOR_SORT_TYPE.LEVEL;
                        g1_val = 4;
                        break;
                }

                // An unmatched name keeps isUpper true but leaves g2_val 0, which Init reads as
                // lower.
                switch (Group2.name)
                {
                    case "ToggleUpper":
                        isUpper = true;
                        g2_val = 1;
                        break;

                    case "ToggleLower":
                        isUpper = false;
                        g2_val = 0;
                        break;
                }

                // The callback route returns early: model_ is left untouched and the popup closes
                // with Back instead of BackLocal.
                if(controller.pmodel != null)
                {
                    if (controller.pmodel.sort_callbacks.ContainsKey(PopupModel.ComponentLabel.OkBt))
                    {
                        controller.pmodel.sort_callbacks[PopupModel.ComponentLabel.OkBt](new PopupModel.Payload(g1_val, g2_val));
                        UISceneManager.Instance.Back();
                        return;
                    }
                }

                // With no armor list only the chosen sort settings are kept.
                if (controller.model_.AddArmor != null)
                {
                    controller.model_.AddArmor = Utils.GetSortedEnhancedArmor(controller.model_.AddArmor, sort_type, isUpper);
                }
                controller.model_.sort_type = sort_type;
                controller.model_.is_upper = isUpper;
            }
            UISceneManager.Instance.BackLocal(1, controller.model_, false);
        }

        public void OnClickCancelButton()
        {
            UISceneManager.Instance.Back();
        }

        public void OnDisable()
        {
            if (controller != null)
            {
                controller.pmodel = null;
            }
        }

        /// <summary>
        /// Codes mirror OnClickOkButton: key 1 obtain, 2 rarity, 3 push limits, 4 level, 0 or
        /// anything else obtain; order 0 lower, anything else upper. Init(3, 0) turns on PushLimits
        /// and Lower.
        /// </summary>
        public void Init(int g1, int g2)
        {
            // Every key toggle is switched off before one is switched on, so exactly one of them
            // stays on.
            Obtain.isOn = false;
            Rarity.isOn = false;
            Level.isOn = false;
            PushLimits.isOn = false;

            switch (g1)
            {
                case 1:
                    Obtain.isOn = true;
                    break;

                case 2:
                    Rarity.isOn = true;
                    break;

                case 4:
                    Level.isOn = true;
                    break;

                case 3:
                    PushLimits.isOn = true;
                    break;

                case 0:
                default:
                    Obtain.isOn = true;
                    break;
            }


            Lower.isOn = false;
            Upper.isOn = false;

            switch (g2)
            {
                case 0:
                    Lower.isOn = true;
                    break;

                default:
                    Upper.isOn = true;
                    break;
            }
        }

        /// <summary>
        /// Sets the toggles from a sort type and direction flag, and an unlisted sort type falls
        /// back to obtain order. The isOn changes are made between SetCheckOff and SetCheckOn on
        /// every toggle's SystemSeSupporter, so all six toggles must carry that component.
        /// </summary>
        public void InitToggle (Utils.ENHANCED_ARMOR_SORT_TYPE sortType, bool isUpper)
        {
            Obtain.GetComponent<SystemSeSupporter>().SetCheckOff();
            Rarity.GetComponent<SystemSeSupporter>().SetCheckOff();
            Level.GetComponent<SystemSeSupporter>().SetCheckOff();
            PushLimits.GetComponent<SystemSeSupporter>().SetCheckOff();
            Upper.GetComponent<SystemSeSupporter>().SetCheckOff();
            Lower.GetComponent<SystemSeSupporter>().SetCheckOff();

            Obtain.isOn = false;
            Rarity.isOn = false;
            Level.isOn = false;
            PushLimits.isOn = false;

            switch (sortType)
            {
                case Utils.ENHANCED_ARMOR_SORT_TYPE.OBTAIN:
                    Obtain.isOn = true;
                    break;

                case Utils.ENHANCED_ARMOR_SORT_TYPE.RARIY:
                    Rarity.isOn = true;
                    break;

                case Utils.ENHANCED_ARMOR_SORT_TYPE.LEVEL:
                    Level.isOn = true;
                    break;

                case Utils.ENHANCED_ARMOR_SORT_TYPE.OVERLAP_COUNT:
                    PushLimits.isOn = true;
                    break;
                default:
                    Obtain.isOn = true;
                    break;
            }
            Upper.isOn = false;
            Lower.isOn = false;

            if (isUpper)
            {
                Upper.isOn = true;
            }
            else
            {
                Lower.isOn = true;
            }

            Obtain.GetComponent<SystemSeSupporter>().SetCheckOn();
            Rarity.GetComponent<SystemSeSupporter>().SetCheckOn();
            Level.GetComponent<SystemSeSupporter>().SetCheckOn();
            PushLimits.GetComponent<SystemSeSupporter>().SetCheckOn();
            Upper.GetComponent<SystemSeSupporter>().SetCheckOn();
            Lower.GetComponent<SystemSeSupporter>().SetCheckOn();
        }
    }
}
