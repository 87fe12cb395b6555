/*
 * Fades a full-screen image by driving the CanvasGroup alpha from a DeltaTimer that Update
 * advances each frame. SetFadeOut heads toward max and SetFadeIn toward min. Each starts from the
 * timer's current value, so reversing mid-fade stays smooth. isFadeOut makes a repeated call in
 * the same direction do nothing. SetEndFadeOut and SetAlpha bypass that flag.
 */
namespace MelnoZa {
	using ELMERIA.Util;
	using UnityEngine;
	using UnityEngine.UI;

	public class SimpleFadeScreen : MonoBehaviour {
		public float defaultTime = 0.5f;
		public float defaultMin;
		public float defaultMax;
		public Image image;
		private DeltaTimer deltaTimer = new DeltaTimer();
		private bool isFadeOut;
		private CanvasGroup canvasGroup;

		// Use this for initialization
		void Awake() {
			canvasGroup = GetComponent<CanvasGroup>();
		}

		// Use this for initialization
		void Start() {
		}

		/// <summary>
		/// Only the image colour and alpha are reset here; isFadeOut and the timer keep their
		/// state, and an unfinished timer overwrites the alpha on the next Update.
		/// </summary>
		void OnEnable() {
			canvasGroup = GetComponent<CanvasGroup>();

			image.color = Color.white;
			canvasGroup.alpha = 0;
		}

		// Update is called once per frame
		void Update() {
			if(!deltaTimer.IsEnd()) {
				deltaTimer.Update(Time.deltaTime);

				canvasGroup.alpha = deltaTimer.GetCurrentValue();
			}
		}

		public void SetFadeOut() {
			SetFadeOut(defaultTime, defaultMin, defaultMax);
		}

		public void SetFadeOut(float deltaTime) {
			SetFadeOut(deltaTime, defaultMin, defaultMax);
		}

		public void SetFadeOut(float deltaTime, float min, float max) {
			if(isFadeOut) {
				return;
			}

			isFadeOut = true;
			deltaTimer.Set(deltaTimer.GetCurrentValue(), max, deltaTime);
			canvasGroup.alpha = deltaTimer.GetCurrentValue();
		}

		public void SetFadeIn() {
			SetFadeIn(defaultTime, defaultMin, defaultMax);
		}

		public void SetFadeIn(float deltaTime) {
			SetFadeIn(deltaTime, defaultMin, defaultMax);
		}

		public void SetFadeIn(float deltaTime, float min, float max) {
			if(!isFadeOut) {
				return;
			}

			isFadeOut = false;
			deltaTimer.Set(deltaTimer.GetCurrentValue(), min, deltaTime);
			canvasGroup.alpha = deltaTimer.GetCurrentValue();
		}

		public void SetEndFadeOut(float deltaTime, Color color) {
			// Starts from defaultMin instead of the current value, leaves isFadeOut unchanged, and
			// then tints the image.
			deltaTimer.Set(defaultMin, defaultMax, deltaTime);
			canvasGroup.alpha = deltaTimer.GetCurrentValue();

			image.color = color;
		}

		public void SetAlpha(float v) {
			// Awake runs only when the object is first activated, so this can be called before
			// canvasGroup has been fetched.
			if(canvasGroup == null) {
				canvasGroup = GetComponent<CanvasGroup>();
			}

			deltaTimer.Set(v, v, 0);
			canvasGroup.alpha = v;
		}

		public void SetRaycast(bool use) {
			image.raycastTarget = use;
		}
	}
}
