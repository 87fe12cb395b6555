/*
 * Runs the card extension event. Extension cards fade in around the base card, wait, then vanish
 * into particles while the base card runs a timed sequence; after that, one of three typed image
 * objects plays and reports back. Play lays out the cards and enters Instance, and each frame the
 * state moves through Instance, Wait and Delete back to Idle, where the type-start listeners fire.
 * The base card's completion callback starts the typed image, whose end callback raises
 * eventCompleteCallcack, which SetSceneCallback wires to LocalEnd. Skip either closes the scene or
 * jumps straight to the finished typed image.
 */
using UnityEngine;
using System.Collections.Generic;
using Priratix;

namespace CharaExtend
{
	public class CharaExtendCardEvent : MonoBehaviour
	{
		public enum EventCondition
		{
			Idle = 0,
			Instance,
			Wait,
			Delete,
		}

		public enum SequenceType
		{
			Normal = 0,
			Big,
			Super,
		}


		[SerializeField]
		private float centerDistance;

		[SerializeField]
		private float centerAngleMin;

		[SerializeField]
		private float centerAngleMax = 360;


		[SerializeField, Range(0, 1)]
		private float extendCardScale = 0.4f;


		[SerializeField]
		private float sequenceDelayTime = 1;

		[SerializeField]
		private float deleteWaitTime = 1;


		[SerializeField]
		private ExtendCard[] extendCards;

		private int extendCount;


		[SerializeField]
		private BaseCard baseCard;

		[SerializeField]
		private GameObject sequenceEffect;

		[SerializeField]
		private GameObject sequenceBigEffect;

		[SerializeField]
		private GameObject sequenceSuperEffect;

		private GameObject endEffectCash;


		[SerializeField]
		private TypeImageEvent sequenceObject;

		[SerializeField]
		private TypeImageEvent sequenceBigObject;

		[SerializeField]
		private TypeImageEvent sequenceSuperObject;

		private TypeImageEvent typeImageEventCash;


		[SerializeField]
		private EffectSource.CircleSpeedChanger circleSpeedChanger;


		private Bezier.Timer		eventTimer = new Bezier.Timer();

		private List<GameObject> extendPrefabs = new List<GameObject>();


		private EventCondition eventCondition;

		private SequenceType sequenceType;

		private bool manualUpdate;


		private IAEvent typeEventStartCallBack = new IAEvent();

		private IAEvent eventCompleteCallcack = new IAEvent();

		private ExtendInterface.SceneCallback sceneCallback;

		private ExtendInterface.AudioCallback audioCallback;


		/// <summary>
		/// Set by LocalEnd once the typed image has ended. It decides whether Skip closes the scene
		/// or fast-forwards to the typed image.
		/// </summary>
		private bool isEndDrawString;


		public	bool	IsEnd	{	get;	private set;	}


		private void Update()
		{
			if (this.manualUpdate)
			{
				return;
			}

			this.Update(Time.deltaTime);
		}


		public void Play(int cardCount) {
			this.IsEnd = false;

			this.ExtendCardInstance(cardCount);
		}


		public void Skip()
		{
			this.ExtendSkip();
		}


		public void AddTypeStartCallback(IAEvent.IACallBack callback)
		{
			this.typeEventStartCallBack.AddListener(callback);
		}

		public void SetSceneCallback(ExtendInterface.SceneCallback sceneCallback)
		{
			// LocalEnd calls sceneCallback without a null check, so this must run before the typed
			// image ends.
			this.eventCompleteCallcack.AddListener(this.LocalEnd);
			this.sceneCallback = sceneCallback;
		}

		public void LocalEnd()
		{
			this.isEndDrawString = true;

			this.sceneCallback(ExtendInterface.SceneParam.EndDrawString);

			if (this.audioCallback != null)
			{
				this.audioCallback(ExtendInterface.AudioParam.VOICE, ExtendInterface.PlayParam.PlayOnce);
			}
		}

		public void SetAudioCallback(ExtendInterface.AudioCallback audioCallback)
		{
			this.audioCallback = audioCallback;
		}

		/// <summary>
		/// Out-of-range numbers are clamped: 7 gives Super and -1 gives Normal.
		/// </summary>
		public void SetSequenceType(int number)
		{
			number = Mathf.Clamp(number, 0, 2);
			this.sequenceType = (SequenceType)number;
		}

		public void SetManualUpdate(bool useManual)
		{
			this.manualUpdate = useManual;
		}

		/// <summary>
		/// The passed delta drives only the Wait timer. The cards' own fade and sequence updates
		/// read Time.deltaTime.
		/// </summary>
		public void Update(float deltaTime)
		{
			if (this.eventCondition == EventCondition.Idle)
			{
				return;
			}

			this.EventUpdate(deltaTime);
		}


		#region Event s
		private void EventUpdate(float deltaTime)
		{
			switch (this.eventCondition)
			{
				case EventCondition.Instance: {
					this.InstanceUpdate();
				} break;

				case EventCondition.Wait: {
					this.WaitUpdate(deltaTime);
				} break;

				case EventCondition.Delete: {
					this.DeleteUpdate();
				} break;
			}
		}

