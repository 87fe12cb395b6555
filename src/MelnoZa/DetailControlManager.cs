/*
 * Fills and toggles a character detail panel. It shows the name as an image or as text, the
 * attribute icon, HP and SP gauges with numbers, and ability, skill and item descriptions. Each of
 * those names is wrapped in a rich-text color tag built from colorString. DetailShow and
 * DetailHide only switch the canvas, and the setters do not depend on it being visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelnoZa
{
	public class DetailControlManager : MonoBehaviour
	{
		[SerializeField]
		private GameObject menuCanvas = null;

		[SerializeField, Header("Character")]
		private Image characterName = null;
		[SerializeField]
		private Text  characterNameText = null;
		[SerializeField]
		private Image attributeImage = null;
		[SerializeField]
		private Slider hpGage = null;
		[SerializeField]
		private Text hpText = null;
		[SerializeField]
		private Slider spGage = null;
		[SerializeField]
		private Text spText = null;
		[SerializeField]
		private Text abilityArea = null;
		[SerializeField]
		private Text skillArea = null;
		[SerializeField]
		private Text skillLevelArea = null;
		[SerializeField]
		private Text itemArea = null;
		[SerializeField]
		private Text  itemLevelArea = null;
		[SerializeField]
		private Text infoArea = null;

		/// <summary>
		/// Written into the color tag as is, so it must be a color value that uGUI rich text
		/// accepts.
		/// </summary>
		[SerializeField, Header("Color Parameter")]
		private string colorString = "#ffa500ff";

		//uGUIで文字列をリッチテキストで色付けする際に使用します.
		static readonly string ColorInText = "<color=";
		static readonly string ColorOutText = "</color>";

		/// <summary>
		/// キャラ名をセットします.
		/// </summary>
		public void SetName(Sprite attribute, Sprite characterName)
		{
			// The two SetName overloads exclude each other: each hides the other's display, so
			// only one name form is visible. Here the text object may be unassigned, but the image
			// must be assigned.
			if(characterNameText != null)
			{
				characterNameText.gameObject.SetActive(false);
			}
			this.characterName.gameObject.SetActive(true);
			this.characterName.sprite = characterName;

			attributeImage.sprite = attribute;
		}

		/// <summary>
		/// キャラ名をセットします.
		/// </summary>
		public void SetName(Sprite attribute, string characterNameText)
		{
			if(characterName != null)
			{
				characterName.gameObject.SetActive(false);
			}
			this.characterNameText.gameObject.SetActive(true);
			this.characterNameText.text = characterNameText;

			attributeImage.sprite = attribute;
		}

		/// <summary>
		/// 現在のHPと最大HPをセットします.
		/// </summary>
		public void SetHP(int nowHP,int maxHP)
		{
			hpText.text = nowHP.ToString() + "/" + maxHP.ToString();
			// The gauge gets the ratio as its value: 30 of 120 gives 0.25.
			hpGage.value = (float)nowHP / (float)maxHP;
		}

		/// <summary>
		/// 現在のSPと最大SPをセットします.
		/// </summary>
		public void SetSP(int nowSP,int maxSP)
		{
			spText.text = nowSP.ToString() + "/" + maxSP.ToString();
			spGage.value = (float)nowSP / (float)maxSP;
		}

		/// <summary>
		/// アビリティを反映します.
		/// </summary>
		public void SetAbility(string abilityName,string dep)
		{
			// Example: "Guard" with the default color gives <color=#ffa500ff>Guard</color>,
			// followed by the description on the next line.
			abilityArea.text = ColorInText + colorString + ">" + abilityName + ColorOutText + "\n" + dep;
		}

		/// <summary>
		/// スキルを反映します.
		/// </summary>
		public void SetSkill(string skillName,int level,string dep)
		{
			skillArea.text = ColorInText + colorString + ">" + skillName + ColorOutText + "\n" + dep;
			// A level of 0 or below clears the level label instead of showing Lv.0.
			if(level > 0)
			{
				skillLevelArea.text = "Lv." + level.ToString();
			}
			else
			{
				skillLevelArea.text = string.Empty;
			}
		}

		/// <summary>
		/// アイテムを反映します.
		/// </summary>
		public void SetItem(string itemName, int level,string dep)
		{
			// The item area is optional; when it is unassigned, the call returns before touching
			// either item label.
			if(itemArea == null)
			{
				return;
			}
			itemArea.text = ColorInText + colorString + ">" + itemName + ColorOutText + "\n" + dep;
			if(level > 0)
			{
				itemLevelArea.text = "Lv." + level.ToString();
			}
			else
			{
				itemLevelArea.text = string.Empty;
			}
		}

		/// <summary>
		/// 表示したいデータをセットします.
		/// </summary>
		public void SetInfomation(string info)
		{
			infoArea.text = info;
		}

		/// <summary>
		/// ページを表示します.
		/// </summary>
		public void DetailShow()
		{
			menuCanvas.SetActive(true);
		}

		/// <summary>
		/// ページを非表示にします.
		/// </summary>
		public void DetailHide()
		{
			menuCanvas.SetActive(false);
		}
	}
}
