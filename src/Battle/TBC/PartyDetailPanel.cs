/*
 * Fills a party member's detail view each time it is enabled: the character's status attribute
 * sprite, HP and SP sliders set to current over maximum, and labels in "current/max" form.
 */
namespace Battle.TBC {
	using MelnoZa;
	using UnityEngine;
	using UnityEngine.UI;

	public class PartyDetailPanel : MonoBehaviour {
		public Text CharacterText;
		public Image AttributeImage;
		public Text AvatarText;
		public Text AbilityInfo;
		public Text SkillInfo;
		public Text EnhancedArmorInfo;
		public Text Bonuses;
		public Slider hpSlider;
		public Slider spSlider;
		public Text hpText;
		public Text spText;
		public BattleCharacter character;

		private void OnEnable() {
			// character must be assigned before the object becomes active, because OnEnable reads
			// it at once.
			AttributeImage.sprite = character.GetSprite(CharaAsset.TypeSprite.StatusAttribute);
			hpSlider.value = character.HP / character.MaxHP;
			spSlider.value = character.SP / character.MaxSP;
			hpText.text = character.HP + "/" + character.MaxHP;
			spText.text = character.SP + "/" + character.MaxSP;
		}
	}
}
