/*
 * Base class for cutscenes: empty virtual hooks for animation end, character enable, text
 * animation, wave creation and numbered events, which subclasses override as needed.
 */
using UnityEngine;

namespace MelnoZa
{
	public class CutsceneBase : MonoBehaviour
	{
		public virtual void OnAnimationEnd( int clipId )
		{
		}

		public virtual void OnCharaEnable(int index)
		{
		}

		public virtual void OnTextAnimation()
		{
		}

		public virtual void OnCreateWave()
		{
		}

		public virtual void OnEvent( int eventId )
		{
		}

	}
}
