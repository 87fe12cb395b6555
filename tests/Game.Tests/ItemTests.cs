// The items job, run as a returning user runs it from the menu's items: the item list, an AE recovery item used (then
// refused while AE is full), an item that is not used this way; the sale of two items in chosen quantities, with the
// quantity popup's price, the confirmation's total and the money it brings.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so these tests never share the
    /// engine loop with another test at the same time.
    /// </summary>
    [Collection("EngineLoop")]
    public class ItemTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and calls Dispose after it, so the server is
        /// stopped after every test.
        /// </summary>
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        /// <summary>
        /// Reads the user's held count straight from the server's item list, matched on both item
        /// type and masters id. First throws if no entry matches, so the item must be in the list
        /// even at zero.
        /// </summary>
        private static int Held(User user, int type, int mastersId)
        {
            return (int)user.Items.First(i => (int)i["item_type_masters_id"] == type && (int)i["masters_id"] == mastersId)["possession_number"];
        }

        /// <summary>
        /// Uses one item and waits for its answer text. The answer comes in a PopupMessage closed
        /// by OkBt, or in another popup closed by CloseBt. Waiting for ItemOverview at the end lets
        /// the next call start from the list again.
        /// </summary>
        private static void Use(string row, string answer)
        {
            Assert.Null(Touchscreen.Tap(row));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemUseConf)));
            Assert.Null(Touchscreen.Tap("Panel - ItemUseConf/OK"));
            Assert.True(Frames.Until(() => Player.Shows(answer)), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap(Player.On(UIScene.Id.PopupMessage) ? "OkBt" : "CloseBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemOverview)));
        }

        /// <summary>
        /// Leaves the quantity popup open after picking the count, so the caller can check its
        /// price before tapping OK.
        /// </summary>
        private static void Choose(string row, string count)
        {
            Assert.Null(Touchscreen.Tap(row));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupSelectItem)));
            Assert.Null(Touchscreen.Type("drop", count));
        }

        [Fact]
        public void ItemsAreUsedForStaminaAndSoldInChosenQuantities()
        {
            // With AE at 3, the full recovery brings it to 23, and the second use then finds it
            // full.
            User user = Player.AtHome(u => u.Status["now_stamina"] = 3);
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("Panel - Menu/ItemTop"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemTop)));
            Assert.Null(Touchscreen.Tap("Panel - ItemTop/ItemOverview"));
            Assert.True(Frames.Until(() => Player.Shows("itemTemplate#1/label: AE Recovery ×2") && Player.Shows("itemTemplate#3/label: Training Data S ×5")));

            Use("itemTemplate#1", "総ＡＥ量の100%を回復しました");
            Assert.Equal(23, (int)user.Status["now_stamina"]);
            Assert.Equal(1, Held(user, 6, 1));
            Assert.True(Frames.Until(() => Player.Shows("itemTemplate#1/label: AE Recovery ×1") && Player.Shows("aeCurrent: 23")));
            // The refused use takes nothing: the held count stays at 1.
            Use("itemTemplate#1", "AEが最大のため、回復できませんでした。");
            Assert.Equal(1, Held(user, 6, 1));
            Use("itemTemplate#3", "使用できないアイテムです");

            Assert.Null(Touchscreen.Tap("Panel - ItemOverview/ItemTop"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemTop)));
            Assert.Null(Touchscreen.Tap("Panel - ItemTop/ItemSell"));
            // The second row's price is awaited so that the list is loaded before a row is tapped.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemSell) && Player.Shows("ItemSellListItem#2/price_: 50 LC")));
            Choose("ItemSellListItem#1", "3");
            // Up to every one held, at 10 LC each.
            Assert.Equal(6, GameObject.Find("drop_mana/drop").GetComponent<Dropdown>().options.Count);
            Assert.Contains("PopupSelectItem/view/item_value: 30", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Panel - PopupSelectItem/OK"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemSell) && Player.Shows("ItemSellListItem#1/sell_value_: 3")));
            Choose("ItemSellListItem#2", "2");
            Assert.Null(Touchscreen.Tap("Panel - PopupSelectItem/OK"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemSell)));
            Assert.Null(Touchscreen.Tap("Sell"));
            // 3 at 10 LC plus 2 at 50 LC gives 30 + 100 = 130.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemSellConfirm) && Player.Shows("view/total_price: 130")));
            // The money is unchanged at the confirmation; the sale only takes place on its OK.
            Assert.Equal(10000, (int)user.Status["money"]);
            Assert.Null(Touchscreen.Tap("Panel - ItemSellConfirm/OK"));
            // 10000 + 130 = 10130, on screen and on the server.
            Assert.True(Frames.Until(() => Player.Shows("アイテムを売却して、\\n130 LC獲得しました") && Player.Shows("coins: 10130")));
            Assert.Equal(10130, (int)user.Status["money"]);
            // 5 held minus 3 sold leaves 2, and the 2 held of the second kind are all sold.
            Assert.Equal(2, Held(user, 7, 1));
            Assert.Equal(0, Held(user, 7, 2));
            Assert.Null(Touchscreen.Tap("CloseBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ItemSell) && Player.Shows("ItemSellListItem/count_: ×2")));
        }
    }
}
