using UnityEngine;
using UnityEngine.UI;

public class ReplayNovelAudio : MonoBehaviour {
	private Button button;

	/// <summary>
	/// Link to the sound to replay.
	/// </summary>
	/// <value>The sound.</value>
	private NovelAudio _sound;
	public NovelAudio sound {
		get {
			return _sound;
		}
		set {
			if (_sound != null) {
				_sound.Stop ();
			}
			_sound = value;
		}
	}

	void Start () {
		button = GetComponent<Button> ();
	}

	/// <summary>
	/// Used when button 'Play' is pressed.
	/// </summary>
	public void Play() {
		if (sound == null) {
			return;
		}
		sound.Play (1, false);
	}

	/// <summary>
	/// Used when the button 'Stop' is pressed.
	/// </summary>
	public void Stop() {
		if (sound == null) {
			return;
		}
		sound.Stop ();
	}

	public void ButtonEnable(bool enable) {
		button.interactable = enable;
	}

	/// <summary>
	/// Use when this button is able to both play and stop the sound with the
	/// same button.
	/// </summary>
	public void Toggle() {
		if (sound == null) {
			return;
		}
		if (sound.IsPlaying ()) {
			sound.Stop ();
		} else {
			sound.Play (1, false);
		}
	}

	bool prevInteractable = true;
	void Update() {
		bool i = sound == null || !sound.IsPlaying ();
		if (i != prevInteractable) {
			button.interactable = i;
			prevInteractable = button.interactable;
		}
	}

}
