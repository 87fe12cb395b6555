// The rules the battles rest on, on the characters of a battle started from home (the quest 1-1's first wave: two Scout
// Drones, HP 40, ATK 150, DEF 20, VEL 50, waits 220 and 20, growing 100‰ a level past the first; the party's cards and
// skills from the masters): enemy stats by level, damage and gauges, attribute chains, ailments and skills; a win's
// mission tasks judged; and the resume snapshot's save and load.
using System;
using System.Collections.Generic;
using System.Linq;
using Battle.TBC;
using MelnoZa;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class BattleRulesTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        // The first wave's enemies by level, and the party.
        private static List<CharaActor> Wave(out List<CharaActor> party)
        {
            Player.AtHome();
            Sortie.Begin(101);
            Assert.True(Sortie.Commands(60), UnityEngine.StandIn.Touchscreen.Screen());
            party = Sortie.Scene.GetPlayerList();
            return Sortie.Scene.GetEnemyList().OrderBy(e => e.Chara.GetCharaAsset().CharaDataAsset.level).ToList();
        }

        [Fact]
        public void EnemyStatsGrowByLevelAndDamageAndGaugesFollowTheirFormulas()
        {
            List<CharaActor> party;
            var enemies = Wave(out party);
            BattleCharacter a = enemies[0].Chara, b = enemies[1].Chara;
            Assert.Equal(new[] { 40f, 150f, 20f, 50f }, new[] { a.BaseMaxHP, a.BaseAtk, a.BaseDef, a.BaseVel });
            Assert.Equal(new[] { 44f, 165f, 22f, 55f }, new[] { b.BaseMaxHP, b.BaseAtk, b.BaseDef, b.BaseVel });
            // Damage: (ATK × (1 + attribute + charge) − DEF × (1 + guard)) × 0.3, rounded, at least 1 (no dispersion here).
            GameUtils.DISPERSION_COEFF_MIN = GameUtils.DISPERSION_COEFF_MAX = 1;
            try
            {
                var victim = b.GetCharaAsset().CharaDataAsset;
                Func<int, float> hit = attribute => { victim.attributeId = attribute; return a.CalculateDamage(ref b); };
                Assert.Equal(38, hit(4));   // the same attribute: (150 − 22) × 0.3
                Assert.Equal(38, b.ReceiveDam);
                Assert.Equal(47, hit(3));   // weak to the attacker's: ATK × 1.2
                Assert.Equal(29, hit(2));   // strong against it: ATK × 0.8
                Assert.Equal(38, hit(1));   // balance: neither
                b.guarding = true;
                Assert.Equal(36, hit(4));   // DEF × 1.3
                b.guarding = false;
                a.charging = true;
                Assert.Equal(52, hit(4));   // ATK × 1.3
                a.charging = false;
                b.modifierDef = 500;
                Assert.Equal(1, hit(4));
                b.modifierDef = 0;
            }
            finally
            {
                GameUtils.DISPERSION_COEFF_MIN = 0.99f;
                GameUtils.DISPERSION_COEFF_MAX = 1.01f;
            }
            // The wait gauge an action adds: its wait less VEL/3000 of it, times the chain's WP cut; the knock-back.
            a.CalculateWP(BattleCharacter.WPCalcType.Attack);
            Assert.Equal(216, a.ReceiveWp);
            a.CalculateWP(BattleCharacter.WPCalcType.Defence);
            Assert.Equal(98, a.ReceiveWp);
            a.contiguousSelfSubWP = 0.9f;
            a.CalculateWP(BattleCharacter.WPCalcType.Attack);
            Assert.Equal(195, a.ReceiveWp);
            a.CalculateNockBack(ref b);
            Assert.Equal(20, b.ReceiveWp);
            a.contiguousTargetAddWP = 0.1f;
            a.CalculateNockBack(ref b);
            Assert.Equal(22, b.ReceiveWp);
            // The special gauge: 3 an attack (times the support chain's), 5 a guarded hit or a kill, up to 100.
            BattleCharacter p = party[0].Chara;
            p.SP = 0;
            p.AddSp(BattleCharacter.SPCalcType.AttackNormal);
            p.contiguousTargetAddSP = 2;
            p.AddSp(BattleCharacter.SPCalcType.AttackNormal);
            p.AddSp(BattleCharacter.SPCalcType.DamageGuard);
            Assert.Equal(14, p.SP);
            p.SP = 98;
            p.AddSp(BattleCharacter.SPCalcType.Destroy);
            Assert.Equal(100, p.SP);
        }

        [Fact]
        public void ChainsAilmentsAndSkillsChangeTheCharactersAsTheDataSays()
        {
            List<CharaActor> party;
            var enemies = Wave(out party);
            BattleScene scene = Sortie.Scene;
            party.ForEach(p => p.Chara.RestEnhancedModifire());
            Func<int, CharaActor> of = attribute => party.First(p => p.Chara.AttributeID == attribute);
            CharaActor balance = of(1), attack = of(2), defence = of(3);
            // Chains: a second attack raises the WP push; the same attribute twice its own bonus (attack: ATK up); another
            // attribute starts the attribute chain again; balance carries the one before on (defence: the target's DEF down).
            var chain = scene.contiguousManager;
            chain.Reset();
            chain.SetAttack(attack);
            Assert.False(chain.IsChain());
            chain.SetAttack(attack);
            Assert.True(chain.IsChainAttribute());
            Assert.Equal(1.05f, attack.Chara.contiguousSelfAddATK);
            Assert.Equal(0.05f, attack.Chara.contiguousTargetAddWP, 3);
            chain.SetAttack(defence);
            Assert.True(chain.IsChain() && !chain.IsChainAttribute());
            Assert.Equal(1f, defence.Chara.contiguousTargetSubDEF);
            Assert.Equal(0.1f, defence.Chara.contiguousTargetAddWP, 3);
            chain.SetAttack(balance);
            Assert.True(chain.IsChainAttribute());
            Assert.Equal(0.95f, balance.Chara.contiguousTargetSubDEF);
            // Ailments (the abnormal master): paralysis, once however often given, stops x% of turns; poison takes x% of the
            // max HP at each turn's end.
            var jams = scene.battleJamManager;
            CharaActor paralysed = enemies[0], poisoned = enemies[1];
            jams.AddJamData(paralysed, 1);
            jams.AddJamData(paralysed, 1);
            BattleJamData palsy = paralysed.GetBattleJamList().Single();
            Assert.Equal(50, palsy.xValue);
            Func<int, int> stopped = x =>
            {
                palsy.xValue = x;
                return Enumerable.Range(0, 1000).Count(i => { paralysed.ApplyBattleJam(BattleJamManager.JamApplyScene.StartTurn); return paralysed.Chara.Palsy; });
            };
            Assert.Equal(0, stopped(0));
            Assert.Equal(1000, stopped(100));
            Assert.InRange(stopped(50), 400, 600);
            BattleJamData poison = jams.GetBattleJamDataBase(2);
            poison.xValue = 5;
            poisoned.Chara.ReceiveDam = 0;
            jams.Apply(BattleJamManager.JamApplyScene.EndTurn, poisoned, poison);
            Assert.Equal(2, poisoned.Chara.ReceiveDam);
            // Skills (the card skill master): Iron Wall raises the party's DEF by half for 3 turns; Charge Slash hits at 150%.
            var skills = scene.battleSkillManager;
            Assert.Equal((int)BattleSkillManager.EffectSkillID.DefUp, attack.Chara.SkillEffectiveId);
            skills.PlaySkill(attack, party);
            Assert.Equal(party.Select(p => (int)Math.Round(p.Chara.BaseDef / 2)), party.Select(p => p.Chara.triggerEnhancedDef));
            for (int turn = 1; turn <= 3; turn++)
            {
                Assert.NotEqual(0, party[0].Chara.triggerEnhancedDef);
                attack.CheckEnhancedSkill(turn);
            }
            Assert.All(party, p => Assert.Equal(0, p.Chara.triggerEnhancedDef));
            Assert.True(skills.PlaySkill(balance, enemies.Take(1).ToList()));
            Assert.Equal((int)Math.Round(balance.Chara.BaseAtk * 1.5f) - (int)balance.Chara.BaseAtk, balance.Chara.modifierSkillAtk);
        }

        [Fact]
        public void AnEnemyAimsByItsThinkTypeAtALivingMostHatedMember()
        {
            List<CharaActor> party;
            CharaActor enemy = Wave(out party)[0];
            // Think type HP lowest: the member with the least HP left, whatever the draw.
            enemy.Chara.GetCharaAsset().EnemyDataAsset.actionTypeId = (int)BattleThinkActionTypeCheck.ThinkId.HPMin;
            party.ForEach(p => { p.Chara.HateValue = 0; p.Chara.HP = p.Chara.MaxHP; });
            party[1].Chara.HP = 1;
            Assert.All(Enumerable.Range(0, 20), i => Assert.Same(party[1], BattleThinkActionTypeCheck.GetTarget(enemy, party)));
            // The most hated member down: a member still standing is aimed at.
            party[1].Chara.HateValue = 100;
            party[1].Chara.HP = 0;
            Assert.All(Enumerable.Range(0, 20), i => Assert.True(BattleThinkActionTypeCheck.GetTarget(enemy, party)?.Chara.HP > 0));
        }

        [Fact]
        public void AWinsMissionTasksAreJudgedFromItsTurnsAndItsParty()
        {
            List<CharaActor> party;
            Wave(out party);
            // The stand-in's task types: 1 every enemy defeated, 2 within the value's turns, 3 every member alive.
            Func<bool[], List<BattleExchangeData.MissionTask>> tasks = cleared => new[] { 1, 2, 2, 3 }.Select((type, i) =>
                new BattleExchangeData.MissionTask { missionTaskId = type, missionTaskValue = 10, isMissionClear = cleared[i] }).ToList();
            var judge = MissionTaskManager.Instance;
            judge.turnCount = 10;
            var met = tasks(new bool[4]);
            judge.CheckMission(met, party);
            Assert.True(met.All(t => t.isMissionClear));
            // Past the turns and a member down: those tasks stay open, unless the host gave them cleared.
            judge.turnCount = 11;
            party[1].Chara.HP = 0;
            var missed = tasks(new[] { false, false, true, false });
            judge.CheckMission(missed, party);
            Assert.Equal(new[] { true, false, true, false }, missed.Select(t => t.isMissionClear));
        }

        [Fact]
        public void TheResumeSnapshotLoadsWhatItSaved()
        {
            var saved = new ExchangeRecoveryData { waveType = ExchangeRecoveryData.WaveType.Continue };
            var friend = saved.exchangeRecovery;
            friend.userDeckNumber = 2;
            friend.useFriend = friend.useSkill = friend.useFriendArmor = friend.useJamData = true;
            friend.friend_friendUserId = 9006;
            friend.friend_charaData_hp = 650;
            friend.friend_skillLevel = 3;
            friend.friend_Armor.enhancedArmorJamId = 1;
            friend.friend_Armor.subArmorList.Add(new BattleExchangeData.ArmorData.SubArmor { subArmorId = 4, subArmorValue = 10 });
            friend.friendJamMasterData.Add(new BattleJamManager.JamBaseData(1, 8, 50, 0, 2));
            saved.stageRecovery.waveCount = 2;
            saved.stageRecovery.turnCount = 7;
            saved.stageRecovery.battleItem.Add(new BattleItemData(2, 7, 1));
            var player = new ExchangeRecoveryData.PlayerChara { currentHp = 851, currentSp = 14, usePlayArmor = true };
            player.jamList.Add(new ExchangeRecoveryData.JamData { jamId = 2, currentTurn = 1 });
            var buff = new ExchangeRecoveryData.SkillBuff { currentTurn = 1 };
            buff.targes.Add(new ExchangeRecoveryData.SkillBuff.SkillTarget { isEnemy = true, idx = 1 });
            player.skillBuffList.Add(buff);
            saved.playerCharaRecovery.Add(player);
            saved.enemyRecovery.Add(new ExchangeRecoveryData.Enemy { currentHp = 30, currentWp = 120, isGuard = true, skillCurrentChargeCount = 1 });

            string blob = saved.Save();
            var loaded = new ExchangeRecoveryData();
            loaded.Load(blob);
            Assert.Equal(blob, loaded.Save());
            Assert.Equal(ExchangeRecoveryData.WaveType.Continue, loaded.waveType);
            Assert.Equal(new[] { 9006, 650, 3, 10 }, new[] { loaded.exchangeRecovery.friend_friendUserId, loaded.exchangeRecovery.friend_charaData_hp,
                                                            loaded.exchangeRecovery.friend_skillLevel, loaded.exchangeRecovery.friend_Armor.subArmorList[0].subArmorValue });
            BattleItemData item = loaded.GetStage().battleItem.Single();
            Assert.Equal(new[] { 2, 7, 1 }, new[] { item.Count, item.ItemTypeId, item.ItemId });
            Assert.Equal(2, loaded.playerCharaRecovery[0].jamList[0].jamId);
            Assert.True(loaded.playerCharaRecovery[0].skillBuffList[0].targes[0].isEnemy);
            Assert.Equal(120, loaded.enemyRecovery[0].currentWp);
            // A battle's start keeps the deck and the helper alone.
            saved.InitialBattleStart(friend);
            loaded.Load(saved.Save());
            Assert.Equal(ExchangeRecoveryData.WaveType.BattleStart, loaded.waveType);
            Assert.Equal(2, loaded.exchangeRecovery.userDeckNumber);
        }
    }
}
