/*
 * Shows a skill-name banner. Start parks the image at closeAnchorY. Open sets the sprite and
 * tweens it to openAnchorY, and a DeltaTimer spanning openTime plus waitTime decides when Update
 * tweens it back. With the defaults the banner slides in over 0.5 s, starts leaving 2 s after
 * Open, and slides out over 0.5 s.
 */
namespace MelnoZa {
	using ELMERIA.Util;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;

	public class SkillNameManager : MonoBehaviour {
		public Image skillName;
		[SerializeField]
		private float openAnchorY = -50;
		private DeltaTimer timer = new DeltaTimer();
		[SerializeField]
		private float closeAnchorY = 100;
		[SerializeField]
		private float openTime = 0.5f;
		[SerializeField]
		private float closeTime = 0.5f;
		[SerializeField]
		private float waitTime = 1.5f;


		public void Open(Sprite sprite) {
			skillName.gameObject.SetActive(true);
			skillName.sprite = sprite;
			skillName.rectTransform.DOAnchorPosY(openAnchorY, openTime);

			// Calling Open again restarts this countdown from zero.
			timer.Set(0, 100, openTime + waitTime);
		}

		private void Close() {
			skillName.rectTransform.DOAnchorPosY(closeAnchorY, closeTime);
		}

		// Use this for initialization
		void Start() {
			Vector2 pos = skillName.rectTransform.anchoredPosition;
			pos.y = closeAnchorY;
			skillName.rectTransform.anchoredPosition = pos;
		}

		// Update is called once per frame
		void Update() {
			if(timer.IsEnd()) {
				return;
			}
			timer.Update(Time.deltaTime);

			if(timer.IsEnd()) {
				skillName.rectTransform.DOAnchorPosY(closeAnchorY, closeTime);
			}
		}
	}
}
