/*
 * Plays a click sound whenever the same object's Button is clicked: Start adds and configures an
 * AudioSource and registers PlaySound with the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class Play_sound : MonoBehaviour {
    public AudioClip sound;
    public AudioMixerGroup group;

    private Button button
    {
        get { return GetComponent<Button>(); }
    }

    private AudioSource source
    {
        get { return GetComponent<AudioSource>(); }
    }

    [Range(0f, 1f)]
    public float clipVolume;

    // Use this for initialization
	void Start () {
		gameObject.AddComponent<AudioSource>();
        source.clip = sound;
        source.playOnAwake = false;
        source.volume = clipVolume;
        source.outputAudioMixerGroup = group;
        button.onClick.AddListener(() => { PlaySound(); });
	}

    public void PlaySound()
    {
        // Plays the clip as a one-shot on the configured source, so it uses clipVolume and the
        // assigned mixer group.
        source.PlayOneShot(sound);
    }
}
