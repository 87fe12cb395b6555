/*
 * Tracks consecutive attacks and applies chain bonuses to each attacker. SetAttack runs once per
 * attack. It counts every attack since Reset in chainCount, and counts consecutive same-attribute
 * attacks in attributeChainCount. The balance attribute (type Cont) extends whichever attribute
 * chain is running. From the second attack on, it adds a base WP bonus. From the second
 * same-attribute attack, it also applies that attribute's effect and asks the UI manager to show
 * the chain animation. Reset clears both counts and closes the animation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
	public class ContiguousManager : MonoBehaviour
	{
		const int chainCutinCount = 1;

		public enum Attribute
		{
			NONE,
			BAL,
			ATT,
			DEF,
			TEC,
			SUP,
			JAM,
		}
		
		/// <summary>
		/// Effect tied to chaining each attribute. Cont marks the balance attribute, which
		/// continues a chain without an effect type of its own.
		/// </summary>
		public enum ContiguousType
		{
            Cont,
			AddATK,
			SubDEF,
			AddWP,
			AddSP,
			SubWP,
		}

		[System.Serializable]
		public class AttributeSetting
		{
			public Attribute attributeId;
			public ContiguousType type;

			public AttributeSetting(Attribute id, ContiguousType type)
			{
				this.attributeId = id;
				this.type = type;
			}
		}

		public newBattleUIManager uiManager;

		/// <summary>
		/// These arrays are indexed by chain count minus one and clamped to their last element.
		/// Index 0 is 1.0, so a first hit changes nothing.
		/// </summary>
		[Header("- Basic value")]
        [Range(0, 10)] public float[] baseAddWPValue;

		[Header("- Attribute value")]
		[Range(0, 10)] public float[] addATKValue;
		[Range(0, 10)] public float[] subDEFValue;
		[Range(0, 10)] public float[] addWPValue;
		[Range(0, 20)] public float[] addSPValue;
		[Range(0, 10)] public float[] subWPValue;


		[Header("- Attribute Contiguous value")]
		public List<AttributeSetting> attributeSettings;

		int attributeChainCount = 0;
		int chainCount = 0;
		/// <summary>
		/// Attribute the current chain is built on. NONE has no entry in attributeSettings, so
		/// after Reset the next SetAttack starts a new chain.
		/// </summary>
		Attribute attackAttribute;
		
		/// <summary>
		/// Sets the default tables and the attribute-to-effect mapping; serialized inspector values
		/// replace them when the component loads.
		/// </summary>
		public ContiguousManager()
		{
            baseAddWPValue = new float[]{ 1.0f, 1.05f, 1.1f, 1.2f, };
			addATKValue = new float[]{ 1.00f, 1.05f, 1.1f, 1.2f };
			subDEFValue = new float[]{ 1.00f, 0.95f, 0.9f, 0.8f };
			addWPValue  = new float[]{ 1.00f, 1.05f, 1.1f, 1.2f };
			addSPValue  = new float[]{ 1.00f, 1.25f, 1.5f, 2.0f };
			subWPValue  = new float[]{ 1.00f, 0.95f, 0.9f, 0.8f };

            List<AttributeSetting> initList = new List<AttributeSetting>();
            initList.Add(new AttributeSetting(Attribute.BAL, ContiguousType.Cont));
            initList.Add(new AttributeSetting(Attribute.ATT, ContiguousType.AddATK));
            initList.Add(new AttributeSetting(Attribute.DEF, ContiguousType.SubDEF));
            initList.Add(new AttributeSetting(Attribute.TEC, ContiguousType.AddWP));
            initList.Add(new AttributeSetting(Attribute.SUP, ContiguousType.AddSP));
            initList.Add(new AttributeSetting(Attribute.JAM, ContiguousType.SubWP));
            attributeSettings = initList;

		}

		public void Reset()
		{
			uiManager.CloseChainAnimation();

			attributeChainCount = 0;
			chainCount = 0;
			attackAttribute = Attribute.NONE;
		}

		/// <summary>
		/// 連撃かどうか
		/// </summary>
		/// <returns><c>true</c> if this instance is chain; otherwise, <c>false</c>.</returns>
		public bool IsChain()
		{
			return chainCount > 1;
		}

		/// <summary>
		/// chainか
		/// </summary>
		/// <returns><c>true</c> if this instance is chain attribute; otherwise, <c>false</c>.</returns>
		public bool IsChainAttribute()
		{
			return attributeChainCount > 1;
		}
		
		/// <summary>
		/// 現在の状態に応じて連鎖の処理
		/// </summary>
		/// <param name="attackActor">Attack actor.</param>
		public void SetAttack(CharaActor attackActor, bool normalAttack = true)
		{
			// This local shadows the field, which still holds the previous chain attribute during
			// the comparisons below.
			Attribute attackAttribute = (Attribute)(attackActor.Chara.AttributeID);
			
			var pAttribute = attributeSettings.Find((AttributeSetting data) => data.attributeId == this.attackAttribute ); //直前の属性
			var cAttribute = attributeSettings.Find((AttributeSetting data) => data.attributeId == attackAttribute ); //現在

			// Example counts: ATT, ATT, ATT gives 1/1, 2/2, 3/3. BAL then ATT hands the chain to
			// ATT at 2. ATT then BAL fails every branch, so it keeps ATT and also reaches 2. BAL
			// then BAL leaves attributeChainCount at 1 while chainCount reaches 2.
			if(pAttribute != null ) {
				// 直前も現在もバランス属性の場合は、属性連鎖数を増やさない
				if( pAttribute.type == ContiguousType.Cont &&  cAttribute.type == ContiguousType.Cont ) {
					// Cancels the increment below, so two balance attacks in a row do not grow the
					// attribute chain.
					attributeChainCount -=1;
				} 
				// 直前がバランス属性の場合は、現在の属性を引き継ぐ
				else if( pAttribute.type == ContiguousType.Cont ) {
					this.attackAttribute = attackAttribute; //現在の属性
				} 
				// 現在がバランス属性でなく、属性が異なる場合は連鎖リセット
				else if( cAttribute.type != ContiguousType.Cont && this.attackAttribute != attackAttribute ) {
					attributeChainCount = 0;
					this.attackAttribute = attackAttribute; //現在の属性
				}
			} 
			// 最初
			else {
				this.attackAttribute = attackAttribute;
			}
			
			attributeChainCount++;
			chainCount++;

			// パワーアップ処理は 属性チェインのカウントが2以上かで切り替わる
			bool isChainCutin = false;
			if( attributeChainCount > 1 ) {
				isChainCutin = true;	//CUTIN START
			}

			if(chainCount > 1) {
				ApplyBaseActor(attackActor);

				if( isChainCutin )
					ApplyActor(attackActor);

				attackActor.SetUseAttributeChain(true);
				if (normalAttack) {
					attackActor.Chara.battleVoice.PlayVoiceOneshot(Battle.TBC.AudioCharacterHandler.CharSfx.CONTINUE_ATTACK);
				}
				
				// The UI receives the chain length minus one and the chain attribute, which for a
				// balance attacker is not its own.
				uiManager.OpenChainAnimation(isChainCutin,
				                             this.attackAttribute, 
				                             attributeChainCount-1, 
				                             attackActor.Chara.GetSprite(CharaAsset.TypeSprite.SmallCutinChara),
				                             attackActor.Chara.GetSprite(CharaAsset.TypeSprite.SmallCutinBg) );
			} else {
				attackActor.SetUseAttributeChain(false);
			}
		}
		
		/// <summary>
		/// アタッカーに効果付与
		/// </summary>
		/// <param name="actor">Actor.</param>
		void ApplyBaseActor(CharaActor actor)
		{
			// With the defaults, chainCount 2 picks index 1 and adds 0.05; counts of 4 or more
			// stay on 1.2 and add 0.2. It adds to contiguousTargetAddWP rather than replacing it.
			int chainIndex = Mathf.Min(baseAddWPValue.Length-1, chainCount-1);
			actor.Chara.contiguousTargetAddWP += baseAddWPValue[chainIndex]-1f;
		}

		/// <summary>
		/// アタッカーに効果付与
		/// </summary>
		/// <param name="actor">Actor.</param>
		void ApplyActor(CharaActor actor)
		{
			// 現在の属性
			Attribute attackAttribute = (Attribute)(actor.Chara.AttributeID);
			
			var spAttribute = attributeSettings.Find((AttributeSetting data) => data.attributeId == this.attackAttribute ); //直前の属性
			var apAttribute = attributeSettings.Find((AttributeSetting data) => data.attributeId == attackAttribute ); //現在

			// 現在がバランス属性の場合は、直前の属性を使う
			if( apAttribute.type == ContiguousType.Cont ) {
				// A balance attacker takes the effect of the chain attribute it continues.
				attackAttribute = this.attackAttribute;
			}

			bool isChainCutin = false;			
			bool isChainCutinRev2 = false;	
			if(attributeChainCount > 1)	 isChainCutin = true;

			if(isChainCutin)  {
				var attribute = attributeSettings.Find((AttributeSetting data) => data.attributeId == attackAttribute );

				// With the defaults at attributeChainCount 3, index 2 gives 1.1 for AddATK, 0.9
				// for SubDEF, 1.1 for AddWP (added as +0.1), 1.5 for AddSP and 0.9 for SubWP.
				// AddWP adds on top of the base WP bonus; the others overwrite their field.
				switch (attribute.type)
				{
				case ContiguousType.AddATK:
					int indexAddATK = Mathf.Min(addATKValue.Length-1, attributeChainCount-1);
					actor.Chara.contiguousSelfAddATK = addATKValue[indexAddATK];
					break;
				case ContiguousType.SubDEF:
					int indexSubDEF = Mathf.Min(subDEFValue.Length-1, attributeChainCount-1);
					actor.Chara.contiguousTargetSubDEF = subDEFValue[indexSubDEF];
					break;
				case ContiguousType.AddWP:
					isChainCutinRev2 = true;
					int indexAddWP = Mathf.Min(addWPValue.Length-1, attributeChainCount-1);
					actor.Chara.contiguousTargetAddWP += addWPValue[indexAddWP]-1f;
					break;
				case ContiguousType.AddSP:
					int indexAddSP = Mathf.Min(addSPValue.Length-1, attributeChainCount-1);
					actor.Chara.contiguousTargetAddSP = addSPValue[indexAddSP];
					break;
				case ContiguousType.SubWP:
					int indexSubWP = Mathf.Min(subWPValue.Length-1, attributeChainCount-1);
					actor.Chara.contiguousSelfSubWP = subWPValue[indexSubWP];
					break;
				}
			}

		}
	}
}
