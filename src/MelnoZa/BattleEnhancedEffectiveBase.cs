/*
 * Applies and reverts configurable stat effects on battle characters. Init arms the component with
 * a filter id and the X/Y effect values. At the matching CalcPlace and below the use limit,
 * DoEnhanced picks candidate actors with CreateEffectiveTarget. For every EnhancedData entry and
 * candidate, PlayEnhanced resolves source and receiver sets, GetCalcParam derives a number from
 * the source, and SetCalcParam rolls a chance and writes the number into a receiver's stat through
 * SetCalcParamApproach. DontEnhanced takes the same path through EndEnhanced with isEnd set, so
 * additive changes are subtracted back, while CreateVisualEnhanced only registers icon data
 * prepared by SetResource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelnoZa {
	/// <summary>
	/// パッシブスキル効果基盤.
	/// </summary>
	public class BattleEnhancedEffectiveBase : MonoBehaviour {
		/// <summary>
		/// In PlayEnhanced this decides which block flag (ability or armor) can cancel the effect.
		/// In SetCalcParam at OnTrriger it decides whether the ability, armor or general trigger
		/// field receives the change; Skill and Jam both use the general fields.
		/// </summary>
		[HideInInspector]public EnhancedType thisEnhancedType;	//自分のタイプ

		/// <summary>
		/// 付加効果の種類.
		/// </summary>
		public enum EnhancedType {
			Armor,		//衣装
			Ability,	//アビリティ
			Skill,		//特技
			Jam,		//状態異常
		}

		/// <summary>
		/// 単体恒常効果算出.
		/// </summary>
		public enum ConstEffectiveParam {
			/// <summary>
			/// Values 1 to 6 select the candidates whose AttributeID equals the matching
			/// GameUtils.AttributeType; CreateEffectiveTarget adds party members before enemies.
			/// </summary>
			AttributeBalance = 1,	//バランス.
			AttributeAttack = 2,	//アタック.
			AttributeDefence = 3,	//ディフェンス.
			AttributeTechnical = 4,	//テクニカル.
			AttributeSupport = 5,	//サポート.
			AttributeJamming	= 6,//ジャミング.
			/// <summary>
			/// All takes every member of both lists and Self takes the trigger alone. An Init id
			/// that matches no member leaves the candidate list empty, so DoEnhanced logs a warning
			/// and returns false.
			/// </summary>
			All	= 999,				//全て.
			Self	= 1000,			//自分.
		}

		/// <summary>
		/// 算出計算箇所.
		/// </summary>
		public enum CalcPlace {
			/// <summary>
			/// At OnTrriger, DoEnhanced applies once per trigger cycle and skips the block filters.
			/// Stat changes go to the trigger fields instead of the modifier fields.
			/// </summary>
			OnTrriger,			//トリガー.
			BeforeDamage,		//ダメージ計算前.
			AfterDamage,		//ダメージ計算後.
			AfterNormalAttack,	//通常攻撃適用後.
			AfterSpecialAttack,	//特殊攻撃適用後.
			Result,				//結果.
			OnlyDefence,		//防御のみ.
			OnlyCharge,			//チャージのみ.
			ResultAll,			//全結果
		}

		/// <summary>
		/// 算出対象.
		/// </summary>
		public enum EffectiveTarget {
			/// <summary>
			/// In effectiveTargetsCheck, Self and Trigger both test equality with the trigger. In
			/// CreateEffectiveTargetActor, Self means the current candidate (doActor) and Trigger
			/// means the trigger.
			/// </summary>
			Self,			//自
			Attacker,		//攻撃者
			AttackTarget,	//攻撃対象者
			Trigger,		//発動者(アビ・特技・キャラ・魔文)
			/// <summary>
			/// Party and Enemies compare the enemy flag with the trigger's in
			/// CreateEffectiveTarget, but with the candidate's in CreateEffectiveTargetActor.
			/// </summary>
			Party,			//トリガーが参加している陣営のメンバー
			Enemies,		//トリガーが参加していない陣営のメンバー
			All,			//全員
		}

		public enum EnhancedValue {
			XEffective,
			YEffective,
			CalcValue,
		}

		/// <summary>
		/// ステータス設定対象状態
		/// </summary>
		public enum StanceType {
			/// <summary>
			/// All makes CheckStance return true whatever the flags are; Normal needs both charging
			/// and guarding to be false.
			/// </summary>
			All,		//全状態(防御・チャージ＋その他)
			Normal,		//通常状態(防御・チャージ状態でない)
			Defence,	//防御状態
			Charge,		//チャージ状態
		}

		/// <summary>
		/// パラータイプ.
		/// </summary>
		public enum ParamType {
			/// <summary>
			/// GetCalcParam reads these members and SetCalcParam writes them. JAM has no read
			/// branch, so it reads as 0 before the CalcType step.
			/// </summary>
			MAXHP	= 0,
			HP		= 1,
			SP		= 2,
			ATK		= 3,
			DEF		= 4,
			VEL		= 5,
			WP		= 6,
			GIVE_DAM= 7,
			RECEIVE_DAM = 8,
			JAM = 9,
			RES_JAM = 10,
			ARMOR_COST = 11,
			/// <summary>
			/// Expanded into ATK, DEF and VEL, each used as both the read and the written
			/// parameter, so enhancedParamTarget is ignored in this case.
			/// </summary>
			ATK_DEF_VEL = 12,	//ATK_DEF_VEL
			SKILL_ATK = 13,
			RECEIVE_WP = 14,
			HATE = 15,
			KNOCK_BACK_BLOCK_RATE = 16,
		}

		/// <summary>
		/// 計算方法.
		/// </summary>
		public enum CalcType {
			/// <summary>
			/// Rate scales the read stat, Equal replaces it with the chosen operand, and MinEqual
			/// and MaxEqual clamp it to that operand.
			/// </summary>
			Rate,
			Equal,
			MinEqual,
			MaxEqual
		}

		/// <summary>
		/// 計算対象値.
		/// </summary>
		public enum CalcTarget {
			/// <summary>
			/// Picks the operand for GetCalcParam: the X or Y value passed to Init,
			/// calcTargetValue, or the jam id passed to Init.
			/// </summary>
			XEffective,
			YEffective,
			Value,		//直地定数.
			JamID,		//Jam(状態異常)のみ使用.
		}

		/// <summary>
		/// 付加ランダム値算出対象.
		/// </summary>
		public enum EnhancedRandom {
			XEffective,
			YEffective,
			Value,
		}

		/// <summary>
		/// 付加方法.
		/// </summary>
		public enum EnhancedApproach {
			/// <summary>
			/// JamAdd has no branch in SetCalcParamApproach, so it leaves the number unchanged. The
			/// JAM parameter ignores the approach and calls AddJam directly.
			/// </summary>
			AddScale,
			SubScale,
			Add,
			Sub,
			Equal,
			JamAdd,
		}

		/// <summary>
		/// 回数制限.
		/// </summary>
		public enum LimitType {
			/// <summary>
			/// IsLimit compares these against currentEnchantCount, which counts successful
			/// DoEnhanced calls since Init.
			/// </summary>
			Unlimit,
			LimitXCount,
			LimitYCount,
			Value,
		}

		/// <summary>
		/// 属性比較.
		/// </summary>
		public enum AttributeCompare {
			/// <summary>
			/// PlayEnhanced tests this with GameUtils.IsAttributeWeak(receiver attribute, compared
			/// actor attribute); the effect lands when any compared actor gives the listed
			/// WeakType.
			/// </summary>
			None,		//なし
			Normal,		//通常
			Weak,		//弱点
			Strong,		//苦手
		}

		/// <summary>
		/// Calc draws icons on the data.target set and applies the block filter to the source
		/// actor. Enhanced draws on the receivers and filters them instead.
		/// </summary>
		public enum DrawTarget {
			Calc,
			Enhanced,
		}

		/// <summary>
		/// 複数付加効果データ.
		/// </summary>
		[Serializable]
		public class EnhancedData {
			/// <summary>
			/// None skips the check. With any other value, the receiver must match at least one
			/// actor from attributeCompareTarget, or PlayEnhanced skips it.
			/// </summary>
			[Header(" - 効果発動者と属性比較者の関係.")]public AttributeCompare attributeCompare;
			[Header(" - 属性比較者（attributeCompare != Noneのみ）.")]public EffectiveTarget attributeCompareTarget;
			[Header(" - 付加を受ける側のスタンス.")]public StanceType stance;
			/// <summary>
			/// The source set whose stats GetCalcParam reads, resolved per candidate by
			/// CreateEffectiveTargetActor.
			/// </summary>
			[Header(" - 算出対象.")]public EffectiveTarget target;
			[Header(" - 対象パラメータ.")]public ParamType calcTargetParam;
			[Header(" - 状態異常ＩＤ(calcTargetParam == JamIDのみ).")]public int jamParamID;
			[Header(" - 計算対象.")]public CalcTarget calcTarget;
			[Header(" - 計算対象値（calcTarget == Valueのみ）.")]public int calcTargetValue;
			[Header(" - 計算方法.")]public CalcType calcType;
			/// <summary>
			/// Used only as the divisor in Rate, so it must be non-zero there. MinEqual and
			/// MaxEqual clamp with the operand chosen by calcTarget, not with this field.
			/// </summary>
			[Header(" - 計算値 (calcType == Rate|MinEqual|MaxEqual).")]public int calcValue;
			/// <summary>
			/// Receiver set: every member whose stance passes gets the value computed from each
			/// source member, so n sources give n applications to each receiver.
			/// </summary>
			[Header(" - 付加対象.")]public EffectiveTarget enhancedTarget;
			[Header(" - 付加パラメータ.")]public ParamType enhancedParamTarget;
			[Header(" - 付加確率.")]public EnhancedRandom enhancedRandomType;
			[Range (0, 100)]
			[Header(" - 付加確率値（enhancedRandomType == Valueのみ）.")]public int enhancedRandomValue;
			/// <summary>
			/// Divides X or Y when the chance comes from an effect value; values below 1 are
			/// treated as 1.
			/// </summary>
			[Header(" - 付加確率値（enhancedRandomType == 効果値X、効果値Ｙ）.")]public int enhancedRandomRate;
			[Header(" - 付加方法.")]public EnhancedApproach enchancedApproach;
			[Header(" - 画像表示者.")]public DrawTarget drawTarget;
			[Header(" - EffectiveIconManagerのresourceId.")]public int resourceId;
			/// <summary>
			/// SetResource fills this from resourceId, and CreateVisualEnhanced passes it to
			/// AddEnhanced.
			/// </summary>
			[HideInInspector]public EffectiveIconManager.ResourceData resourceData;
			[Header("☆☆☆以下不要：：：： - 文字画像.")]public Sprite stringSprite;
			[Header(" - アイコン画像.")]public Sprite iconSprite;
			[Header(" - アニメーションID.")]public int animationId;
		}

		/// <summary>
		/// Processed in list order for each candidate; each entry is applied independently of the
		/// others.
		/// </summary>
		[Header(" 効果データ.")]public List<EnhancedData> effectiveDataList = new List<EnhancedData>();

		[Header(" 算出/反映箇所.")]public CalcPlace calcPlace;
		/// <summary>
		/// A candidate stays only if it matches every listed check; an empty list keeps all
		/// candidates.
		/// </summary>
		[Header(" 算出対象.")]public List<EffectiveTarget> effectiveTargetsCheck;

		[Header(" - 反映制限.")] public LimitType limitType;
		[Header(" - リミット回数（limitType == Valueのみ）.")] public int limitCount;

		/// <summary>
		/// Stays Self until Init casts the caller's id into it.
		/// </summary>
		ConstEffectiveParam constEffectiveParam = ConstEffectiveParam.Self;
		/// <summary>
		/// Returned by GetJamIdList and used as the JamID operand; it is -1 when Init was given no
		/// jam id.
		/// </summary>
		int jamId = -1;
		/// <summary>
		/// DoEnhanced, DontEnhanced and CreateVisualEnhanced do nothing until Init sets this.
		/// </summary>
		bool isInit = false;
		/// <summary>
		/// Raised once per successful DoEnhanced, however many entries or actors were affected;
		/// DontEnhanced does not lower it.
		/// </summary>
		int currentEnchantCount = 0;

		/// <summary>
		/// Stored by Init and used as operands, as limit counts and as chance sources.
		/// </summary>
		int xEffective = 0;
		int yEffective = 0;


		/// <summary>
		/// 設定.
		/// </summary>
		public void Init(int constEffectiveParamId, int xEffective, int yEffective, int jamId = -1) {
			// Calling Init again resets the use counter, so a limit starts over.
			isInit = true;
			currentEnchantCount = 0;
			// The id is not range-checked: a value outside the enum falls through every case in
			// CreateEffectiveTarget and yields no candidates.
			constEffectiveParam = (ConstEffectiveParam)constEffectiveParamId;
			this.xEffective = xEffective;
			this.yEffective = yEffective;
			this.jamId = jamId;
		}

		/// <summary>
		/// TriggerCheckで使用.
		/// 使用中か.
		/// </summary>
		public virtual bool IsEnhancedCurrentPlay() {
			// The base returns false, so DoEnhanced stops at this check and DontEnhanced passes
			// it, unless an override says otherwise.
			return false;
		}

		/// <summary>
		/// TriggerCheckで使用.
		/// 使用中か.
		/// </summary>
		public virtual void UsePlayTrigger(bool isPlay) { }

		/// <summary>
		/// TriggerCheckで使用.
		/// 使用されているか.
		///	trueですでに使用されている.
		/// </summary>
		public virtual bool IsPlayTrigger() {
			// The base reports the trigger as already used. This blocks OnTrriger application in
			// DoEnhanced and lets DontEnhanced run.
			return true;
		}

		/// <summary>
		/// 終了.
		/// </summary>
		/// <returns><c>true</c>, if enhanced was ended, <c>false</c> otherwise.</returns>
		/// <param name="place">Place.</param>
		/// <param name="trigger">Trigger.</param>
		/// <param name="doActor">Do actor.</param>
		public bool DontEnhanced(CalcPlace place, CharaActor trigger, CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> triggerPartiy, List<CharaActor> triggerEnemy) {
			// The undo path needs the same place and requires IsEnhancedCurrentPlay false and
			// IsPlayTrigger true, the opposite of DoEnhanced's gates. It ignores the use limit.
			if (!isInit) {
				return false;
			}
			if (calcPlace != place) {
				return false;
			}

			//使用中だったら終わらせる.
			if (IsEnhancedCurrentPlay()) {
				return false;
			}

			if (!IsPlayTrigger()) {
				return false;
			}

			// Candidates are rebuilt from the lists passed now; if those differ from the lists
			// used when applying, the reversal lands on different actors.
			List<CharaActor> targetList = CreateEffectiveTarget(constEffectiveParam, trigger, attacker, attackTarget, triggerPartiy, triggerEnemy);
			if (targetList.Count <= 0) {
				Debug.LogWarning("DoEnhanced : Enhanced target == 0");
				return false;
			}

			//付加.
			foreach (var data in effectiveDataList) {
				foreach (var doActor in targetList) {
					// EndEnhanced passes isEnd true, so Add, Sub and the Scale approaches are
					// inverted. Stance is still checked, but the block filters and the attribute
					// comparison are not.
					EndEnhanced(place, data, doActor, trigger, attacker, attackTarget, triggerPartiy, triggerEnemy);
				}
			}

			// Clears the trigger flag so a later OnTrriger DoEnhanced can apply again.
			UsePlayTrigger(false);
			return true;
		}

		/// <summary>
		/// 付加.
		/// </summary>
		/// <returns><c>true</c>, if enhanced was done, <c>false</c> otherwise.</returns>
		/// <param name="place">Place.</param>
		/// <param name="trigger">Trigger.</param>
		/// <param name="doActor">Do actor.</param>
		public bool DoEnhanced(CalcPlace place, CharaActor trigger, CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> triggerPartiy, List<CharaActor> triggerEnemy) {
			if (!isInit) {
				return false;
			}
			// Combines the place match with IsLimit.
			if (!IsCheckBase(place)) {
				return false;
			}

			if (!IsEnhancedCurrentPlay()) {
				return false;
			}

			// OnTrriger effects are one-shot: the flag set by UsePlayTrigger(true) makes the next
			// call return false until DontEnhanced clears it.
			if (place == CalcPlace.OnTrriger) {
				//一度しか行わない処理.
				if (IsPlayTrigger()) {
					return false;
				}
				// The flag is set before the target check below, so an empty target list still
				// consumes the trigger.
				UsePlayTrigger(true);
			}

			List<CharaActor> targetList = CreateEffectiveTarget(constEffectiveParam, trigger, attacker, attackTarget, triggerPartiy, triggerEnemy);
			if (targetList.Count <= 0) {
				Debug.LogWarning("DoEnhanced : Enhanced target == 0");
				return false;
			}

			//付加.
			foreach (var data in effectiveDataList) {
				foreach (var doActor in targetList) {
					// The HashSet removes duplicates only within one call. With two candidates and
					// enhancedTarget All, every actor receives the entry twice, once per
					// candidate.
					PlayEnhanced(place, data, doActor, trigger, attacker, attackTarget, triggerPartiy, triggerEnemy);
				}
			}
			// Counted once per call, after every entry and candidate is processed, even when rolls
			// or filters changed nothing.
			++currentEnchantCount;
			return true;
		}

		/// <summary>
		/// 実行しない付加.
		///	※描画処理のみ使用.
		/// </summary>
		/// <returns><c>true</c>, if enhanced was def, <c>false</c> otherwise.</returns>
		/// <param name="attackList">Target list.</param>
		public List<CharaActor> CreateVisualEnhanced(EnhancedType enhancedType, CharaActor trigger, CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> triggerPartiy, List<CharaActor> triggerEnemy) {
			// Returns null before Init but an empty list when nothing matches, so callers must
			// handle both. It checks neither the place nor the limit.
			if (!isInit) {
				return null;
			}

			List<CharaActor> targetList = CreateEffectiveTarget(constEffectiveParam, trigger, attacker, attackTarget, triggerPartiy, triggerEnemy);

			List<CharaActor> resultList = new List<CharaActor>();

			foreach (var data in effectiveDataList) {
				foreach (var target in targetList) {
					// Calc draws on data.target and Enhanced on data.enhancedTarget. An actor
					// reached from several entries or candidates is added to resultList each time.
					if (data.drawTarget == DrawTarget.Calc) {
						HashSet<CharaActor> enhancedTargetList = CreateEffectiveTargetActor(data.target, trigger, target, attacker, attackTarget, triggerPartiy, triggerEnemy);
						foreach (var doActor in enhancedTargetList) {
							doActor.GetEnhancedCharaData().AddEnhanced(enhancedType, trigger, data.resourceData);
							resultList.Add(doActor);
						}
					} else if (data.drawTarget == DrawTarget.Enhanced) {
						HashSet<CharaActor> enhancedTargetList = CreateEffectiveTargetActor(data.enhancedTarget, trigger, target, attacker, attackTarget, triggerPartiy, triggerEnemy);
						foreach (var doActor in enhancedTargetList) {
							doActor.GetEnhancedCharaData().AddEnhanced(enhancedType, trigger, data.resourceData);
							resultList.Add(doActor);
						}
					}
				}
			}

			return resultList;
		}

		/// <summary>
		/// 付加に使うjam_idを取得.
		/// </summary>
		public int GetJamIdList(ref List<int> jamIdList) {
			// Replaces whatever list the caller passed. The one stored jamId is added once per
			// entry whose calcTarget is JamID: two such entries give [jamId, jamId] and a return
			// of 2.
			jamIdList = new List<int>();
			foreach (var data in effectiveDataList) {
				if (data.calcTarget == CalcTarget.JamID){
					jamIdList.Add(jamId);
				}
			}
			return jamIdList.Count;
		}

		public int GetResourceIdList(ref List<int> resourceIdList) {
			// One id per entry with duplicates kept, so the count equals effectiveDataList.Count.
			resourceIdList = new List<int>();
			foreach (var data in effectiveDataList) {
				resourceIdList.Add(data.resourceId);
			}
			return resourceIdList.Count;
		}

		public void SetResource(EffectiveIconManager effectiveIconManager) {
			foreach (var data in effectiveDataList) {
				// Needs to run before CreateVisualEnhanced so each entry carries its looked-up
				// resource.
				data.resourceData = effectiveIconManager.GetResourceData(data.resourceId);
			}
		}

		public bool IsCheckBase(CalcPlace place) {
			// DoEnhanced's pre-check; DontEnhanced compares the place itself and skips the limit.
			return calcPlace == place && !IsLimit();
		}

		/// <summary>
		/// With limitType Value and limitCount 3, three successful DoEnhanced calls pass (counter
		/// 0, 1, 2) and the fourth is blocked. With LimitXCount and an X of 0, the effect is
		/// blocked from the start.
		/// </summary>
		bool IsLimit() {
			switch (limitType) {
				case LimitType.Unlimit:
					return false;
				case LimitType.Value:
					return limitCount <= currentEnchantCount;
				case LimitType.LimitXCount:
					return xEffective <= currentEnchantCount;
				case LimitType.LimitYCount:
					return yEffective <= currentEnchantCount;
			}
			// Reached only for limitType values outside the enum, which count as unlimited.
			return false;

		}

		/// <summary>
		/// Party members come before enemies in the result; an actor present in both lists appears
		/// twice.
		/// </summary>
		List<CharaActor> CreateAttribute(List<CharaActor> triggerParty, List<CharaActor> triggerEnemy, GameUtils.AttributeType attributeType) {
			List<CharaActor> list = new List<CharaActor>();
			foreach (var data in triggerParty) {
				if (data.Chara.AttributeID == (int)attributeType) {
					list.Add(data);
				}
			}
			foreach (var data in triggerEnemy) {
				if (data.Chara.AttributeID == (int)attributeType) {
					list.Add(data);
				}
			}
			return list;
		}

		//算出対象リスト作成.
		List<CharaActor> CreateEffectiveTarget(ConstEffectiveParam checkParam, CharaActor trigger, CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> triggerParty, List<CharaActor> triggerEnemy) {
			//算出対象を制作.
			List<CharaActor> targetList = new List<CharaActor>();
			// Works in two phases: it builds a pool chosen by checkParam, then scores each
			// candidate by how many effectiveTargetsCheck entries it satisfies.
			switch (checkParam) {
				case ConstEffectiveParam.AttributeBalance:
					targetList = CreateAttribute(triggerParty, triggerEnemy, GameUtils.AttributeType.Balance);
					break;
				case ConstEffectiveParam.AttributeAttack:
					targetList = CreateAttribute(triggerParty, triggerEnemy, GameUtils.AttributeType.Attack);
					break;
				case ConstEffectiveParam.AttributeDefence:
					targetList = CreateAttribute(triggerParty, triggerEnemy, GameUtils.AttributeType.Defence);
					break;
				case ConstEffectiveParam.AttributeJamming:
					targetList = CreateAttribute(triggerParty, triggerEnemy, GameUtils.AttributeType.Jamming);
					break;
				case ConstEffectiveParam.AttributeSupport:
					targetList = CreateAttribute(triggerParty, triggerEnemy, GameUtils.AttributeType.Support);
					break;
				case ConstEffectiveParam.AttributeTechnical:
					targetList = CreateAttribute(triggerParty, triggerEnemy, GameUtils.AttributeType.Technical);
					break;
				case ConstEffectiveParam.All:
					foreach (var data in triggerParty) {
						targetList.Add(data);
					}
					foreach (var data in triggerEnemy) {
						targetList.Add(data);
					}
					break;
				case ConstEffectiveParam.Self:
					targetList.Add(trigger);
					break;
			}

			//算出対象に一致するものを抽出.
			int matchingValue = effectiveTargetsCheck.Count;
			// One score per candidate, aligned by index with targetList.
			int[] targetCheckList = new int[targetList.Count];//一致度
			// Example: checks [Party, Self] with a two-member party led by the trigger. The
			// trigger scores 2 and the partner 1; matchingValue is 2, so only the trigger remains.
			foreach (var checkTarget in effectiveTargetsCheck) {
				switch (checkTarget) {
					case EffectiveTarget.All:
						for(int i = 0; i < targetList.Count; ++i) {
							++targetCheckList[i];
						}
						break;
					case EffectiveTarget.Attacker:
						if (attacker != null) {
							for(int i = 0; i < targetList.Count; ++i) {
								if (targetList[i] == attacker) {
									++targetCheckList[i];
								}
							}
						} else {
							// With no attacker this check cannot be met, so it is dropped from the
							// required score instead of rejecting every candidate.
							--matchingValue;
						}
						break;
					case EffectiveTarget.AttackTarget:
						if (attackTarget != null) {
							for(int i = 0; i < targetList.Count; ++i) {
								foreach (var at in attackTarget) {
									if (targetList[i] == at) {
										++targetCheckList[i];
										// The break stops after the first match, so an actor
										// listed twice in attackTarget still scores 1.
										break;
									}
								}
							}
						} else {
							--matchingValue;
						}
						break;
					case EffectiveTarget.Enemies:
						for(int i = 0; i < targetList.Count; ++i) {
							// Reads trigger.Chara, so a trigger is required whenever Party or
							// Enemies is checked.
							if (targetList[i].Chara.enemy != trigger.Chara.enemy) {
								++targetCheckList[i];
							}
						}
						break;
					case EffectiveTarget.Party:
						for(int i = 0; i < targetList.Count; ++i) {
							if (targetList[i].Chara.enemy == trigger.Chara.enemy) {
								++targetCheckList[i];
							}
						}
						break;
					case EffectiveTarget.Self:
						for(int i = 0; i < targetList.Count; ++i) {
							if (targetList[i] == trigger) {
								++targetCheckList[i];
							}
						}
						break;
					case EffectiveTarget.Trigger:
						for(int i = 0; i < targetList.Count; ++i) {
							if (targetList[i] == trigger) {
								++targetCheckList[i];
							}
						}
						break;
				}
			}

			//一致しないものを除外.
			int checkCount = 0;
			// The counter pairs each element with its score because RemoveAll tests elements in
			// index order. A duplicated check entry raises both the requirement and the matching
			// scores by one per copy.
			targetList.RemoveAll((data) => {
				var haveFlg = (targetCheckList[checkCount] < matchingValue);
				++checkCount;
				return haveFlg;
			});

			return targetList;
		}

		/// <summary>
		/// EffectiveTargetから算出対象リスト作成.
		/// 重複は除外.
		/// </summary>
		HashSet<CharaActor> CreateEffectiveTargetActor(EffectiveTarget effectiveTarget, CharaActor trigger, CharaActor doActor, CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> triggerParty, List<CharaActor> triggerEnemy) {
			// The HashSet drops duplicates, so under All an actor in both lists is returned once.
			HashSet<CharaActor> enhancedList = new HashSet<CharaActor>();
			switch (effectiveTarget) {
				case EffectiveTarget.All:
					foreach (var data in triggerParty) {
						enhancedList.Add(data);
					}
					foreach (var data in triggerEnemy) {
						enhancedList.Add(data);
					}
					break;
				case EffectiveTarget.Attacker:
					// A null attacker or attackTarget yields an empty set, and the calling loops
					// then apply nothing for that entry.
					if (attacker != null) {
						enhancedList.Add(attacker);
					}
					break;
				case EffectiveTarget.AttackTarget:
					if (attackTarget != null) {
						foreach (var data in attackTarget) {
							enhancedList.Add(data);
						}
					}
					break;
				case EffectiveTarget.Enemies:
					// Each loop adds members while their enemy flag differs from doActor's and
					// stops at the first one that shares it, so only the leading run of each list
					// is collected.
					foreach (var data in triggerEnemy) {
						if (data.Chara.enemy != doActor.Chara.enemy) {
							enhancedList.Add(data);
						} else {
							break;
						}
					}
					foreach (var data in triggerParty) {
						if (data.Chara.enemy != doActor.Chara.enemy) {
							enhancedList.Add(data);
						} else {
							break;
						}
					}
					break;
				case EffectiveTarget.Party:
					// The same walk as Enemies with the test inverted: members are added until the
					// first one on the other side.
					foreach (var data in triggerEnemy) {
						if (data.Chara.enemy == doActor.Chara.enemy) {
							enhancedList.Add(data);
						} else {
							break;
						}
					}
					foreach (var data in triggerParty) {
						if (data.Chara.enemy == doActor.Chara.enemy) {
							enhancedList.Add(data);
						} else {
							break;
						}
					}
					break;
				case EffectiveTarget.Self:
					// doActor is the candidate from CreateEffectiveTarget, not necessarily the
					// trigger.
					enhancedList.Add(doActor);
					break;
				case EffectiveTarget.Trigger:
					enhancedList.Add(trigger);
					break;
			}

			return enhancedList;
		}

		/// <summary>
		/// 終了.
		/// </summary>
		/// <returns><c>true</c>, if enhanced was ended, <c>false</c> otherwise.</returns>
		/// <param name="place">Place.</param>
		/// <param name="enhancedData">Enhanced data.</param>
		/// <param name="doActor">Do actor.</param>
		bool EndEnhanced(CalcPlace place, EnhancedData enhancedData, CharaActor doActor, CharaActor trigger, CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> triggerPartiy, List<CharaActor> triggerEnemy) {

			// Resolves source and receiver sets exactly as PlayEnhanced does, so the reversal
			// mirrors the application when the same lists are passed.
			HashSet<CharaActor> enhancedTargetList = CreateEffectiveTargetActor(enhancedData.target, trigger, doActor, attacker, attackTarget, triggerPartiy, triggerEnemy);
			HashSet<CharaActor> enhancedList = CreateEffectiveTargetActor(enhancedData.enhancedTarget, trigger, doActor, attacker, attackTarget, triggerPartiy, triggerEnemy);

			foreach (var target in enhancedTargetList) {

				if (enhancedData.calcTargetParam == ParamType.ATK_DEF_VEL) {
					//指定パラメータが3種のパラメータの場合.
					ParamType[] paramTypes = { ParamType.ATK, ParamType.DEF, ParamType.VEL };
					foreach (var paramType in paramTypes) {
						var val = GetCalcParam(enhancedData, target, paramType);
						foreach (var enhanced in enhancedList) {
							if (CheckStance(enhanced, enhancedData.stance)) {
								// isEnd true makes SetCalcParamApproach invert the approach; the
								// chance roll in SetCalcParam still applies.
								SetCalcParam(place, enhancedData, enhanced, val, paramType, true);
							}
						}
					}
				} else {
					var val = GetCalcParam(enhancedData, target, enhancedData.calcTargetParam);
					foreach (var enhanced in enhancedList) {
						if (CheckStance(enhanced, enhancedData.stance)) {
							SetCalcParam(place, enhancedData, enhanced, val, enhancedData.enhancedParamTarget, true);
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// 付加.
		/// </summary>
		/// <returns><c>true</c>, if enhanced was played, <c>false</c> otherwise.</returns>
		/// <param name="place">Place.</param>
		/// <param name="enhancedData">Enhanced data.</param>
		/// <param name="doActor">Do actor.</param>
		bool PlayEnhanced(CalcPlace place, EnhancedData enhancedData, CharaActor doActor, CharaActor trigger, CharaActor attacker, List<CharaActor> attackTarget, List<CharaActor> triggerPartiy, List<CharaActor> triggerEnemy) {

			HashSet<CharaActor> enhancedTargetList = CreateEffectiveTargetActor(enhancedData.target, trigger, doActor, attacker, attackTarget, triggerPartiy, triggerEnemy);
			HashSet<CharaActor> enhancedList = CreateEffectiveTargetActor(enhancedData.enhancedTarget, trigger, doActor, attacker, attackTarget, triggerPartiy, triggerEnemy);

			foreach (var target in enhancedTargetList) {


				// Outside OnTrriger with drawTarget Calc, a source whose character blocks this
				// effect type is skipped entirely, so no receiver gets a value from it.
				if (place != CalcPlace.OnTrriger)
				if (enhancedData.drawTarget == DrawTarget.Calc) {
					//計算画像表示者が計算者だった場合の特技・アビフィルター.
					if (thisEnhancedType == EnhancedType.Ability && target.Chara.AbilityEffectBlock) {
						//アビリティ効果無効
						continue;
					} else if (thisEnhancedType == EnhancedType.Armor && target.Chara.ArmorEffectBlock) {
						//衣装効果無効
						continue;
					}

				}

				// ATK, DEF and VEL are each read and written separately.
				if (enhancedData.calcTargetParam == ParamType.ATK_DEF_VEL) {
					//指定パラメータが3種のパラメータの場合.
					ParamType[] paramTypes = { ParamType.ATK, ParamType.DEF, ParamType.VEL };
					foreach (var paramType in paramTypes) {
						var val = GetCalcParam(enhancedData, target, paramType);
						foreach (var enhanced in enhancedList) {
							//付加を受ける場合の特技・アビフィルター.
							if (place != CalcPlace.OnTrriger)
							if (enhancedData.drawTarget == DrawTarget.Enhanced) {
								// With drawTarget Enhanced the block test moves to each receiver:
								// a blocking receiver is skipped while the others still get the
								// value.
								if (thisEnhancedType == EnhancedType.Ability && enhanced.Chara.AbilityEffectBlock) {
									//アビリティ効果無効
									continue;
								} else if (thisEnhancedType == EnhancedType.Armor && enhanced.Chara.ArmorEffectBlock) {
									//衣装効果無効
									continue;
								}
							}

							if (CheckStance(enhanced, enhancedData.stance)) {
								bool attributeFlg = false;
								if (enhancedData.attributeCompare == AttributeCompare.None) {
									attributeFlg = true;
								} else {
									// The compared set is resolved from doActor, independently of
									// the source and receiver sets.
									var targetList = CreateEffectiveTargetActor(enhancedData.attributeCompareTarget, trigger, doActor, attacker, attackTarget, triggerPartiy, triggerEnemy);
									if (targetList != null) {
										foreach (var attrTarget in targetList) {
											if (attrTarget == null) {
												continue;
											}
											// Any match sets the flag, and later mismatches do not
											// clear it.
											var weak = GameUtils.IsAttributeWeak(enhanced.Chara.AttributeID, attrTarget.Chara.AttributeID);
											if (enhancedData.attributeCompare == AttributeCompare.Normal && weak == WeakType.Normal) {
												attributeFlg = true;
											}
											if (enhancedData.attributeCompare == AttributeCompare.Weak && weak == WeakType.Weak) {
												attributeFlg = true;
											}
											if (enhancedData.attributeCompare == AttributeCompare.Strong && weak == WeakType.Strong) {
												attributeFlg = true;
											}
										}
									}
								}
								if (attributeFlg) {
									// This branch writes to the stat just read; the branch below
									// writes to enhancedParamTarget.
									SetCalcParam(place, enhancedData, enhanced, val, paramType);
								}
							}
						}
					}
				} else {
					// The value is read from the source's calcTargetParam and written to each
					// receiver's enhancedParamTarget, for example reading a source's DEF to raise
					// a receiver's ATK.
					var val = GetCalcParam(enhancedData, target, enhancedData.calcTargetParam);
					foreach (var enhanced in enhancedList) {
						//付加を受ける場合の特技・アビフィルター.
						if (place != CalcPlace.OnTrriger)
						if (enhancedData.drawTarget == DrawTarget.Enhanced) {
							if (thisEnhancedType == EnhancedType.Ability && enhanced.Chara.AbilityEffectBlock) {
								//アビリティ効果無効
								continue;
							} else if (thisEnhancedType == EnhancedType.Armor && enhanced.Chara.ArmorEffectBlock) {
								//衣装効果無効
								continue;
							}
						}

						if (CheckStance(enhanced, enhancedData.stance)) {
							bool attributeFlg = false;
							if (enhancedData.attributeCompare == AttributeCompare.None) {
								attributeFlg = true;
							} else {
								var targetList = CreateEffectiveTargetActor(enhancedData.attributeCompareTarget, trigger, doActor, attacker, attackTarget, triggerPartiy, triggerEnemy);
								if (targetList != null) {
									foreach (var attrTarget in targetList) {
										if (attrTarget == null) {
											continue;
										}
										var weak = GameUtils.IsAttributeWeak(enhanced.Chara.AttributeID, attrTarget.Chara.AttributeID);
										if (enhancedData.attributeCompare == AttributeCompare.Normal && weak == WeakType.Normal) {
											attributeFlg = true;
										}
										if (enhancedData.attributeCompare == AttributeCompare.Weak && weak == WeakType.Weak) {
											attributeFlg = true;
										}
										if (enhancedData.attributeCompare == AttributeCompare.Strong && weak == WeakType.Strong) {
											attributeFlg = true;
										}
									}
								}
							}
							if (attributeFlg) {
								SetCalcParam(place, enhancedData, enhanced, val, enhancedData.enhancedParamTarget);
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// enhancedData.calcTargetParamの計算値を取得.
		/// </summary>
		/// <param name="enhancedData">Enhanced data.</param>
		/// <param name="doActor">Do actor.</param>
		/// <param name="calcParamType">Calc param type.</param>
		int GetCalcParam(EnhancedData enhancedData, CharaActor doActor, ParamType paramType) {

			// Works in three steps: read the raw stat, pick the operand by calcTarget, then
			// combine them by calcType.
			int value = 0;
			switch (paramType) {
				case ParamType.MAXHP:
					value = (int)doActor.Chara.BaseMaxHP;
					break;
				case ParamType.HP:
					value = (int)doActor.Chara.HP;
					break;
				case ParamType.SP:
					value = (int)doActor.Chara.SP;
					break;
				case ParamType.ATK:
					value = (int)doActor.Chara.BaseAtk;
					break;
				case ParamType.DEF:
					value = (int)doActor.Chara.BaseDef;
					break;
				case ParamType.VEL:
					value = (int)doActor.Chara.BaseVel;
					break;
				case ParamType.WP:
					value = (int)doActor.Chara.WP;
					break;
				case ParamType.GIVE_DAM:
					value = doActor.Chara.GiveDam;
					break;
				case ParamType.RECEIVE_DAM:
					// RECEIVE_DAM reads PreReceiveDam here, while SetCalcParam reads and writes
					// ReceiveDam.
					value = doActor.Chara.PreReceiveDam;
					break;
				case ParamType.RES_JAM:
					value = doActor.Chara.ResJam;
					break;
				case ParamType.ARMOR_COST:
					// Without an armor record whose enhancedArmorMasterId is positive, the value
					// stays 0.
					if (doActor.Chara.GetCharaAsset().CharaDataAsset.armorData != null && doActor.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorMasterId > 0) {
						value = doActor.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge;
					}
					break;
				case ParamType.SKILL_ATK:
					value = (int)doActor.Chara.BaseAtk;
					break;
				case ParamType.RECEIVE_WP:
					value = doActor.Chara.PreReceiveWp;
					break;
				case ParamType.HATE:
					value = doActor.Chara.HateValue;
					break;
				case ParamType.KNOCK_BACK_BLOCK_RATE:
					value = doActor.Chara.KnockBackBlockRate;
					break;
			}

			int calcValue = 0;
			switch (enhancedData.calcTarget) {
				case CalcTarget.XEffective:
					calcValue = xEffective;
					break;
				case CalcTarget.YEffective:
					calcValue = yEffective;
					break;
				case CalcTarget.Value:
					calcValue = enhancedData.calcTargetValue;
					break;
				case CalcTarget.JamID:
					calcValue = jamId;
					break;

			}

			switch (enhancedData.calcType) {
				case CalcType.Rate:
					// Integer arithmetic, left to right: value 200 with operand 50 and calcValue 1
					// gives 10000, then 10000, then 100. A calcValue of 0 throws
					// DivideByZeroException.
					value = value * calcValue / enhancedData.calcValue / 100;
					break;
				case CalcType.Equal:
					// Equal ignores the stat; with CalcTarget.JamID, the jam id passes straight
					// through as the value for JAM.
					value = calcValue;
					break;
				case CalcType.MinEqual:
					// MinEqual caps the stat at the operand (300 with operand 200 gives 200);
					// MaxEqual raises it to at least the operand.
					value = Mathf.Min(value, calcValue);
					break;
				case CalcType.MaxEqual:
					value = Mathf.Max(value, calcValue);
					break;
			}

			return value;
		}

		/// <summary>
		/// 付加.
		/// </summary>
		/// <param name="enhancedData">Enhanced data.</param>
		/// <param name="doActor">Do actor.</param>
		/// <param name="calcValue">Calc value.</param>
		/// <param name="paramType">Param type.</param>
		void SetCalcParam(CalcPlace place, EnhancedData enhancedData, CharaActor doActor, int calcValue, ParamType paramType, bool isEnd = false) {
			// Integer Random.Range excludes its max, so r is 0 to 99. The change applies when r <=
			// rangeBase: 100 always applies, 30 applies on 31 of 100 rolls, and 0 still applies
			// when r is 0.
			var r = UnityEngine.Random.Range(0, 100);
			int rangeBase = 0;
			switch (enhancedData.enhancedRandomType) {
				case EnhancedRandom.Value:
					rangeBase = enhancedData.enhancedRandomValue;
					break;
				case EnhancedRandom.XEffective:
					// An X of 150 with enhancedRandomRate 2 gives 75; a rate of 0 or below counts
					// as 1.
					rangeBase = xEffective / Mathf.Max(1, enhancedData.enhancedRandomRate);
					break;
				case EnhancedRandom.YEffective:
					rangeBase = yEffective / Mathf.Max(1, enhancedData.enhancedRandomRate);
					break;
			}
			if (rangeBase < r) {
				return;
			}

			// Checked after the roll, so a dead receiver still consumes a random draw.
			if (doActor.Chara.HP <= 0) {
				//死亡していたら反映しない.
				return;
			}

			switch (paramType) {
				case ParamType.MAXHP:
					//最大HPの場合には、付加割合を維持する.

					int nowMaxHp = (int)doActor.Chara.BaseMaxHP + doActor.Chara.triggerEnhancedMaxHp; //M1
					// At OnTrriger the change goes to a trigger field chosen by thisEnhancedType,
					// and elsewhere to the modifier field, with BaseMaxHP as the scale base.
					if (place == CalcPlace.OnTrriger) {
						if (thisEnhancedType == EnhancedType.Ability) {
							//アビ
							SetCalcParamApproach(ref doActor.Chara.triggerAbilityEnhancedMaxHp, (int)doActor.Chara.BaseMaxHP, calcValue, enhancedData.enchancedApproach, isEnd);
						} else if(thisEnhancedType == EnhancedType.Armor){
							//衣装
							SetCalcParamApproach(ref doActor.Chara.triggerArmorEnhancedMaxHp, (int)doActor.Chara.BaseMaxHP, calcValue, enhancedData.enchancedApproach, isEnd);
						} else {
							SetCalcParamApproach(ref doActor.Chara.triggerEnhancedMaxHp, (int)doActor.Chara.BaseMaxHP, calcValue, enhancedData.enchancedApproach, isEnd);
						}
					} else {
						SetCalcParamApproach(ref doActor.Chara.modifierMaxHp, (int)doActor.Chara.BaseMaxHP, calcValue, enhancedData.enchancedApproach, isEnd);
					}
					// Only the general trigger field enters this before/after ratio, so changes
					// routed to the ability, armor or modifier fields leave HP unchanged apart
					// from rounding and the floor of 1.
					int idealMaxHp = (int)doActor.Chara.BaseMaxHP + doActor.Chara.triggerEnhancedMaxHp; //M2
					// Keeps the HP ratio. With base 1000, no prior bonus and HP 500, an Add of 500
					// gives M1 1000 and M2 1500, so HP becomes 750.
					doActor.Chara.HP = Mathf.Max(1, (int)(doActor.Chara.HP * idealMaxHp / nowMaxHp + 0.5f));//H1 = H0 * M2 / M1
					break;
				case ParamType.HP:
					int hp = (int)doActor.Chara.HP;
					// HP, SP, WP and the other direct stats pass their current value as the scale
					// base, so AddScale with 1 doubles the value each time it lands.
					SetCalcParamApproach(ref hp, (int)doActor.Chara.HP, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.HP = hp;
					break;
				case ParamType.SP:
					int sp = (int)doActor.Chara.SP;
					SetCalcParamApproach(ref sp, (int)doActor.Chara.SP, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.SP = sp;
					break;
				case ParamType.ATK:
					// ATK, DEF, VEL and SKILL_ATK are routed like MAXHP, scaled from the base
					// stat; SKILL_ATK scales from BaseAtk.
					if (place == CalcPlace.OnTrriger) {
						if (thisEnhancedType == EnhancedType.Ability) {
							SetCalcParamApproach(ref doActor.Chara.triggerAbilityEnhancedAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
						} else if (thisEnhancedType == EnhancedType.Armor) {
							SetCalcParamApproach(ref doActor.Chara.triggerArmorEnhancedAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
						} else {
							SetCalcParamApproach(ref doActor.Chara.triggerEnhancedAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
						}
					} else {
						SetCalcParamApproach(ref doActor.Chara.modifierAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
					}
					break;
				case ParamType.DEF:
					if (place == CalcPlace.OnTrriger) {
						if (thisEnhancedType == EnhancedType.Ability) {
							SetCalcParamApproach(ref doActor.Chara.triggerAbilityEnhancedDef, (int)doActor.Chara.BaseDef, calcValue, enhancedData.enchancedApproach, isEnd);
						} else if (thisEnhancedType == EnhancedType.Armor) {
							SetCalcParamApproach(ref doActor.Chara.triggerArmorEnhancedDef, (int)doActor.Chara.BaseDef, calcValue, enhancedData.enchancedApproach, isEnd);
						} else {
							SetCalcParamApproach(ref doActor.Chara.triggerEnhancedDef, (int)doActor.Chara.BaseDef, calcValue, enhancedData.enchancedApproach, isEnd);
						}
					} else {
						SetCalcParamApproach(ref doActor.Chara.modifierDef, (int)doActor.Chara.BaseDef, calcValue, enhancedData.enchancedApproach, isEnd);
					}
					break;
				case ParamType.VEL:
					if (place == CalcPlace.OnTrriger) {
						if (thisEnhancedType == EnhancedType.Ability) {
							SetCalcParamApproach(ref doActor.Chara.triggerAbilityEnhancedVel, (int)doActor.Chara.BaseVel, calcValue, enhancedData.enchancedApproach, isEnd);
						} else if (thisEnhancedType == EnhancedType.Armor) {
							SetCalcParamApproach(ref doActor.Chara.triggerArmorEnhancedVel, (int)doActor.Chara.BaseVel, calcValue, enhancedData.enchancedApproach, isEnd);
						} else {
							SetCalcParamApproach(ref doActor.Chara.triggerEnhancedVel, (int)doActor.Chara.BaseVel, calcValue, enhancedData.enchancedApproach, isEnd);
						}
					} else {
						SetCalcParamApproach(ref doActor.Chara.modifierVel, (int)doActor.Chara.BaseVel, calcValue, enhancedData.enchancedApproach, isEnd);
					}
					break;
				case ParamType.WP:
					int wp = (int)doActor.Chara.WP;
					SetCalcParamApproach(ref wp, (int)doActor.Chara.WP, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.WP = wp;
					break;
				case ParamType.GIVE_DAM:
					int giveDam = doActor.Chara.GiveDam;
					SetCalcParamApproach(ref giveDam, doActor.Chara.GiveDam, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.GiveDam = giveDam;
					break;
				case ParamType.RECEIVE_DAM:
					int receiveDam = doActor.Chara.ReceiveDam;
					SetCalcParamApproach(ref receiveDam, doActor.Chara.ReceiveDam, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.ReceiveDam = receiveDam;
					break;
				case ParamType.JAM:
					// JAM ignores the approach and isEnd: both DoEnhanced and DontEnhanced call
					// AddJam with the computed value.
					doActor.GetBattleJamManager().AddJam(doActor, calcValue);
					break;
				case ParamType.RES_JAM:
					int resJam = doActor.Chara.ResJam;
					SetCalcParamApproach(ref resJam, doActor.Chara.ResJam, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.ResJam = resJam;
					break;
				case ParamType.ARMOR_COST:
					// Armor cost changes only at OnTrriger and only with an armor record whose
					// enhancedArmorMasterId is positive; its scale base is enhancedArmorSPGauge.
					if (place == CalcPlace.OnTrriger) {
						if (doActor.Chara.GetCharaAsset().CharaDataAsset.armorData != null && doActor.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorMasterId > 0) {
							SetCalcParamApproach(ref doActor.Chara.triggerArmorCost, doActor.Chara.GetCharaAsset().CharaDataAsset.armorData.enhancedArmorSPGauge, calcValue, enhancedData.enchancedApproach, isEnd);
						}
					}
					break;
				case ParamType.SKILL_ATK:
					if (place == CalcPlace.OnTrriger) {
						if (thisEnhancedType == EnhancedType.Ability) {
							SetCalcParamApproach(ref doActor.Chara.triggerAbilityEnhancedSkillAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
						} else if (thisEnhancedType == EnhancedType.Armor) {
							SetCalcParamApproach(ref doActor.Chara.triggerArmorEnhancedSkillAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
						} else {
							SetCalcParamApproach(ref doActor.Chara.triggerEnhancedSkillAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
						}
					} else {
						SetCalcParamApproach(ref doActor.Chara.modifierSkillAtk, (int)doActor.Chara.BaseAtk, calcValue, enhancedData.enchancedApproach, isEnd);
					}
					break;
				case ParamType.RECEIVE_WP:
					int receiveWp = doActor.Chara.ReceiveWp;
					SetCalcParamApproach(ref receiveWp, doActor.Chara.ReceiveWp, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.ReceiveWp = receiveWp;
					break;
				case ParamType.HATE:
					int hate = doActor.Chara.HateValue;
					SetCalcParamApproach(ref hate, doActor.Chara.HateValue, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.HateValue = hate;
					break;
				case ParamType.KNOCK_BACK_BLOCK_RATE:
					int blockRate = doActor.Chara.KnockBackBlockRate;
					SetCalcParamApproach(ref blockRate, doActor.Chara.KnockBackBlockRate, calcValue, enhancedData.enchancedApproach, isEnd);
					doActor.Chara.KnockBackBlockRate = blockRate;
					break;
			}
		}

		/// <summary>
		/// valueをcalcValue計算でカウントを加算.
		/// </summary>
		void SetCalcParamApproach(ref int value, int baseParam, int calcValue, EnhancedApproach approach, bool isEnd = false) {
			// Applying and undoing are exact inverses for Add, Sub, AddScale and SubScale when the
			// same baseParam and calcValue are passed. For example, AddScale 2 on base 100 adds
			// 200 and the end pass subtracts 200. Equal sets calcValue in both passes.
			if (!isEnd) {
				switch (approach) {
					case EnhancedApproach.Add:
						value = value + (calcValue);
						break;
					case EnhancedApproach.Sub:
						value = value - (calcValue);
						break;
					case EnhancedApproach.AddScale:
						// The product is plain int arithmetic, so a result beyond int range wraps.
						value = value + ((baseParam) * calcValue);
						break;
					case EnhancedApproach.SubScale:
						value = value - ((baseParam) * calcValue);
						break;
					case EnhancedApproach.Equal:
						value = calcValue;
						break;
				}
			} else {
				switch (approach) {
					case EnhancedApproach.Add:
						value = value - (calcValue);
						break;
					case EnhancedApproach.Sub:
						value = value + (calcValue);
						break;
					case EnhancedApproach.AddScale:
						value = value - ((baseParam) * calcValue);
						break;
					case EnhancedApproach.SubScale:
						value = value + ((baseParam) * calcValue);
						break;
					case EnhancedApproach.Equal:
						value = calcValue;
						break;
				}
			}
		}
	
		/// <summary>
		/// Charge and Defence each test one flag, so an actor both charging and guarding passes
		/// both but fails Normal.
		/// </summary>
		bool CheckStance(CharaActor actor, StanceType stance) {
			switch (stance) {
				case StanceType.Charge:
					return actor.Chara.charging;
				case StanceType.Defence:
					return actor.Chara.guarding;
				case StanceType.Normal:
					return !actor.Chara.charging && !actor.Chara.guarding;
			}
			// All, and any value outside the enum, pass.
			return true;
		}


	}
}
