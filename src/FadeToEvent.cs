/// <summary>
/// Event that, on its first update, asks the NovelAudio to fade to the target volume over duration,
/// with Complete passed as the callback.
/// </summary>
public class FadeToEvent : Event {
	public NovelAudio targetAudio;
	private float targetVol;

	public FadeToEvent(NovelAudio audio, float vol, float duration) : base() {
		targetAudio = audio;
		targetVol = vol;
		this.duration = duration;
	}

	public override void Update(float deltaTime) {
		var old = currentTime == 0;
		base.Update(deltaTime);
		if (old) {
			targetAudio.FadeVolume (targetVol, duration, Complete);
		}
	}

	public override void Complete() {
		base.Complete ();
	}
}
