// A tap on a first-commit component's button through the touchscreen stand-in: the button's click reaches
// the game's own handler, and the Text it sets is read back from the screen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class TouchscreenTests
    {
        [Fact]
        public void TapOnTheSortButtonShowsTheNextParameter()
        {
            EngineLoop.Reset();
            // The sound handler object exists before the first click reaches the game's handler.
            new GameObject("Sounds").AddComponent<Audio.SystemSeAudioHandler>();
            var button = new GameObject("Sort", typeof(Image), typeof(Button));
            var changer = button.AddComponent<ParamChanger>();
            changer.stringText = new GameObject("Label", typeof(Text)).GetComponent<Text>();
            changer.stringText.transform.SetParent(button.transform, false);
            changer.changeImage = button.AddComponent<ParamChangerImage>();
            // Each tap moves to the next entry: the first tap shows "Lv" and the second "ATK",
            // after which GetParmType returns Atk.
            changer.changeImage.data = new List<ParamChangerImage.Data> {
                new ParamChangerImage.Data { type = ParamChanger.ParamType.Level, text = "Lv" },
                new ParamChangerImage.Data { type = ParamChanger.ParamType.Atk, text = "ATK" },
            };
            // The button is built in code, so its click has to be wired to OnChange by hand.
            button.GetComponent<Button>().onClick.AddListener(changer.OnChange);
            // One frame runs so the new objects are live before the first tap.
            EngineLoop.Frame();

            Assert.Null(Touchscreen.Tap("Sort"));
            Assert.Contains("Sort/Label: Lv", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Sort"));
            Assert.Contains("Sort/Label: ATK", Touchscreen.Screen());
            Assert.Equal(ParamChanger.ParamType.Atk, changer.GetParmType());
        }
    }
}
