/*
 * Event that, on its first update, calls the player's Buttons with the stored direction flag, then
 * stays active for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsEvent : Event {
	DigitalNovelPlayer player;
	bool movein;

	public ButtonsEvent(DigitalNovelPlayer player, bool moveIn) : base() {
		this.player = player;
		movein = moveIn;
		duration = 2f;
	}

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			player.Buttons (movein);
		}
		base.Update (deltaTime);
	}
}
