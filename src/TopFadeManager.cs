/*
 * Fades a full-screen image from opaque to transparent after a short delay, and blocks raycasts
 * until the fade ends.
 */
using UnityEngine;
using ELMERIA.Util;

public class TopFadeManager : MonoBehaviour {

	public UnityEngine.UI.Image image;

	private DeltaTimer fadeTimer = new DeltaTimer();
	private int delay = 3;
	private bool isEnd = false;

	void Awake()
	{
		try
		{
			var rgba = image.color;
			// Forces full opacity so the image covers the screen before the fade starts.
			rgba.a = 1;
			image.color = rgba;
		} catch (System.Exception) {}
	}

	// Use this for initialization
	void Start () {
		if (image == null)
		{
			image = GetComponentInChildren<UnityEngine.UI.Image>();
		}

		try
		{
			// Blocks input to the UI underneath while fading.
			image.raycastTarget = true;
			isEnd = false;
		} catch (System.Exception) {}
		
		fadeTimer.Set(255.0f, 0.0f, 0.5f, true);
	}
	
	// Update is called once per frame
	void Update () {
		if (isEnd) return;
		// With delay at 3, the checks for 3, 2, 1 and 0 pass, so the first four frames are
		// skipped.
		if (delay-- >= 0) return;
		if (fadeTimer.IsEnd())
		{
			if (image != null)
			{
				// Lets input through again, and isEnd stops all further updates.
				image.raycastTarget = false;
			}
			isEnd = true;
			return;
		}
		delay = 0;
		fadeTimer.Update(Time.deltaTime);
		try
		{
			var rgba = image.color;
			// Alpha falls as the ratio rises, e.g. a ratio of 0.25 gives alpha 0.75.
			rgba.a = 1.0f - fadeTimer.GetCurrentTimeRatio();
			image.color = rgba;
		} catch (System.Exception) {}
	}
}
