/*
 * Holds one battle character's data: its side (player, friend or enemy), the shared character
 * record, the side-specific and stage records, enhanced armor and ability data, sprites looked up
 * by role, and a list of icon resources affected by enhancement. One of InitPlayer, InitFriend or
 * InitEnemy sets the side, stores that record, and copies its charaData into the shared field read
 * through CharaDataAsset. Sprites and resources are changed at runtime through the Add, Get and
 * Sub methods.
 */
using UnityEngine;
using System.Collections.Generic;
using MelnoZa;

namespace MelnoZa
{
	[System.Serializable]
	public class CharaAsset
	{
		/// <summary>
		/// Set only by the Init methods; the serialized value stands until one of them runs.
		/// </summary>
		public enum CharaType
		{
			player,
			friend,
			enemy,
		}

		public enum TypeSprite
		{
			/// <summary>
			/// 自分のカットイン画像
			/// </summary>
			CutinChara,
			/// <summary>
			/// 自分の小さいカットイン画像
			/// </summary>
			SmallCutinChara,
			/// <summary>
			/// 自分の小さいカットイン背景画像
			/// </summary>
			SmallCutinBg,
			/// <summary>
			/// 強攻撃ボタンのアイコン画像
			/// </summary>
			SpecialAttackIcon,
			/// <summary>
			/// 奥義名
			/// </summary>
			SkillName,
			/// <summary>
			/// 行動順アイコンの背景画像
			/// </summary>
			TimeLineIcon,
			/// <summary>
			/// 行動順の背景
			/// </summary>
			TimeLineBG,
			/// <summary>
			/// 属性アイコン
			/// </summary>
			StatusAttribute,
			/// <summary>
			/// 属性色が付いたバック画像
			/// </summary>
			StatusBgAttribute,
			/// <summary>
			/// アバター
			/// </summary>
			StatusAvater,
			/// <summary>
			/// キャラクター名
			/// </summary>
			CharaName,
			/// <summary>
			/// 電源ボタン等のアイコン画像
			/// </summary>
			CharaIcon,
			/// <summary>
			/// 行動順等のアイコン画像
			/// </summary>
			ItemIcon,
			/// <summary>
			/// 機甲備装  エンハンスV(アクティブ) アイコン
			/// </summary>
			EnhancedArmorIconON,
			/// <summary>
			/// 機甲備装  エンハンスV(非アクティブ) アイコン
			/// </summary>
			EnhancedArmorIconOFF,
		}

		public CharaType charaType;
        
        /// <summary>
        /// Overwritten by every Init call with the charaData of the record passed in, so it follows
        /// whichever Init ran last.
        /// </summary>
        [SerializeField]
        BattleExchangeData.CharaData charaData;

        /// <summary>
        /// Init assigns only the record that matches the chosen side; the other two keep whatever
        /// they held before.
        /// </summary>
        [SerializeField]
		BattleExchangeData.PlayerData playerData;
		
		[SerializeField]
		BattleExchangeData.FriendData friendData;

        [SerializeField]
        BattleExchangeData.EnemyData enemyData;

		[SerializeField]
		BattleEnhancedArmorData enhancedArmorData;
		
		[SerializeField]
		BattleEnhancedAbilityData enhancedAbilityData;

		[SerializeField]
		BattleExchangeData.StageData stageData;

		public ELMERIA.Util.Reference<GameObject> tempEnhancedArmorObject;
		public ELMERIA.Util.Reference<GameObject> tempEnhancedAbilityObject;

		/// <summary>
		/// Entries are appended in call order and duplicates are allowed; SubResource removes them
		/// one at a time.
		/// </summary>
		[HideInInspector]
		List<StackEnhancedResource> stackResourceData = new List<StackEnhancedResource>();

		/// <summary>
		/// Holds at most one sprite reference per TypeSprite. Unity does not serialize a
		/// Dictionary, so this is filled only at runtime through AddSprite.
		/// </summary>
		Dictionary<TypeSprite, ELMERIA.Util.Reference<Sprite>> typeSpriteList = new Dictionary<TypeSprite, ELMERIA.Util.Reference<Sprite>>();

