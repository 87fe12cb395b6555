// The armaments' job, run as its users run it from the footer's hub: a recipe's materials and cost, the craft with its
// result popup, the next craft refused at the armament box's capacity; the fusion of the new armament into a base picked
// in the base picker (the base greyed among the materials), through its confirmation to its result.
using System;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class ArmamentTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        /// <summary>From home (or the armament screens) to the armament fusion with the level 3 shield as its base.</summary>
        internal static void OpenFusionOfTheShield()
        {
            Assert.Null(Touchscreen.Tap("Button 3"));
            Player.Await(() => Player.On(UIScene.Id.AddArmor));
            Assert.Null(Touchscreen.Tap("Fusion"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorFusion));
            Assert.Null(Touchscreen.Tap("mainCard"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorFusionSelectCard));
            Assert.Null(Touchscreen.Tap("AddArmorGridCard#5/Trigger"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorFusion) && Player.Shows("currentLevel: 3/11"));
        }

        [Fact]
        public void ACraftedArmamentFillsTheBoxThenFusesIntoABase()
        {
            var user = Player.AtHome(u => u.Status["enhanced_armament_max_number"] = 7);
            Assert.Null(Touchscreen.Tap("Button 3"));
            Player.Await(() => Player.On(UIScene.Id.AddArmor));
            Assert.Null(Touchscreen.Tap("Make"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorMake) && Player.Shows("EnhancedArmamentView#2/Title: Flame Lance"));
            Assert.Null(Touchscreen.Tap("EnhancedArmamentView#1"));
            Player.Await(() => Player.Shows("Craft_money: 500") && Player.Shows("ingredients 0/Quantity: x3 (9)") && Player.Shows("ingredients 0/Title: Alloy Plate"));
            Assert.Null(Touchscreen.Tap("CraftButton"));
            Assert.Null(Touchscreen.Tap("okButton"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorMakePopup) && Player.Shows("view/message: Short Blade"));
            Assert.Equal(7, user.EnhancedArmaments.Count);
            Assert.Null(Touchscreen.Tap("okButton"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorMake) && Player.Shows("ingredients 0/Quantity: x3 (6)"));

            // The box holds 7: the next craft is refused before it reaches the server.
            Assert.Null(Touchscreen.Tap("CraftButton"));
            Assert.Null(Touchscreen.Tap("okButton"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("強化外装数が最大を超えてしまうので"));
            Assert.Equal(7, user.EnhancedArmaments.Count);
            Assert.Null(Touchscreen.Tap("CloseBt"));

            OpenFusionOfTheShield();
            Assert.Null(Touchscreen.Tap("Materials"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorFusionSelectMaterial));
            Assert.Null(Touchscreen.Tap("AddArmorGridCard#1/Trigger"));
            Assert.Null(Touchscreen.Tap("AddArmorGridCard#3/Trigger"));
            Player.Await(() => Player.Shows("textSelectedCards: 1/10") && Player.Shows("textExp: 50"));
            Assert.Null(Touchscreen.Tap("Panel - AddArmorFusionSelectMaterial/OK"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorFusion) && Player.Shows("spendValue: 350"));
            Assert.Null(Touchscreen.Tap("startFusion"));
            Assert.Null(Touchscreen.Tap("okButton"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorFusionResult) && Player.Shows("exp: +50"));
            Assert.Equal(6, user.EnhancedArmaments.Count);
            Assert.Equal(350, (int)user.EnhancedArmaments.First(a => (int)a["user_equip_id"] == 5)["exp"]);
        }
    }
}
