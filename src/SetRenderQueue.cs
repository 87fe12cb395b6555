/*
 * At start, sets the first shared material's render queue to queue, then each shared material i to
 * queues[i] while both arrays last; a null queues changes nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour 
{
	public int[] queues;
	public int queue = 1;

	// Use this for initialization
	void Start ()
	{
		Renderer renderer = GetComponent<Renderer>();
		if (renderer && renderer.sharedMaterial && queues != null)
		{
			renderer.sharedMaterial.renderQueue = queue;

			for (int i = 0; i < queues.Length && i < renderer.sharedMaterials.Length; ++i)
			{
				renderer.sharedMaterials[i].renderQueue = queues[i];
			}
		}
	}
}
