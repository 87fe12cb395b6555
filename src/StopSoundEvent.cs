/*
 * Stops the target NovelAudio on the update where currentTime is zero, then hands timing to the
 * base Event.
 */
using UnityEngine;

public class StopSoundEvent : Event
{
    public NovelAudio targetAudio;
    public StopSoundEvent(NovelAudio snd)
    {
        targetAudio = snd;
    }

    public override void Update(float deltaTime)
    {
        if (currentTime == 0f)
        {
            targetAudio.Stop();
        }
        base.Update(deltaTime);
    }
}
