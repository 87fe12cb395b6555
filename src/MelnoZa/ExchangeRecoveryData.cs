/*
 * Snapshots a battle as a flat sequence of integers and rebuilds it. The Set...RecoveryData
 * methods copy live actor, friend, stage and mission state into nested records. Save pushes those
 * records through one shared BattleSaveMaker into a string, and Load shifts the values back out in
 * the same order. Apply then replays the loaded state onto the player and enemy actors and the
 * scene's jam and skill managers. The stream carries no field tags, so every record's Save and
 * Load must stay in lockstep: a count always comes before its list, booleans travel as 0 or 1, and
 * the wave type decides which sections are present.
 */
using System;
using System.Collections.Generic;

namespace MelnoZa
{
	[Serializable]
	public class ExchangeRecoveryData
	{
		/// <summary>
		/// Sets how much of the battle is stored. BattleStart keeps only the exchange block,
		/// WaveStart adds the stage and party, and Continue also adds the enemies. Its integer
		/// value (0, 1 or 2, by declaration order) is the first value of every save.
		/// </summary>
		public enum WaveType
		{
			BattleStart,
			WaveStart,
			Continue
		}

		/// <summary>
		/// Per-battle setup data: the deck, the mission clear flags and, when a friend is used, the
		/// friend's card, stats, skill, armor and jam data.
		/// </summary>
		[Serializable]
		public class ExchangeRecovery
		{
			public int userDeckNumber;

			/// <summary>
			/// The three mission fields hold 1 for a cleared mission and 0 otherwise, as written by
			/// SetMissionRecoveryData.
			/// </summary>
			public int usermission_1;

			public int usermission_2;

			public int usermission_3;

			/// <summary>
			/// Gates the whole friend section in Save and Load; when it is false, no friend_ field,
			/// skill, armor or jam value is written or read.
			/// </summary>
			public bool useFriend;

			public int friend_characterCardId;

			public int friend_friendUserCardId;

			public int friend_friendUserId;

			public int friend_friendUserLevel;

			public int friend_charaData_exp;

			public int friend_charaData_level;

			public int friend_charaData_hp;

			public int friend_charaData_sp;

			public int friend_charaData_atk;

			public int friend_charaData_def;

			public int friend_charaData_vel;

			public int friend_charaData_nomal_attack_AddWp;

			public bool friend_flag;

			/// <summary>
			/// friend_skillLevel is written and read only when this is true.
			/// </summary>
			public bool useSkill;

			public int friend_skillLevel;

			public bool useFriendArmor;

			public int friend_subArmorList_count;

			public bool useJamData;

			public int friend_jamList_count;

			/// <summary>
			/// Armor values copied from the friend; they are written only when useFriendArmor is
			/// true.
			/// </summary>
			public BattleExchangeData.ArmorData friend_Armor = new BattleExchangeData.ArmorData();

			public List<BattleJamManager.JamBaseData> friendJamMasterData = new List<BattleJamManager.JamBaseData>();

