/*
 * On Awake, or an earlier OnAwake call, clones each non-null prefab in scenes under this object's
 * transform, and does so only once because of is_awake.
 */
using UnityEngine;

namespace Tutorial
{
	internal class TutorialUIScenePreloader : MonoBehaviour
	{
		public GameObject[] scenes;
		private Transform parent;

		void Awake ()
		{
			OnAwake ();
		}

		bool is_awake = false;
		public void OnAwake ()
		{
			if (is_awake)
				return;

			parent = this.transform.parent;
			int length = scenes.Length;
			for (int i = 0; i < length; i++) {
                if( scenes[ i ] == null ) {
                       continue;
                }

				Utils.CloneObject (scenes [i], this.transform, false, true);
			}

			is_awake = true;
		}
	}
}
