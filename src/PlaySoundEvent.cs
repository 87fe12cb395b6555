/*
 * Starts the sound once on its first update. Duration stays 0, so that same update completes it
 * when deltaTime is positive.
 */
using UnityEngine;

public class PlaySoundEvent : Event {
	public NovelAudio targetAudio;
	public bool loop;
	public float initialVolume;

	public PlaySoundEvent(NovelAudio snd, bool loop, float initialVolume) : base() {
		targetAudio = snd;
		this.initialVolume = initialVolume;
		this.loop = loop;
	}

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			targetAudio.Play (initialVolume, loop, skip);
		}
		base.Update (deltaTime);
	}
}
