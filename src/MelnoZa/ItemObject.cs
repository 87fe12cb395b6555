/*
 * Shows one item slot: a sprite with its count, or a dark placeholder with the count hidden when
 * the sprite is null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelnoZa
{
	public class ItemObject : MonoBehaviour
	{
		public Image image = null;
		public Text number = null;

		int count = 0;
		Sprite sprite = null;

		public void Init()
		{
			// An unassigned image makes both methods return at once, so number is then never
			// touched.
			if(image == null)
			{
				return;
			}
			image.sprite = sprite;
			image.color = new Color(0.08f, 0.05f, 0.05f, 1f);
			number.gameObject.SetActive(false);
		}

		public void SetItem(Sprite sprite, int count)
		{
			if(image == null)
			{
				return;
			}
			this.sprite = sprite;
			this.count = count;
			if(sprite == null)
			{
				Init();
				return;
			}

			image.sprite = sprite;
			image.color = Color.white;
			number.gameObject.SetActive(true);
			number.text = count.ToString();
		}
	}
}
