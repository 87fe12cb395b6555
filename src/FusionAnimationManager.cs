/*
 * Holds one scene-wide animation manager in a static Instance, exposing its CanvasGroup and an
 * extendInterface reference.
 */
using UnityEngine;

public class FusionAnimationManager : MonoBehaviour
{
	public static FusionAnimationManager Instance { get; protected set; }
	public CharaExtend.ExtendInterface extendInterface;
	public CanvasGroup canvas { get; set; }

	void Awake()
	{

		// The first instance to wake keeps Instance; any later copy destroys its own GameObject
		// and returns before touching the canvas.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		canvas = GetComponent<CanvasGroup>();
	}
}
