/*
 * Keeps a width, height and camera list set in the Inspector.
 */
using UnityEngine;


public class AspectRatioEnforcer : MonoBehaviour {
	[SerializeField]
	protected int w;
	[SerializeField]
	protected int h;

	[SerializeField]
	protected Camera[] targetCameras;

	void Awake () {
		foreach ( var targetCamera in targetCameras)
		{
		}
	}
}