		private void InstanceUpdate()
		{
			var isEnd = true;

			// The state advances only when every shown extension card and the base card report
			// finished in the same frame.
			for (var i = 0; i < this.extendCount; ++i)
			{
				if (this.extendCards[i].AlphaUpUpdate() == false)
				{
					isEnd = false;
				}
			}

			if (this.baseCard.AlphaUpUpdate() == false)
			{
				isEnd = false;
			}

			if (isEnd)
			{
				this.eventCondition = EventCondition.Wait;
				this.eventTimer.Set(0, 1, this.deleteWaitTime, Bezier.Linear, true);
			}
		}

		private void WaitUpdate(float deltaTime)
		{
			this.eventTimer.Update(deltaTime);

			if (this.eventTimer.IsEnd())
			{
				this.eventCondition = EventCondition.Delete;

				// ExtendCardDelete hides the extension cards and starts the base card's sequence
				// timer, which DeleteUpdate then polls. The looping SE_SYS_035 started here is
				// stopped when that sequence ends, or on skip.
				this.ExtendCardDelete();

				if (this.audioCallback != null)
				{
					this.audioCallback(ExtendInterface.AudioParam.SE_SYS_033, ExtendInterface.PlayParam.PlayOnce);
					this.audioCallback(ExtendInterface.AudioParam.SE_SYS_035, ExtendInterface.PlayParam.PlayLoop);
				}
			}
		}

		private void DeleteUpdate()
		{
			// シーケンスがおおわっていたら
			if (this.baseCard.SequenceUpdate())
			{
				if (this.audioCallback != null)
				{
					this.audioCallback(ExtendInterface.AudioParam.SE_SYS_008, ExtendInterface.PlayParam.PlayOnce);
					this.audioCallback(ExtendInterface.AudioParam.SE_SYS_035, ExtendInterface.PlayParam.Stop);
				}

				// By the time SequenceUpdate returns true, it has already run the base card's
				// callback, so the typed image has started before the state goes Idle.
				this.eventCondition = EventCondition.Idle;
				this.circleSpeedChanger.SpeedChange(1);
				this.typeEventStartCallBack.Invoke(true);
			}
		}
		#endregion

		#region Extend func
		private void ExtendCardInstance(int cardCount)
		{
			// Each typed image object is hidden and given a null end callback before a new run.
			// The cached one is cleared so Skip knows none has started.
			this.isEndDrawString = false;

			this.sequenceObject.gameObject.SetActive(false);
			this.sequenceObject.SetEndCallback(null);
			this.sequenceBigObject.gameObject.SetActive(false);
			this.sequenceBigObject.SetEndCallback(null);
			this.sequenceSuperObject.gameObject.SetActive(false);
			this.sequenceSuperObject.SetEndCallback(null);

			this.typeImageEventCash = null;

			// 親のカードにアッパーをつける
			this.baseCard.gameObject.SetActive(true);
			this.baseCard.AlphaUp();
			// The delay is copied before Sequence is called, because Sequence reads
			// sequenceDelayTime when it starts the timer.
			this.baseCard.sequenceDelayTime = this.sequenceDelayTime;
			this.baseCard.SetTypeCompleteCallback(() => {
				this.SequenceObjectInstance();
			});
		
			this.extendCount = cardCount;

			var PI = 3.14f;
			// Cards are spread evenly from centerAngleMin to centerAngleMax, in degrees converted
			// with 3.14 as pi, then turned by half a circle. With 30 to 150 and three cards, the
			// step is 60, giving 30, 90 and 150, which become -150, -90 and -30, all below the
			// centre. With one card, connectAngle adds half the range, so it lands at 90, then
			// -90, straight below.
			var remainAngle = (this.centerAngleMax - this.centerAngleMin);

			var count = Mathf.Max(1, extendCount);
			var addAngle = (remainAngle / Mathf.Max(1, count - 1)) / 180 * PI; // 拡張用カードとの元度差
			var connectAngle = (count - 1 <= 0) ? ((remainAngle / 2) / 180 * PI) : 0; // 差をなくすため
			var baseAngle = (this.centerAngleMin / 180) * PI;


			var pos = new Vector3(0,0,0);

			for (int i = 0; i < this.extendCards.Length; ++i)
			{
				if (i < this.extendCount)
				{
					pos.x = this.centerDistance * Mathf.Cos(baseAngle + connectAngle+ (addAngle * i) - PI);
					pos.y = this.centerDistance * Mathf.Sin(baseAngle + connectAngle + (addAngle * i) - PI);
					// z takes the same sine as y, so cards lower on screen also sit at lower z.
					pos.z = this.centerDistance * Mathf.Sin(baseAngle + connectAngle + (addAngle * i) - PI);

					var trans = this.extendCards[i].gameObject.transform;

					this.extendCards[i].gameObject.SetActive(true);
					trans.localPosition = pos;
					// The scale is multiplied into the card's current scale rather than set
					// outright.
					trans.localScale = new Vector3(
						trans.localScale.x * this.extendCardScale,
						trans.localScale.y * this.extendCardScale,
						trans.localScale.z * this.extendCardScale);

					this.extendCards[i].AlphaUp();
					this.extendCards[i].SetEffectLookPoint(this.baseCard.transform.position);
				}
				else
				{
					this.extendCards[i].gameObject.SetActive(false);
				}
			}

			this.circleSpeedChanger.SpeedChange(2);

			this.eventCondition = EventCondition.Instance;
		}

