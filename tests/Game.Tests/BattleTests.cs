// The battles, run as a returning user runs them from home, through the quest confirmation's start.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class BattleTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void TheBattleLoadFetchesTheDecksLoadsTheStageAndShowsTheTips()
        {
            var user = Player.AtHome();
            int stamina = (int)user.Status["now_stamina"];
            Sortie.Begin(101);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.BattleLoad)));
            Assert.Contains("TipsText: ", Touchscreen.Screen());
            Assert.True(Sortie.Commands(), Touchscreen.Screen());
            // The stage scene replaced the first one; the party is the deck's three cards and the helper.
            Assert.Null(GameObject.Find("_GAMEUI"));
            Assert.True(Player.Shows("chapterName: 1-1 The Gate") && Player.Shows("waveCounter: 1/3") && Player.Shows("partyStatus 3/hpText"));
            Assert.Equal(stamina - 3, (int)user.Status["now_stamina"]);
            Assert.Equal(1, (int)user.InterruptedMission["current_wave_no"]);
            var enemies = Sortie.Scene.GetEnemyList();
            Console.WriteLine("target " + Sortie.Scene.GetTarget().Chara.name);
            Console.WriteLine(Touchscreen.Tap(enemies[0].Chara.name));
            Frames.Until(() => false, 1);
            Console.WriteLine("target " + Sortie.Scene.GetTarget().Chara.name);
            var cam = Sortie.Scene.GetActiveCamera().camera;
            Console.WriteLine("cam " + cam.transform.position + " " + cam.transform.rotation.eulerAngles + " active " + cam.gameObject.activeInHierarchy + " " + Screen.width + "x" + Screen.height);
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Camera>()) Console.WriteLine("camera " + c.name + " " + c.gameObject.activeInHierarchy + " " + c.transform.position);
            var col = enemies[1].Chara.GetComponentInChildren<Collider>();
            Console.WriteLine("enemy " + col.bounds + " layer " + col.gameObject.layer);
            var pt = cam.WorldToScreenPoint(col.bounds.center);
            Console.WriteLine("pt " + pt);
            foreach (var h in Physics.RaycastAll(cam.ScreenPointToRay(pt), 1000)) Console.WriteLine("hit " + h.collider.name + " " + h.distance + " " + h.collider.bounds);
            Console.WriteLine(Touchscreen.Tap(enemies[1].Chara.name));
            Frames.Until(() => false, 1);
            Console.WriteLine("target " + Sortie.Scene.GetTarget().Chara.name);
        }
    }
}
