/*
 * An armor enhancement component on a battle character that is disabled in Awake. Enabling it
 * calls Apply, which has an empty body, as do DoEnhanced and LoadEffectData. The Character
 * property fetches the BattleCharacter on the same GameObject.
 */
using UnityEngine;
using NewUILayout.Battle;
using Battle.TBC;

namespace MelnoZa
{
    class BattleEnhancedArmor : MonoBehaviour
    {
        Battle.TBC.BattleCharacter character;
        BattleEnhancedArmorData enhancedArmor;

        /// <summary>
        /// The component is looked up on the first get and cached; the setter replaces the cached
        /// value.
        /// </summary>
        public Battle.TBC.BattleCharacter Character { get {
                if (character == null)
                { character = GetComponent<Battle.TBC.BattleCharacter>(); }
                return character;
            }
            set { character = value; } }

        public void Awake()
        {
            // Starting disabled means OnEnable, and so Apply, runs only when something else
            // enables the component.
            enabled = false;
        }

        public void OnEnable()
        {
            this.Apply();
        }

        public void OnDisable()
        {
        }

        public void SetEnchancedArmor(BattleEnhancedArmorData enhancedArmor)
        {
            this.enhancedArmor = enhancedArmor;
        }

        public void DoEnhanced(BattleEnhancedEffectiveBase.CalcPlace calcPlace)
        {

        }

        public void LoadEffectData()
        {
        }

        public void Apply()
        {

        }
    }
}