			/// <summary>
			/// Writes the fields in a fixed order with nested optional blocks, each led by its 0/1
			/// flag. For example, a friend with a skill, no armor and no jams yields 22 values: 4
			/// header values, flag 1, 12 friend values, the friend flag, flag 1, the skill level,
			/// flag 0 and flag 0.
			/// </summary>
			public void Save(BattleSaveMaker saveMaker)
			{
				saveMaker.PushValue(userDeckNumber);
				saveMaker.PushValue(usermission_1);
				saveMaker.PushValue(usermission_2);
				saveMaker.PushValue(usermission_3);
				// Booleans are written as 1 or 0, and Load turns them back into booleans by
				// comparing with 1.
				saveMaker.PushValue((!useFriend) ? 0 : 1);
				if (useFriend)
				{
					saveMaker.PushValue(friend_characterCardId);
					saveMaker.PushValue(friend_friendUserCardId);
					saveMaker.PushValue(friend_friendUserId);
					saveMaker.PushValue(friend_friendUserLevel);
					// Stats go out as hp, sp, atk, def, vel, attack WP, exp, level, which is not
					// the field declaration order; Load reads this same sequence.
					saveMaker.PushValue(friend_charaData_hp);
					saveMaker.PushValue(friend_charaData_sp);
					saveMaker.PushValue(friend_charaData_atk);
					saveMaker.PushValue(friend_charaData_def);
					saveMaker.PushValue(friend_charaData_vel);
					saveMaker.PushValue(friend_charaData_nomal_attack_AddWp);
					saveMaker.PushValue(friend_charaData_exp);
					saveMaker.PushValue(friend_charaData_level);
					saveMaker.PushValue((!friend_flag) ? 0 : 1);
					saveMaker.PushValue((!useSkill) ? 0 : 1);
					if (useSkill)
					{
						saveMaker.PushValue(friend_skillLevel);
					}
					saveMaker.PushValue((!useFriendArmor) ? 0 : 1);
					if (useFriendArmor)
					{
						saveMaker.PushValue(friend_Armor.enhancedArmorMasterId);
						saveMaker.PushValue(friend_Armor.enhancedArmorId);
						saveMaker.PushValue(friend_Armor.enhancedArmorKindId);
						saveMaker.PushValue(friend_Armor.enhancedArmorLevel);
						saveMaker.PushValue(friend_Armor.enhancedArmorSPGauge);
						saveMaker.PushValue(friend_Armor.enhancedArmorType);
						saveMaker.PushValue(friend_Armor.enhancedArmorValueX);
						saveMaker.PushValue(friend_Armor.enhancedArmorValueY);
						saveMaker.PushValue(friend_Armor.enhancedArmorJamId);
						// The count comes first so that Load knows how many id/value pairs follow.
						saveMaker.PushValue(friend_Armor.subArmorList.Count);
						foreach (BattleExchangeData.ArmorData.SubArmor subArmor in friend_Armor.subArmorList)
						{
							saveMaker.PushValue(subArmor.subArmorId);
							saveMaker.PushValue(subArmor.subArmorValue);
						}
					}
					saveMaker.PushValue((!useJamData) ? 0 : 1);
					if (useJamData)
					{
						// Each jam adds five values after the count, so two jams take 11 values
						// including the count.
						saveMaker.PushValue(friendJamMasterData.Count);
						foreach (BattleJamManager.JamBaseData friendJamMasterDatum in friendJamMasterData)
						{
							saveMaker.PushValue(friendJamMasterDatum.id);
							saveMaker.PushValue(friendJamMasterDatum.effectId);
							saveMaker.PushValue(friendJamMasterDatum.effectX);
							saveMaker.PushValue(friendJamMasterDatum.effectY);
							saveMaker.PushValue(friendJamMasterDatum.turn);
						}
					}
				}
			}

