using MelnoZa;
using UnityEngine;
using UnityEngine.UI;

namespace Battle.TBC
{
    /// <summary>
    /// One party member's status panel in the battle HUD: name, HP and SP as text and sliders, the
    /// SP that the chosen command will use (the receive slider), a filter that dims the panel of a
    /// member who is not acting, the member's effect icons (through its PlayerVisualEnhanced), and
    /// numberTarget, the point where damage numbers for the member appear. The values follow the
    /// bound character every frame.
    /// </summary>
    public class UICharacterStatus : MonoBehaviour
    {
        public BattleCharacter character_data;

        public Text nameText;
        public Text hpText;
        public Text spText;
        public Slider hpSlider;
        public Slider spSlider;
        public Slider spRecieveSlider;
        public Image avaterImage;
        public GameObject filter;
        public PlayerVisualEnhanced visualEnhanced;
        public Transform numberTarget;

        public void SetCharacter(BattleCharacter chara)
        {
            character_data = chara;
            if (avaterImage != null && chara != null)
            {
                avaterImage.sprite = chara.GetSprite(CharaAsset.TypeSprite.StatusAvater);
            }
            SetSpRecieveSlider(0f);
            UpdateStatus();
        }

        public void UpdateStatus()
        {
            if (character_data == null)
            {
                return;
            }
            if (nameText != null)
            {
                nameText.text = character_data.name;
            }
            if (hpText != null)
            {
                hpText.text = Mathf.CeilToInt(character_data.HP).ToString();
            }
            if (spText != null)
            {
                spText.text = Mathf.FloorToInt(character_data.SP).ToString();
            }
            if (hpSlider != null)
            {
                hpSlider.value = Ratio(character_data.HP, character_data.MaxHP);
            }
            if (spSlider != null)
            {
                spSlider.value = Ratio(character_data.SP, character_data.MaxSP);
            }
        }

        public void SetSpRecieveSlider(float value)
        {
            if (spRecieveSlider != null)
            {
                spRecieveSlider.value = Mathf.Clamp01(value);
            }
        }

        /// <summary>True shows the panel as active (no dimming filter); false dims it.</summary>
        public void ActiveFilter(bool isActive)
        {
            if (filter != null)
            {
                filter.SetActive(!isActive);
            }
        }

        public void AddEnhancedSprite(int animationId, Sprite iconSprite, Sprite stringSprite, newBattleUIManager.IconRecieveType iconRecieveType)
        {
            if (visualEnhanced != null)
            {
                visualEnhanced.AddSprite(animationId, iconSprite, stringSprite, iconRecieveType);
            }
        }

        public void RemoveEnhancedSprite(Sprite iconSprite)
        {
            if (visualEnhanced != null)
            {
                visualEnhanced.RemoveSprite(iconSprite);
            }
        }

        public void SetActiveIconType(bool isActive, newBattleUIManager.IconRecieveType iconRecieveType)
        {
            if (visualEnhanced != null)
            {
                visualEnhanced.SetActiveIconType(isActive, iconRecieveType);
            }
        }

        void Update()
        {
            UpdateStatus();
        }

        private static float Ratio(float value, float max)
        {
            return max > 0f ? Mathf.Clamp01(value / max) : 0f;
        }
    }
}
