/*
 * Shows a card image whose visible height can be scaled down from its full height, acting as a
 * mask during the close sweep. Awake records the RectTransform's height as maxHeight, and
 * SetHeight sets the height to that value times the ratio. SetEnable and SetHeight show or hide
 * the image only through its alpha.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Awakening
{
	/// <summary>
	/// 高さのみを変化させマスキングしている全体としての見た目かどうか
	/// </summary>
	public class AwakeningMaskCard : MonoBehaviour
	{
		public RawImage drawImage;

		RectTransform rectTransform;

		float maxHeight;

		// Use this for initialization
		void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			// The height the card has at Awake becomes ratio 1 for SetHeight.
			maxHeight = rectTransform.sizeDelta.y;
		}

		void Start()
		{
			OnEnable();
		}

		void OnEnable()
		{

		}

		// Update is called once per frame
		void Update()
		{
		
		}

		public void Remove()
		{
			drawImage.texture = null;
		}

		public void SetEnable(bool isEnable)
		{
			// The object is activated in both cases; visibility is switched only through the image
			// alpha.
			gameObject.SetActive(true);

			if(isEnable)
			{
				Color color = drawImage.color;
				color.a = 1f;
				drawImage.color = color;
			}
			else
			{
				Color color = drawImage.color;
				color.a = 0f;
				drawImage.color = color;
			}
		}

		public void SetTexture(Texture2D texture)
		{
			drawImage.texture = texture;
		}

		public void SetHeight(float ratio)
		{
			// A ratio of 0 or less hides the image completely, while any positive ratio shows it
			// fully opaque.
			if(ratio <= 0f)
			{
				Color color = drawImage.color;
				color.a = 0f;
				drawImage.color = color;
			}
			else
			{
				Color color = drawImage.color;
				color.a = 1f;
				drawImage.color = color;
			}

			// For example, with maxHeight 400 a ratio of 0.25 sets the height to 100.
			float newHeight = maxHeight * ratio;
			if(rectTransform == null)
			{
				rectTransform = GetComponent<RectTransform>();
				maxHeight = rectTransform.sizeDelta.y;
			}
			Vector2 sizeData = rectTransform.sizeDelta;
			sizeData.y = newHeight;
			rectTransform.sizeDelta = sizeData;
		}
	}
}
