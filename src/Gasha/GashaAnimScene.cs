/*
 * Runs the 3D part of a draw in two stages. Play shows a filter image and starts the 2D arrow
 * animation. When Update sees the arrow finish, it hides the filter and starts the character
 * motion for the same direction. Push input and the end check both go to the character.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gasha
{
	public class GashaAnimScene : MonoBehaviour
	{
		public Gasha2DAnimationManager gasha2DAnimationManager;
		public Image imageFilter;
		public CharaActor charaActor;

		private enum SceneStatus
		{
			None,
			Arrow,
			Anim3D,
		}
		/// <summary>
		/// Starts as None, so Update does nothing until Play moves it to Arrow.
		/// </summary>
		private SceneStatus sceneStatus;
		private GashaAnimSetting.DirectionData playDirection;
		private GashaInterface.AudioCallback audioCallback = null;



		public void SetAudioCallback(GashaInterface.AudioCallback audioCallback)
		{
			this.audioCallback = audioCallback;
			charaActor.Audiocallback(audioCallback);
			gasha2DAnimationManager.SetAudioCallback(audioCallback);
		}


		public void Play(GashaAnimSetting.DirectionData playDirection)
		{
			this.playDirection = playDirection;
			imageFilter.gameObject.SetActive(true);
			gasha2DAnimationManager.SetAnimationDirection(playDirection);
			gasha2DAnimationManager.PlayArrowAnimation();
			sceneStatus = SceneStatus.Arrow;
		}

		public void UsePush()
		{
			// Pushes during the arrow stage are ignored.
			if (sceneStatus == SceneStatus.Anim3D)
			{
				charaActor.StopMotion();
			}
		}


		public bool IsEnd()
		{
			return charaActor.IsAnimationEnd();
		}

		void Start()
		{
		}

		void Update()
		{
			if (sceneStatus == SceneStatus.Arrow)
			{
				if (gasha2DAnimationManager.IsArrowEnd())
				{
					Debug.LogWarning("START!!");
					imageFilter.gameObject.SetActive(false);
					charaActor.PlayMotion(playDirection);
					sceneStatus = SceneStatus.Anim3D;
				}
			}
		}
	}
}