		private void ExtendCardDelete()
		{
			for (int i = 0; i < this.extendCount; ++i)
			{
				if (this.extendCards[i] == null)
				{
					continue;
				}

				this.extendCards[i].Delete();
			}

			switch (this.sequenceType)
			{
				case SequenceType.Normal: {
					this.baseCard.Sequence(BaseCard.SequenceType.Normal);
				} break;
				case SequenceType.Big: {
					this.baseCard.Sequence(BaseCard.SequenceType.Big);
				} break;
				case SequenceType.Super: {
					this.baseCard.Sequence(BaseCard.SequenceType.Super);
				} break;
			}

			this.circleSpeedChanger.SpeedChange(0);
		}

		private void SequenceObjectInstance(bool play = true)
		{
			var pos = this.baseCard.transform.position;
			// The effect goes one unit below the base card's z (+1 here, -2 before placing), so a
			// base card at z 5 gets its effect at z 4.
			pos.z += 1;

			switch (this.sequenceType)
			{
				case SequenceType.Normal: {
					this.endEffectCash = this.sequenceEffect;
					this.sequenceObject.gameObject.SetActive(true);
					this.typeImageEventCash = this.sequenceObject.GetComponent<TypeImageEvent>();

					if (this.audioCallback != null)
					{
						this.audioCallback(ExtendInterface.AudioParam.SE_SYS_039, ExtendInterface.PlayParam.PlayOnce);
					}

				} break;
				case SequenceType.Big: {
					this.endEffectCash = this.sequenceBigEffect;
					this.sequenceBigObject.gameObject.SetActive(true);
					this.typeImageEventCash = this.sequenceBigObject.GetComponent<TypeImageEvent>();

					if (this.audioCallback != null)
					{
						this.audioCallback(ExtendInterface.AudioParam.SE_SYS_040, ExtendInterface.PlayParam.PlayOnce);
					}
				} break;
				case SequenceType.Super: {
					this.endEffectCash = this.sequenceSuperEffect;
					this.sequenceSuperObject.gameObject.SetActive(true);
					this.typeImageEventCash = this.sequenceSuperObject.GetComponent<TypeImageEvent>();

					if (this.audioCallback != null)
					{
						this.audioCallback(ExtendInterface.AudioParam.SE_SYS_041, ExtendInterface.PlayParam.PlayOnce);
					}
				} break;
			}

			// Ending the typed image raises eventCompleteCallcack, which reaches LocalEnd once
			// SetSceneCallback has registered it.
			this.typeImageEventCash.SetEndCallback(() => {
				this.eventCompleteCallcack.Invoke(true);
			});	

			pos.z -= 2;
			this.endEffectCash.transform.position = pos;

			var particle = this.endEffectCash.GetComponentsInChildren<ParticleSystem>();
			foreach (var childParticle in particle)
			{
				var emission = childParticle.emission;
				emission.enabled = true;

				childParticle.Play(true);
			}

			// Skip passes play as false, so the typed image is set up and its particles started,
			// but it is not played before being skipped.
			if (play)
			{
				this.typeImageEventCash.Play(0, false);
			}
		}

		private void ExtendSkip()
		{
			if (this.audioCallback != null)
			{
				this.audioCallback(ExtendInterface.AudioParam.SE_SYS_035, ExtendInterface.PlayParam.Stop);
			}

			// After the typed image has ended, a skip stops and clears the end particles, sets
			// IsEnd and reports EndScene.
			if (this.isEndDrawString)
			{
				if (this.endEffectCash != null)
				{
					var particle = this.endEffectCash.GetComponentsInChildren<ParticleSystem>();
					foreach (var childParticle in particle)
					{
						var emission = childParticle.emission;
						emission.enabled = false;

						childParticle.Stop();
						childParticle.Clear();
					}

					this.endEffectCash = null;
				}

				this.IsEnd = true;
				this.sceneCallback(ExtendInterface.SceneParam.EndScene);
				return;
			}

			this.eventCondition = EventCondition.Idle;

			this.baseCard.Skip();
			
			for (int i = 0; i < this.extendCards.Length; ++i)
			{
				if (this.extendCards[i] == null)
				{
					continue;
				}

				this.extendCards[i].Skip();
			}

			this.circleSpeedChanger.SpeedChange(2);

			// If skipping before the base card's sequence completed, the typed image is created
			// here so there is always one to skip.
			if (this.typeImageEventCash == null)
			{
				this.SequenceObjectInstance(false);
			}

			// typingObject
			this.typeImageEventCash.Skip(true);
		}
		#endregion
	}
}
