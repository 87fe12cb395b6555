/*
 * Holds an inspector-set start position and path points that ComebackCore reads for its card
 * animation.
 */
using UnityEngine;

public class PathsCheck : MonoBehaviour
{
	[SerializeField, Header("解像度を全画面が表示できるサイズにして全画面表示して値を入れてください")]
	Vector3 parent;
	[SerializeField]
	Vector3[] paths;
	[SerializeField]
	bool visible;

	public Vector3 Parent { get { return parent; } }
	public Vector3[] Paths { get { return paths; } }

}
