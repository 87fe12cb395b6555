/*
 * Shows one character's result entry, made of an icon, link points, a level and an EXP gauge that
 * fills over time. SetData fills the labels and initializes a CalculationCardExp with the starting
 * level, current and final EXP and a duration, and registers OnLevelUp as its callback. After
 * ExpGageStart, Update advances the calculator each frame, sets the slider from IntValue over
 * MaxValue and animates a flash overlay of the icon. SetExpEnd moves the gauge straight to its
 * final state.
 */
using UnityEngine;
using UnityEngine.UI;
using ELMERIA.Util;

namespace melnoZa
{
	
	/// <summary>
	/// Input for SetData. currentExp and fixExp are the starting and final EXP, and their
	/// difference is shown as the amount gained.
	/// </summary>
	[System.Serializable]
	public class ResultCharacterData
	{
		public Sprite icon;
		public int linkPoint;
		public int linkPlusPoint;

		public int currentLevel;
		public int currentExp;

		public int fixExp;
	}

	public class ResultCharactorControl : MonoBehaviour 
	{
		public enum EventCondition
		{
			Idle,
			ExpUp,
		}

		[SerializeField]
		private Image icon = null;

		[SerializeField]
		private Image iconFlash = null;

		[SerializeField]
		private Slider expSlider = null;

		[SerializeField]
		private Text expValue = null;
		[SerializeField]
		private Text levelValue = null;

		[SerializeField]
		private Text linkText = null;

		[SerializeField]
		private Text linkPlus = null;

		[SerializeField]
		private float expSpeedRate = 0.05f;

		[SerializeField]
		private ImageAlphaObject levelObject = null;



		private int prevExpTable;
		private int nextExpTable;
		private int nowExp;
		private int addExp;

		public int linkValue;
		public int plusValue;

		private CalculationCardExp expManager = new CalculationCardExp();
		private EventCondition eventCondition;
		private DeltaTimer expGageTimer = new DeltaTimer();
		private float expTime;
		private int levelUpCount;
		private MelnoZa.BattleSeManager seManager;
		DeltaTimer flashAlpha = new DeltaTimer();
		DeltaTimer flashScale = new DeltaTimer();
		private void Start()
		{
			// The flash overlay starts fully transparent.
			Color c = iconFlash.color;
			c.a = 0;
			iconFlash.color = c;
		}

		private void Update()
		{
			// Nothing animates until ExpGageStart moves the state out of Idle.
			if (eventCondition == EventCondition.Idle) return;

			expManager.Update(Time.deltaTime);

			float gageValue = (float)expManager.IntValue / (float)expManager.MaxValue;
		
			this.expGageTimer.Set(this.prevExpTable, this.nextExpTable, (this.nextExpTable - this.prevExpTable) * expSpeedRate, true);
			this.expSlider.value = gageValue;
		
			flashScale.Update(Time.deltaTime);
			flashAlpha.Update(Time.deltaTime);

			// The scale timer value divided by 100 sets a uniform x and y scale, and the alpha
			// timer value divided by 100 sets the overlay opacity.
			iconFlash.rectTransform.localScale = new Vector3(flashScale.GetCurrentValue() / 100.0f, flashScale.GetCurrentValue() / 100.0f, 1);
			var color = iconFlash.color;
			color.a = flashAlpha.GetCurrentValue() / 100.0f;
			iconFlash.color = color;
		
		
		}

		public void SetString()
		{
		
			if (linkText != null) linkText.text = linkValue.ToString();
			if (linkPlus != null) linkPlus.text = "+" + plusValue.ToString();
		}

		public void SetData(ResultCharacterData data, float expTime, MelnoZa.BattleSeManager seManager)
		{
			this.expTime = expTime;

			icon.sprite = data.icon;
			iconFlash.sprite = data.icon;

			linkValue = data.linkPoint;
			plusValue = data.linkPlusPoint;

			this.seManager = seManager;

			expManager.Init(data.currentLevel, data.currentExp, data.fixExp, expTime);
			expManager.CallBack = OnLevelUp;
			// Shows the gain, not the total. For example, currentExp 1200 and fixExp 1500 display
			// 300.
			expValue.text = ((data.fixExp) - (data.currentExp)).ToString();
		
			// These are rest values: alpha 0 and scale 100 leave the overlay invisible at normal
			// size until PlayFlash.
			flashAlpha.Set(0 ,0 ,0 , true);
			flashScale.Set(100, 100, 0, true);

			SetString();
		
			// The level label starts from the calculator's level right after Init.
			levelValue.text = this.expManager.NowLevel.ToString();
		}
	
		public void ExpGageStart()
		{	
			// SetData must have run first, because the calculator is initialized there.
			expManager.Start();
		
			eventCondition = EventCondition.ExpUp;
		}
	
		public void SetExpEnd()
		{
			expManager.Update(expTime);//End状態にする

			float gageValue = (float)expManager.IntValue / (float)expManager.MaxValue;
		
			this.expGageTimer.Set(this.prevExpTable, this.nextExpTable, (this.nextExpTable - this.prevExpTable) * expSpeedRate, true);
			// The slider is set once here, because Update may still run afterwards while the state
			// remains ExpUp.
			this.expSlider.value = gageValue;
		}

		public void OnLevelUp()
		{
			LevelFormat();

			PlayFlash();
		}

		public void PlayFlash()
		{
			// Alpha runs 100 to 0 and scale 100 to 120 over 0.25 s. Calling this again restarts
			// both timers, so back-to-back level-ups restart the flash.
			flashAlpha.Set(100, 0, 0.25f, true);
			flashScale.Set(100, 120, 0.25f, true);
		}

		private void LevelFormat()
		{
			levelValue.text = this.expManager.NowLevel.ToString();

			// seManager comes from SetData, so a level-up before SetData has no sound manager to
			// use.
			seManager.PlaySeOneshot(MelnoZa.BattleSeManager.SeType.LevelUp);

		}
	}
}