		public BattleExchangeData.CharaData CharaDataAsset
		{
			get { return charaData; }
		}

		public BattleExchangeData.PlayerData PlayerDataAsset {
			get { return playerData; }
		}

		public BattleExchangeData.FriendData FriendDataAsset {
			get { return friendData; }
		}

        public BattleExchangeData.EnemyData EnemyDataAsset {
            get { return enemyData; }
        }

		public BattleExchangeData.StageData StageDataAsset {
			get { return stageData; }
		}

		public BattleEnhancedArmorData EnhancedArmorData
		{
			get { return enhancedArmorData; }
		}
		
		public BattleEnhancedAbilityData EnhancedAbilityData
		{
			get { return enhancedAbilityData; }
		}
		public List<StackEnhancedResource> StackResourceData
		{
			get { return stackResourceData; }
		}

		public void InitStageData(BattleExchangeData.StageData stageData)
		{
			this.stageData = stageData;
		}
		
		/// <summary>
		/// Each Init needs a non-null record, because its charaData is read right away.
		/// </summary>
		public void InitPlayer(BattleExchangeData.PlayerData playerData)
		{
			this.charaType = CharaType.player;
			this.playerData = playerData;
			this.charaData = playerData.charaData;
		}

		public void InitFriend(BattleExchangeData.FriendData friendData)
		{
			this.charaType = CharaType.friend;
			this.friendData = friendData;
			this.charaData = friendData.charaData;
		}

        public void InitEnemy(BattleExchangeData.EnemyData enemyData)
        {
			this.charaType = CharaType.enemy;
            this.enemyData = enemyData;
            this.charaData = enemyData.charaData;
        }

		/// <summary>
		/// Returns null for a type that was never added; for an added type, returns the reference's
		/// current value.
		/// </summary>
		public Sprite GetSprite(TypeSprite typeSprite)
		{
			if(!typeSpriteList.ContainsKey(typeSprite))
				return null;

			return typeSpriteList[typeSprite].value;
		}

		/// <summary>
		/// Adding a type that is already present replaces its reference instead of throwing.
		/// </summary>
		public void AddSprite(TypeSprite typeSprite, ELMERIA.Util.Reference<Sprite> sprite)
		{
			if(!typeSpriteList.ContainsKey(typeSprite))
				typeSpriteList.Add(typeSprite, sprite);
			else
				typeSpriteList[typeSprite] = sprite;
		}

		public void SetEnhancedArmorData(BattleEnhancedArmorData enhancedArmorData)
		{
			this.enhancedArmorData = enhancedArmorData;
		}
		
		public void SetEnhancedAbilityData(BattleEnhancedAbilityData enhancedAbilityData)
		{
			this.enhancedAbilityData = enhancedAbilityData;
		}

		public void AddResource( newBattleUIManager.IconRecieveType iconType, 
		                         EffectiveIconManager.ResourceData data )
		{
			stackResourceData.Add( new StackEnhancedResource( iconType, data ) );
		}

		/// <summary>
		/// Removes only the first entry whose resourceData equals data under ==. If nothing
		/// matches, the list is left unchanged.
		/// </summary>
		public void SubResource( EffectiveIconManager.ResourceData data )
		{
			
			for(int i = 0; i < stackResourceData.Count; ++i)
			{
				if(data == stackResourceData[i].resourceData)
				{
					stackResourceData.RemoveAt(i);
					break;
				}
			}
		}

		/// <summary>
		/// Pairs an enhanced icon's type with its resource data, so SubResource can find the entry
		/// by the data alone.
		/// </summary>
		public class StackEnhancedResource
		{
			public newBattleUIManager.IconRecieveType iconType; ///< エンハンスの効果を受けたアイコンの種類
			public EffectiveIconManager.ResourceData resourceData; ///< エンハンスの効果を受けたアイコンデータ

			public StackEnhancedResource( newBattleUIManager.IconRecieveType iconType, 
			                          EffectiveIconManager.ResourceData resourceData )
			{
				this.iconType = iconType;
				this.resourceData = resourceData;
			}
		}
	}
}
