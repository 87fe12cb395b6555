/*
 * Scrolls an image's material texture offset at a constant speed. Duration is infinite and
 * Complete does nothing, so base timing never clears active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveUVEvent : Event {
	NovelImage targetImage;
	Vector2 speed;
	Material mat;

	public MoveUVEvent(NovelImage img, Vector2 spd) : base() {
		speed = spd;
		targetImage = img;
		duration = Mathf.Infinity;
	}

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			//get material
			var image = targetImage.GetComponent<Image> ();
			mat = image.material;
			Debug.Log ("moving UV of " + targetImage + " at speed " + speed);
		}

		// Offset is speed times elapsed time, e.g. speed (0.1, 0) after 5 seconds gives (0.5, 0).
		mat.SetTextureOffset ("_MainTex", speed * currentTime);

		base.Update (deltaTime);
	}

	public override void Complete() {
	}
}
