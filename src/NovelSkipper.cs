using UnityEngine;

public class NovelSkipper : MonoBehaviour {
	/// <summary>
	/// The novel to apply the skip on.
	/// </summary>
	public DigitalNovelPlayer dnp;

	/// <summary>
	/// Avoid player spamming skip
	/// </summary>
	private bool bsy;

	/// <summary>
	/// Amount of time in seconds to wait before a new 'Skip' is considered
	/// </summary>
	public float inertia = 0.5f;

	/// <summary>
	/// Attempts to skip. If the skipper is busy, then no skip is made. Otherwise
	/// the 'busy' flag is set, a skip is made and after a certain amount of time
	/// the skipper is no longer busy.
	/// </summary>
	public void Skip() {
		if (bsy) {
			return;
		}
		bsy = true;
		dnp.Skip ();
		Utils.DelayedAction(() => bsy = false, inertia);
	}
}