			/// <summary>
			/// Reads values in exactly the order Save wrote them, so the two methods must change
			/// together. A flag read as anything other than 1 counts as false, and its block is
			/// skipped. Sub-armor and jam entries are added to the lists this instance already
			/// holds.
			/// </summary>
			public void Load(BattleSaveMaker saveMaker)
			{
				userDeckNumber = saveMaker.ShiftValue();
				usermission_1 = saveMaker.ShiftValue();
				usermission_2 = saveMaker.ShiftValue();
				usermission_3 = saveMaker.ShiftValue();
				useFriend = saveMaker.ShiftValue() == 1;
				if (useFriend)
				{
					friend_characterCardId = saveMaker.ShiftValue();
					friend_friendUserCardId = saveMaker.ShiftValue();
					friend_friendUserId = saveMaker.ShiftValue();
					friend_friendUserLevel = saveMaker.ShiftValue();
					friend_charaData_hp = saveMaker.ShiftValue();
					friend_charaData_sp = saveMaker.ShiftValue();
					friend_charaData_atk = saveMaker.ShiftValue();
					friend_charaData_def = saveMaker.ShiftValue();
					friend_charaData_vel = saveMaker.ShiftValue();
					friend_charaData_nomal_attack_AddWp = saveMaker.ShiftValue();
					friend_charaData_exp = saveMaker.ShiftValue();
					friend_charaData_level = saveMaker.ShiftValue();
					friend_flag = saveMaker.ShiftValue() == 1;
					useSkill = saveMaker.ShiftValue() == 1;
					if (useSkill)
					{
						friend_skillLevel = saveMaker.ShiftValue();
					}
					useFriendArmor = saveMaker.ShiftValue() == 1;
					if (useFriendArmor)
					{
						friend_Armor.enhancedArmorMasterId = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorId = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorKindId = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorLevel = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorSPGauge = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorType = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorValueX = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorValueY = saveMaker.ShiftValue();
						friend_Armor.enhancedArmorJamId = saveMaker.ShiftValue();
						// A count of zero or less adds no entries.
						int subArmorCount = saveMaker.ShiftValue();
						for (int i = 0; i < subArmorCount; i++)
						{
							BattleExchangeData.ArmorData.SubArmor subArmor = new BattleExchangeData.ArmorData.SubArmor();
							subArmor.subArmorId = saveMaker.ShiftValue();
							subArmor.subArmorValue = saveMaker.ShiftValue();
							friend_Armor.subArmorList.Add(subArmor);
						}
					}
					useJamData = saveMaker.ShiftValue() == 1;
					if (useJamData)
					{
						int jamCount = saveMaker.ShiftValue();
						int jamIndex = 0;
						while (jamIndex < jamCount)
						{
							BattleJamManager.JamBaseData jamBaseData = new BattleJamManager.JamBaseData();
							jamBaseData.id = saveMaker.ShiftValue();
							jamBaseData.effectId = saveMaker.ShiftValue();
							jamBaseData.effectX = saveMaker.ShiftValue();
							jamBaseData.effectY = saveMaker.ShiftValue();
							jamBaseData.turn = saveMaker.ShiftValue();
							friendJamMasterData.Add(jamBaseData);
							jamIndex++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Wave progress counters and the item list, written after the exchange block whenever the
		/// wave type is not BattleStart.
		/// </summary>
		[Serializable]
		public class Stage
		{
			public int waveCount;

			public int continueCount;

			public int turnCount;

			public int enhancedArmorCount;

			public int specialAttackCount;

			public int limitTurnCount;

			public List<BattleItemData> battleItem = new List<BattleItemData>();

			/// <summary>
			/// Writes six counters, then the item count, then three values per item.
			/// </summary>
			public void Save(BattleSaveMaker saveMaker)
			{
				saveMaker.PushValue(waveCount);
				saveMaker.PushValue(continueCount);
				saveMaker.PushValue(turnCount);
				saveMaker.PushValue(enhancedArmorCount);
				saveMaker.PushValue(specialAttackCount);
				saveMaker.PushValue(limitTurnCount);
				saveMaker.PushValue(battleItem.Count);
				foreach (BattleItemData item in battleItem)
				{
					saveMaker.PushValue(item.Count);
					saveMaker.PushValue(item.ItemTypeId);
					saveMaker.PushValue(item.ItemId);
				}
			}

			/// <summary>
			/// battleItem is replaced with a fresh list, so earlier items are dropped. Each item
			/// consumes three values and is built through the BattleItemData constructor.
			/// </summary>
			public void Load(BattleSaveMaker saveMaker)
			{
				waveCount = saveMaker.ShiftValue();
				continueCount = saveMaker.ShiftValue();
				turnCount = saveMaker.ShiftValue();
				enhancedArmorCount = saveMaker.ShiftValue();
				specialAttackCount = saveMaker.ShiftValue();
				limitTurnCount = saveMaker.ShiftValue();
				battleItem = new List<BattleItemData>();
				int itemCount = saveMaker.ShiftValue();
				int index = 0;
				while (index < itemCount)
				{
					int typeId = saveMaker.ShiftValue();
					int itemId = saveMaker.ShiftValue();
					int count = saveMaker.ShiftValue();
					BattleItemData item = new BattleItemData(typeId, itemId, count);
					battleItem.Add(item);
					index++;
				}
			}
		}

		/// <summary>
		/// The remaining state of one jam on an actor, stored as two consecutive values: its id and
		/// its turn counter.
		/// </summary>
		[Serializable]
		public class JamData
		{
			public int jamId;

			public int currentTurn;

			public void Save(BattleSaveMaker saveMaker)
			{
				saveMaker.PushValue(jamId);
				saveMaker.PushValue(currentTurn);
			}

			public void Load(BattleSaveMaker saveMaker)
			{
				jamId = saveMaker.ShiftValue();
				currentTurn = saveMaker.ShiftValue();
			}
		}

		/// <summary>
		/// An active skill effect: its turn counter and the actors it affects. Each target is
		/// recorded as a side flag plus an index rather than a reference, so that it can be stored
		/// as integers.
		/// </summary>
		[Serializable]
		public class SkillBuff
		{
			public class SkillTarget
			{
				public bool isEnemy;

				/// <summary>
				/// Position of the target in the player list or the wave enemy list, depending on
				/// isEnemy; Apply indexes those lists with this value.
				/// </summary>
				public int idx;
			}

			public int currentTurn;

			public List<SkillTarget> targes = new List<SkillTarget>();

			/// <summary>
			/// Layout is the turn, the target count, then a 0/1 enemy flag and an index per target.
			/// One buff with two targets therefore takes 1 + 1 + 2×2 = 6 values.
			/// </summary>
			public void Save(BattleSaveMaker saveMaker)
			{
				saveMaker.PushValue(currentTurn);
				saveMaker.PushValue(targes.Count);
				foreach (SkillTarget targe in targes)
				{
					saveMaker.PushValue((!targe.isEnemy) ? 0 : 1);
					saveMaker.PushValue(targe.idx);
				}
			}

			/// <summary>
			/// Targets are added to the existing targes list. PlayerChara and Enemy call this on
			/// newly built instances.
			/// </summary>
			public void Load(BattleSaveMaker saveMaker)
			{
				currentTurn = saveMaker.ShiftValue();
				int targetCount = saveMaker.ShiftValue();
				int index = 0;
				while (index < targetCount)
				{
					SkillTarget skillTarget = new SkillTarget();
					skillTarget.isEnemy = saveMaker.ShiftValue() == 1;
					skillTarget.idx = saveMaker.ShiftValue();
					targes.Add(skillTarget);
					index++;
				}
			}
		}

		/// <summary>
		/// One party member's state (HP, SP, armor flag, jams and skill buffs), kept in party
		/// order.
		/// </summary>
		[Serializable]
		public class PlayerChara
		{
			public int currentHp;

			public int currentSp;

			public bool usePlayArmor;

			public List<JamData> jamList = new List<JamData>();

			public List<SkillBuff> skillBuffList = new List<SkillBuff>();

			/// <summary>
			/// Jam and buff records write themselves after their counts. A member with one jam and
			/// no buffs takes 3 + 1 + 2 + 1 = 7 values.
			/// </summary>
			public void Save(BattleSaveMaker saveMaker)
			{
				saveMaker.PushValue(currentHp);
				saveMaker.PushValue(currentSp);
				saveMaker.PushValue((!usePlayArmor) ? 0 : 1);
				saveMaker.PushValue(jamList.Count);
				foreach (JamData jam in jamList)
				{
					jam.Save(saveMaker);
				}
				saveMaker.PushValue(skillBuffList.Count);
				foreach (SkillBuff skillBuff in skillBuffList)
				{
					skillBuff.Save(saveMaker);
				}
			}

			/// <summary>
			/// Both lists are cleared before refilling, so repeated loads into one instance do not
			/// accumulate entries.
			/// </summary>
			public void Load(BattleSaveMaker saveMaker)
			{
				currentHp = saveMaker.ShiftValue();
				currentSp = saveMaker.ShiftValue();
				usePlayArmor = saveMaker.ShiftValue() == 1;
				int jamCount = saveMaker.ShiftValue();
				jamList.Clear();
				for (int i = 0; i < jamCount; i++)
				{
					JamData jamData = new JamData();
					jamData.Load(saveMaker);
					jamList.Add(jamData);
				}
				int skillBuffCount = saveMaker.ShiftValue();
				skillBuffList.Clear();
				for (int j = 0; j < skillBuffCount; j++)
				{
					SkillBuff skillBuff = new SkillBuff();
					skillBuff.Load(saveMaker);
					skillBuffList.Add(skillBuff);
				}
			}
		}

		/// <summary>
		/// Enemy state, written only for Continue. Compared with PlayerChara it adds WP, the charge
		/// and guard flags and the charge counter, and these last three come after the jam and buff
		/// lists in the stream.
		/// </summary>
		[Serializable]
		public class Enemy
		{
			public int currentHp;

			public int currentSp;

			public int currentWp;

			public bool usePlayArmor;

			public bool isCharge;

			public bool isGuard;

			public int skillCurrentChargeCount;

			public List<JamData> jamList = new List<JamData>();

			public List<SkillBuff> skillBuffList = new List<SkillBuff>();

			public void Save(BattleSaveMaker saveMaker)
			{
				saveMaker.PushValue(currentHp);
				saveMaker.PushValue(currentSp);
				saveMaker.PushValue(currentWp);
				saveMaker.PushValue((!usePlayArmor) ? 0 : 1);
				saveMaker.PushValue(jamList.Count);
				foreach (JamData jam in jamList)
				{
					jam.Save(saveMaker);
				}
				saveMaker.PushValue(skillBuffList.Count);
				foreach (SkillBuff skillBuff in skillBuffList)
				{
					skillBuff.Save(saveMaker);
				}
				// These three trail the lists, so Load reads them only after both lists have been
				// consumed.
				saveMaker.PushValue((!isCharge) ? 0 : 1);
				saveMaker.PushValue((!isGuard) ? 0 : 1);
				saveMaker.PushValue(skillCurrentChargeCount);
			}

			public void Load(BattleSaveMaker saveMaker)
			{
				currentHp = saveMaker.ShiftValue();
				currentSp = saveMaker.ShiftValue();
				currentWp = saveMaker.ShiftValue();
				usePlayArmor = saveMaker.ShiftValue() == 1;
				int jamCount = saveMaker.ShiftValue();
				jamList.Clear();
				for (int i = 0; i < jamCount; i++)
				{
					JamData jamData = new JamData();
					jamData.Load(saveMaker);
					jamList.Add(jamData);
				}
				int skillBuffCount = saveMaker.ShiftValue();
				skillBuffList.Clear();
				for (int j = 0; j < skillBuffCount; j++)
				{
					SkillBuff skillBuff = new SkillBuff();
					skillBuff.Load(saveMaker);
					skillBuffList.Add(skillBuff);
				}
				isCharge = saveMaker.ShiftValue() == 1;
				isGuard = saveMaker.ShiftValue() == 1;
				skillCurrentChargeCount = saveMaker.ShiftValue();
			}
		}

		/// <summary>
		/// Decides which sections Save writes and Load expects, and which parts Apply restores.
		/// </summary>
		public WaveType waveType;

		/// <summary>
		/// A single writer/reader reused by Save and Load. Each of them resets it first, so values
		/// left over from one call do not carry into the next.
		/// </summary>
		private BattleSaveMaker battleSaveMaker = new BattleSaveMaker();

		public ExchangeRecovery exchangeRecovery = new ExchangeRecovery();

		public Stage stageRecovery = new Stage();

		public List<PlayerChara> playerCharaRecovery = new List<PlayerChara>();

		public List<Enemy> enemyRecovery = new List<Enemy>();

		/// <summary>
		/// Replaces the four records with fresh empty ones; waveType is left as it was.
		/// </summary>
		public void Init()
		{
			exchangeRecovery = new ExchangeRecovery();
			stageRecovery = new Stage();
			playerCharaRecovery = new List<PlayerChara>();
			enemyRecovery = new List<Enemy>();
		}

		/// <summary>
		/// Writes the wave type and the exchange block. Unless the type is BattleStart, it then
		/// writes the stage and the counted party list, and only for Continue the counted enemy
		/// list as well. A WaveStart save with three party members holds: type, exchange block,
		/// stage, 3, then three PlayerChara blocks.
		/// </summary>
		public string Save()
		{
			battleSaveMaker.Reset();
			BattleSaveMaker saveMaker = battleSaveMaker;
			saveMaker.PushValue((int)waveType);
			exchangeRecovery.Save(saveMaker);
			if (waveType != WaveType.BattleStart)
			{
				stageRecovery.Save(saveMaker);
				saveMaker.PushValue(playerCharaRecovery.Count);
				foreach (PlayerChara item in playerCharaRecovery)
				{
					item.Save(saveMaker);
				}
				if (waveType == WaveType.Continue)
				{
					saveMaker.PushValue(enemyRecovery.Count);
					foreach (Enemy item2 in enemyRecovery)
					{
						item2.Save(saveMaker);
					}
				}
			}
			// The pushed values become the returned string here.
			return saveMaker.CreateSave();
		}

		/// <summary>
		/// Mirrors Save: the wave type read first decides which sections follow. The party and
		/// enemy lists are replaced, while exchangeRecovery and stageRecovery load into their
		/// existing instances. For BattleStart, the stage, party and enemy records keep whatever
		/// they held before.
		/// </summary>
		public void Load(string saveString)
		{
			battleSaveMaker.Reset();
			BattleSaveMaker saveMaker = battleSaveMaker;
			saveMaker.CreateLoad(saveString);
			// A value outside 0 to 2 still casts, and the checks below treat it like WaveStart
			// because it is neither BattleStart nor Continue.
			waveType = (WaveType)saveMaker.ShiftValue();
			exchangeRecovery.Load(saveMaker);
			if (waveType != WaveType.BattleStart)
			{
				stageRecovery.Load(saveMaker);
				int playerCount = saveMaker.ShiftValue();
				playerCharaRecovery = new List<PlayerChara>();
				for (int i = 0; i < playerCount; i++)
				{
					PlayerChara playerChara = new PlayerChara();
					playerChara.Load(saveMaker);
					playerCharaRecovery.Add(playerChara);
				}
				if (waveType == WaveType.Continue)
				{
					int enemyCount = saveMaker.ShiftValue();
					enemyRecovery = new List<Enemy>();
					for (int j = 0; j < enemyCount; j++)
					{
						Enemy enemy = new Enemy();
						enemy.Load(saveMaker);
						enemyRecovery.Add(enemy);
					}
				}
			}
		}

		/// <summary>
		/// Returns the live Stage instance held by this object, not a copy.
		/// </summary>
		public Stage GetStage()
		{
			return stageRecovery;
		}

		/// <summary>
		/// Marks the state as a fresh battle and adopts the given record by reference, so later Set
		/// calls write into that same object.
		/// </summary>
		public void InitialBattleStart(ExchangeRecovery recovery)
		{
			waveType = WaveType.BattleStart;
			exchangeRecovery = recovery;
		}

		/// <summary>
		/// Replays the loaded state onto actors matched by list position: party entry i goes to
		/// player[i] and enemy entry j to waveEnemy[j]. Both lists must be in the order used when
		/// the data was captured and at least as long as the recovery lists, or the indexing
		/// throws.
		/// </summary>
		public void Apply(BattleScene battleScene, List<CharaActor> player, List<CharaActor> waveEnemy)
		{
			for (int i = 0; i < playerCharaRecovery.Count; i++)
			{
				PlayerChara playerChara = playerCharaRecovery[i];
				CharaActor charaActor = player[i];
				// Party HP and SP are restored for every wave type except Continue, while jams and
				// buffs are replayed in all cases.
				if (waveType != WaveType.Continue)
				{
					charaActor.Chara.HP = playerChara.currentHp;
					charaActor.Chara.SP = playerChara.currentSp;
				}
				foreach (JamData jam in playerChara.jamList)
				{
					// Each saved jam is re-added with its saved turn counter rather than starting
					// fresh.
					battleScene.battleJamManager.AddJamData(charaActor, jam.jamId, jam.currentTurn);
				}
				foreach (SkillBuff skillBuff in playerChara.skillBuffList)
				{
					// Targets are rebuilt from the side flag and index: waveEnemy when isEnemy is
					// true, otherwise player.
					List<CharaActor> list = new List<CharaActor>();
					foreach (SkillBuff.SkillTarget targe in skillBuff.targes)
					{
						if (targe.isEnemy)
						{
							list.Add(waveEnemy[targe.idx]);
						}
						else
						{
							list.Add(player[targe.idx]);
						}
					}
					// The skill is re-run on the rebuilt targets with the saved turn counter.
					battleScene.battleSkillManager.PlaySkill(charaActor, list, skillBuff.currentTurn);
				}
			}
			// Only Continue saves carry enemy state, so other wave types stop after the party.
			if (waveType != WaveType.Continue)
			{
				return;
			}
			for (int j = 0; j < enemyRecovery.Count; j++)
			{
				Enemy enemy = enemyRecovery[j];
				CharaActor charaActor = waveEnemy[j];
				// An enemy saved with 0 or less HP has its drop flag cleared before its HP is set.
				if (enemy.currentHp <= 0)
				{
					charaActor.Chara.GetCharaAsset().EnemyDataAsset.dropFlag = false;
				}
				charaActor.Chara.HP = enemy.currentHp;
				charaActor.Chara.SP = enemy.currentSp;
				charaActor.Chara.WP = enemy.currentWp;
				charaActor.Chara.battleArmorEnabled = enemy.usePlayArmor;
				foreach (JamData jam in enemy.jamList)
				{
					battleScene.battleJamManager.AddJamData(charaActor, jam.jamId, jam.currentTurn);
				}
				foreach (SkillBuff skillBuff in enemy.skillBuffList)
				{
					List<CharaActor> list = new List<CharaActor>();
					foreach (SkillBuff.SkillTarget targe in skillBuff.targes)
					{
						if (targe.isEnemy)
						{
							list.Add(waveEnemy[targe.idx]);
						}
						else
						{
							list.Add(player[targe.idx]);
						}
					}
					battleScene.battleSkillManager.PlaySkill(charaActor, list, skillBuff.currentTurn);
				}
				// Charge and guard state is set after the buffs have been replayed.
				charaActor.Chara.charging = enemy.isCharge;
				charaActor.Chara.guarding = enemy.isGuard;
				charaActor.Chara.currentChargeCount = enemy.skillCurrentChargeCount;
			}
		}

		/// <summary>
		/// Stores the given Stage by reference.
		/// </summary>
		public void SetStageRecoveryData(Stage stage)
		{
			stageRecovery = stage;
		}

		/// <summary>
		/// Copies only the deck number from the user data.
		/// </summary>
		public void SetUserRecoveryData(BattleExchangeData.UserData userData)
		{
			exchangeRecovery.userDeckNumber = userData.userDeckNumber;
		}

		/// <summary>
		/// Rebuilds the party list from the actors in order. For each friend-type member it also
		/// fills the friend fields of exchangeRecovery, and a later friend overwrites the scalar
		/// fields written by an earlier one.
		/// </summary>
		public void SetPlayerAndFriendRecoveryData(List<CharaActor> party)
		{
			playerCharaRecovery.Clear();
			foreach (CharaActor item in party)
			{
				SetPlayerRecoveryData(item);
				if (item.Chara.GetCharaAsset().charaType == CharaAsset.CharaType.friend)
				{
					SetFriendRecoveryData(item.Chara.GetCharaAsset().FriendDataAsset);
				}
			}
		}

		/// <summary>
		/// Clears and rebuilds the enemy list in wave order, matching the positional indexing that
		/// Apply uses.
		/// </summary>
		public void SetEnemyRecoveryData(List<CharaActor> waveEnemy)
		{
			enemyRecovery.Clear();
			foreach (CharaActor item in waveEnemy)
			{
				SetEnemyRecoveryData(item);
			}
		}

		/// <summary>
		/// Builds a PlayerChara from the actor. The int casts drop any fractional HP or SP, so 12.7
		/// is stored as 12. Each skill target is converted to its ArrayIndex and enemy flag.
		/// </summary>
		private void SetPlayerRecoveryData(CharaActor actor)
		{
			PlayerChara playerChara = new PlayerChara();
			playerChara.currentHp = (int)actor.Chara.HP;
			playerChara.currentSp = (int)actor.Chara.SP;
			playerChara.usePlayArmor = actor.Chara.battleArmorEnabled;
			List<BattleJamData> battleJamList = actor.GetBattleJamList();
			playerChara.jamList = new List<JamData>();
			foreach (BattleJamData item in battleJamList)
			{
				JamData jamData = new JamData();
				jamData.jamId = item.jamId;
				jamData.currentTurn = item.currentTurn;
				playerChara.jamList.Add(jamData);
			}
			List<BattleSkillData> battleSkillList = actor.GetBattleSkillList();
			playerChara.skillBuffList = new List<SkillBuff>();
			foreach (BattleSkillData item2 in battleSkillList)
			{
				SkillBuff skillBuff = new SkillBuff();
				skillBuff.currentTurn = item2.currentTurn;
				skillBuff.targes = new List<SkillBuff.SkillTarget>();
				foreach (CharaActor targe in item2.targes)
				{
					SkillBuff.SkillTarget skillTarget = new SkillBuff.SkillTarget();
					// ArrayIndex is what Apply later uses to look the target up in player or
					// waveEnemy.
					skillTarget.idx = targe.ArrayIndex;
					skillTarget.isEnemy = targe.Chara.enemy;
					skillBuff.targes.Add(skillTarget);
				}
				playerChara.skillBuffList.Add(skillBuff);
			}
			playerCharaRecovery.Add(playerChara);
		}

		/// <summary>
		/// Performs the same capture as SetPlayerRecoveryData, plus WP and the charge, guard and
		/// charge-count state.
		/// </summary>
		private void SetEnemyRecoveryData(CharaActor actor)
		{
			Enemy enemy = new Enemy();
			enemy.currentHp = (int)actor.Chara.HP;
			enemy.currentSp = (int)actor.Chara.SP;
			enemy.currentWp = (int)actor.Chara.WP;
			enemy.usePlayArmor = actor.Chara.battleArmorEnabled;
			List<BattleJamData> battleJamList = actor.GetBattleJamList();
			enemy.jamList = new List<JamData>();
			foreach (BattleJamData item in battleJamList)
			{
				JamData jamData = new JamData();
				jamData.jamId = item.jamId;
				jamData.currentTurn = item.currentTurn;
				enemy.jamList.Add(jamData);
			}
			List<BattleSkillData> battleSkillList = actor.GetBattleSkillList();
			enemy.skillBuffList = new List<SkillBuff>();
			foreach (BattleSkillData item2 in battleSkillList)
			{
				SkillBuff skillBuff = new SkillBuff();
				skillBuff.currentTurn = item2.currentTurn;
				skillBuff.targes = new List<SkillBuff.SkillTarget>();
				foreach (CharaActor targe in item2.targes)
				{
					SkillBuff.SkillTarget skillTarget = new SkillBuff.SkillTarget();
					skillTarget.idx = targe.ArrayIndex;
					skillTarget.isEnemy = targe.Chara.enemy;
					skillBuff.targes.Add(skillTarget);
				}
				enemy.skillBuffList.Add(skillBuff);
			}
			enemy.isCharge = actor.Chara.charging;
			enemy.isGuard = actor.Chara.guarding;
			enemy.skillCurrentChargeCount = actor.Chara.currentChargeCount;
			enemyRecovery.Add(enemy);
		}

		/// <summary>
		/// Copies a friend's data into exchangeRecovery; a null friend clears useFriend and leaves
		/// the other fields alone. A skill is kept only when skillData exists with an id above 0,
		/// and armor only when armorData exists with a master id above 0. Sub-armor and jam entries
		/// are copied into new objects added to the existing lists.
		/// </summary>
		private void SetFriendRecoveryData(BattleExchangeData.FriendData friend)
		{
			if (friend == null)
			{
				exchangeRecovery.useFriend = false;
				return;
			}
			exchangeRecovery.useFriend = true;
			exchangeRecovery.friend_characterCardId = friend.characterCardId;
			exchangeRecovery.friend_friendUserCardId = friend.userCardId;
			exchangeRecovery.friend_friendUserId = friend.friendUserId;
			exchangeRecovery.friend_friendUserLevel = friend.friendUserLevel;
			exchangeRecovery.friend_charaData_exp = friend.charaData.exp;
			exchangeRecovery.friend_charaData_level = friend.charaData.level;
			exchangeRecovery.friend_charaData_hp = friend.charaData.calcHp;
			exchangeRecovery.friend_charaData_sp = friend.charaData.calcSp;
			exchangeRecovery.friend_charaData_atk = friend.charaData.calcAtk;
			exchangeRecovery.friend_charaData_def = friend.charaData.calcDef;
			exchangeRecovery.friend_charaData_vel = friend.charaData.calcVel;
			exchangeRecovery.friend_flag = friend.friendFlag;
			exchangeRecovery.useSkill = false;
			if (friend.charaData.skillData != null && friend.charaData.skillData.skillId > 0)
			{
				exchangeRecovery.useSkill = true;
				exchangeRecovery.friend_skillLevel = friend.charaData.skillData.skillLevel;
			}
			exchangeRecovery.useFriendArmor = false;
			if (friend.charaData.armorData != null && friend.charaData.armorData.enhancedArmorMasterId > 0)
			{
				exchangeRecovery.useFriendArmor = true;
				exchangeRecovery.friend_Armor.enhancedArmorMasterId = friend.charaData.armorData.enhancedArmorMasterId;
				exchangeRecovery.friend_Armor.enhancedArmorId = friend.charaData.armorData.enhancedArmorId;
				exchangeRecovery.friend_Armor.enhancedArmorKindId = friend.charaData.armorData.enhancedArmorKindId;
				exchangeRecovery.friend_Armor.enhancedArmorLevel = friend.charaData.armorData.enhancedArmorLevel;
				exchangeRecovery.friend_Armor.enhancedArmorSPGauge = friend.charaData.armorData.enhancedArmorSPGauge;
				exchangeRecovery.friend_Armor.enhancedArmorType = friend.charaData.armorData.enhancedArmorType;
				exchangeRecovery.friend_Armor.enhancedArmorValueX = friend.charaData.armorData.enhancedArmorValueX;
				exchangeRecovery.friend_Armor.enhancedArmorValueY = friend.charaData.armorData.enhancedArmorValueY;
				exchangeRecovery.friend_Armor.enhancedArmorJamId = friend.charaData.armorData.enhancedArmorJamId;
				// A null sub-armor list is treated as empty.
				if (friend.charaData.armorData.subArmorList != null)
				{
					exchangeRecovery.friend_subArmorList_count = friend.charaData.armorData.subArmorList.Count;
					foreach (BattleExchangeData.ArmorData.SubArmor subArmor in friend.charaData.armorData.subArmorList)
					{
						BattleExchangeData.ArmorData.SubArmor subArmor2 = new BattleExchangeData.ArmorData.SubArmor();
						subArmor2.subArmorId = subArmor.subArmorId;
						subArmor2.subArmorValue = subArmor.subArmorValue;
						exchangeRecovery.friend_Armor.subArmorList.Add(subArmor2);
					}
				}
				else
				{
					exchangeRecovery.friend_subArmorList_count = 0;
				}
			}
			// Without jam data the method returns here, leaving useJamData as it was.
			if (friend.FriendjamMasterData == null)
			{
				return;
			}
			exchangeRecovery.useJamData = true;
			if (friend.FriendjamMasterData != null)
			{
				exchangeRecovery.friend_jamList_count = friend.FriendjamMasterData.Count;
				foreach (BattleJamManager.JamBaseData friendjamMasterDatum in friend.FriendjamMasterData)
				{
					BattleJamManager.JamBaseData jamBaseData = new BattleJamManager.JamBaseData();
					jamBaseData.id = friendjamMasterDatum.id;
					jamBaseData.effectId = friendjamMasterDatum.effectId;
					jamBaseData.effectX = friendjamMasterDatum.effectX;
					jamBaseData.effectY = friendjamMasterDatum.effectY;
					jamBaseData.turn = friendjamMasterDatum.turn;
					exchangeRecovery.friendJamMasterData.Add(jamBaseData);
				}
			}
			else
			{
				exchangeRecovery.friend_jamList_count = 0;
			}
		}

		/// <summary>
		/// Stores clear flags for up to the first three tasks as 1 or 0, and tasks that are absent
		/// leave their fields untouched. Any exception thrown while reading them is caught and
		/// ignored, keeping whatever was set before it.
		/// </summary>
		public void SetMissionRecoveryData(List<BattleExchangeData.MissionTask> missionTask)
		{
			try
			{
				if (missionTask != null)
				{
					if (missionTask.Count > 0)
					{
						exchangeRecovery.usermission_1 = (missionTask[0].isMissionClear ? 1 : 0);
					}
					if (missionTask.Count > 1)
					{
						exchangeRecovery.usermission_2 = (missionTask[1].isMissionClear ? 1 : 0);
					}
					if (missionTask.Count > 2)
					{
						exchangeRecovery.usermission_3 = (missionTask[2].isMissionClear ? 1 : 0);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
