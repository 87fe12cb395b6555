/*
 * Destroys its own GameObject as soon as it wakes, so the component never stays active in a scene.
 */
using UnityEngine;

public class DebugMaintenance : MonoBehaviour
{
	[Header("trueで仮想的にメンテナンスを作り出します")]
	public bool debugMaintenance;
    private static DebugMaintenance instance = null;

	private void Awake()
	{
		Destroy(gameObject);
	}
}
