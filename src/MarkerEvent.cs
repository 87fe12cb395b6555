/*
 * Zero-duration event with no effect beyond base timing and timestamp.
 */
using UnityEngine;

public class MarkerEvent : Event {
	public MarkerEvent() : base() {
		duration = 0;
	}
}
