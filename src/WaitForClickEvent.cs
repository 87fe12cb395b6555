/*
 * On its first update at zero time, copies the player's fastforwarding flag into active once,
 * guarded by ok; the event lasts 0.001 seconds.
 */
using UnityEngine;

public class WaitForClickEvent : Event
{
	private DigitalNovelPlayer dnp;
    public WaitForClickEvent(DigitalNovelPlayer dnp)
	{
        this.dnp = dnp;
		duration = 0.001f;
	}

    bool ok = true;
	public override void Update(float deltaTime)
	{
		if (currentTime == 0f && ok)
        {
            dnp.active = dnp.fastforwarding;
            ok = false;
		}
		base.Update(deltaTime);
	}
}
