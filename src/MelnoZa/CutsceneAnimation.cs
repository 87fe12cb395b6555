/*
 * A MonoBehaviour whose Start and Update are empty, so it does no per-frame work.
 */
using UnityEngine;

namespace MelnoZa
{
	public class CutsceneAnimation : MonoBehaviour
	{
		private void Start()
		{
		}

		private void Update()
		{
		}
	}
}
