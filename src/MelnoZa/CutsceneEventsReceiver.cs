/*
 * Relays animation events to whichever cutscene last called SetCutscene, forwarding each one to
 * the matching CutsceneBase handler. SetCutscene must therefore run before any event fires.
 */
using UnityEngine;

namespace MelnoZa
{
	public class CutsceneEventsReceiver : MonoBehaviour
	{
		private CutsceneBase cutSceneBase;

		public void SetCutscene(CutsceneBase cutSceneBase)
		{
			this.cutSceneBase = cutSceneBase;
		}

		public void hoge(int index)
		{
		}

		public void CharaEnable(int index)
		{
			cutSceneBase.OnCharaEnable(index);
		}

		public void TextAnimation()
		{
			cutSceneBase.OnTextAnimation();
		}

		public void CreateWave()
		{
			cutSceneBase.OnCreateWave();
		}

		public void StartEvent(int index)
		{
			cutSceneBase.OnEvent(index);
		}
	}
}
