/*
 * Shows a slider's value as a label reading "format: value", refreshed at Start and through
 * OnValueChange, and can lower the slider's maximum.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gasha{
	public class SliderText : MonoBehaviour {
		public string format;
		public GameObject sliderObj;
		public Text text;

		private Slider slider;

		private void Awake() {
			slider = sliderObj.GetComponent<Slider>();
		}

		private void Start () {
			OnValueChange();
		}
		private void Update () {
		}

		public void ChangeMaxValue(int max) {
			// Value is clamped first.
			slider.value = Mathf.Min(max, slider.value);
			slider.maxValue = max;
		}

		public void OnValueChange() {
			text.text = string.Format(format + ": {0}", slider.value);
		}
	}
}
