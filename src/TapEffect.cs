/*
 * Clones fx under this object at the screen point of each left-click or new first touch.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour {

	public GameObject fx;

	public void Tap(Vector3 pos)
	{
		var go = Utils.CloneObject(fx, this.transform);
		go.transform.position = pos;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Tap(Input.mousePosition);
		} else
		{
			// Touch is checked only in frames without a mouse click.
			if (Input.touchCount > 0)
			{
				if (Input.touches[0].phase == TouchPhase.Began)
				{
					Tap(Input.touches[0].position);
				}
			}
		}
	}
}
