// The rules the novel player rests on: each command of a script becomes its event at its time and with its
// length; an event ends when its own time has run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FullSerializer;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Uses the shared collection because it resets and runs the same engine loop as the other
    /// tests.
    /// </summary>
    [Collection("EngineLoop")]
    public class NovelRulesTests
    {
        /// <summary>
        /// Makes count objects, named after T plus an index, each with an Image and a Text, and
        /// adds T to each.
        /// </summary>
        private static T[] Made<T>(int count) where T : Component
        {
            return Enumerable.Range(0, count).Select(i => new GameObject(typeof(T).Name + i, typeof(Image), typeof(Text)).AddComponent<T>()).ToArray();
        }

        /// <summary>
        /// Parses one command with 4 images, 3 dialogues and 3 audio slots. It passes no shake
        /// boxes unless given, and a null player and nameplate, which the commands tested here do
        /// not need.
        /// </summary>
        private static Event Parse(string json, Event.ShakeBox[] boxes = null, NovelImage[] images = null)
        {
            return Event.Parse(fsJsonParser.Parse(json), images ?? Made<NovelImage>(4), Made<NovelDialogue>(3), Made<NovelAudio>(3),
                               boxes ?? new Event.ShakeBox[0], null, null);
        }

        [Fact]
        public void EachCommandOfTheShippedScriptBecomesItsEventAtItsTimeWithItsLength()
        {
            EngineLoop.Reset();
            // The script is read from the shipped data copied next to the test binaries.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServerData", "cdn", "bundles", "adv_main_001_op", "main_001_op.json");
            List<fsData> commands = fsJsonParser.Parse(File.ReadAllText(file)).AsDictionary["cmds"].AsList;
            var player = new GameObject("player").AddComponent<DigitalNovelPlayer>();
            player.logOrigin = new GameObject("log").AddComponent<NovelLog>();
            var whole = new GameObject("whole", typeof(RectTransform)).transform;
            // There is one box per shake target, and only the main container gets a real
            // transform.
            var boxes = new[] { Event.EShakeBox.MainContainer, Event.EShakeBox.Image, Event.EShakeBox.Text }
                .Select(t => new Event.ShakeBox { type = t, box = t == Event.EShakeBox.MainContainer ? whole : null }).ToArray();
            // The expected event type and length for each command. ShowImg's NaN is never
            // compared, because its length comes from its own transition. ShowDlg has no
            // time-based end. ButtonsIn and ButtonsOut share one type.
            var expected = new Dictionary<string, KeyValuePair<Type, float>>
            {
                { "ShowImg", new KeyValuePair<Type, float>(typeof(ShowImgEvent), float.NaN) }, { "HideImg", new KeyValuePair<Type, float>(typeof(HideImgEvent), 0f) },
                { "MoveImg", new KeyValuePair<Type, float>(typeof(MoveImgEvent), 0.5f) }, { "ScaleImg", new KeyValuePair<Type, float>(typeof(ScaleImgEvent), 0.5f) },
                { "ChangeImg", new KeyValuePair<Type, float>(typeof(ChangeImgEvent), 1f) }, { "ShowDlg", new KeyValuePair<Type, float>(typeof(ShowDlgEvent), float.PositiveInfinity) },
                { "WaitClick", new KeyValuePair<Type, float>(typeof(WaitForClickEvent), 0.001f) }, { "PlaySound", new KeyValuePair<Type, float>(typeof(PlaySoundEvent), 0f) },
                { "StopSound", new KeyValuePair<Type, float>(typeof(StopSoundEvent), 0f) }, { "ChangeVolume", new KeyValuePair<Type, float>(typeof(FadeToEvent), 0.5f) },
                { "Shake", new KeyValuePair<Type, float>(typeof(ShakeEvent), 0.5f) }, { "SetBgColor", new KeyValuePair<Type, float>(typeof(SetBGColorEvent), 0.5f) },
                { "Fade", new KeyValuePair<Type, float>(typeof(FadeEvent), 0.3f) }, { "ButtonsIn", new KeyValuePair<Type, float>(typeof(ButtonsEvent), 2f) },
                { "ButtonsOut", new KeyValuePair<Type, float>(typeof(ButtonsEvent), 2f) }, { "Marker", new KeyValuePair<Type, float>(typeof(MarkerEvent), 0f) },
            };
            foreach (fsData command in commands)
            {
                var map = command.AsDictionary;
                string name = map["cmd"].AsString;
                // Each command gets fresh image, dialogue and audio objects, so no event sees
                // another's state.
                Event e = Event.Parse(command, Made<NovelImage>(4), Made<NovelDialogue>(3), Made<NovelAudio>(3), boxes, player, new GameObject("name").AddComponent<Text>());
                Assert.IsType(expected[name].Key, e);
                // The timestamp is compared after narrowing it to float, as the event stores it.
                Assert.Equal((float)map["timestamp"].AsDouble, e.timestamp);
                float length = name == "ShowImg" ? (float)map["transition"].AsDictionary["duration"].AsDouble : expected[name].Value;
                Assert.Equal(length, e.duration);
            }
            // The script uses exactly the commands in the table, so a new command in it fails here
            // until it is added.
            Assert.Equal(expected.Keys.OrderBy(k => k), commands.Select(c => c.AsDictionary["cmd"].AsString).Distinct().OrderBy(k => k));
            // A shake with box "both" targets the main container's transform.
            Assert.Same(whole, ((ShakeEvent)Parse("{\"cmd\":\"Shake\",\"timestamp\":1,\"strength\":5,\"box\":\"both\",\"duration\":1}", boxes)).target);
            UnityEngine.Object.Destroy(player.gameObject);
        }

        [Fact]
        public void AnEventEndsWhenItsOwnTimeHasRunAndAScrollingBackgroundMovesAtItsSpeed()
        {
            EngineLoop.Reset();
            // ChangeImg lasts 1 second and HideImg 0, as in the table above.
            Event change = Parse("{\"cmd\":\"ChangeImg\",\"timestamp\":0,\"id\":0,\"next\":1}");
            Event hide = Parse("{\"cmd\":\"HideImg\",\"timestamp\":0,\"img\":2}");
            NovelImage[] images = Made<NovelImage>(4);
            // The scroll gets its own images so that its material offset can be read afterwards.
            Event scroll = Parse("{\"cmd\":\"MoveUV\",\"timestamp\":0,\"img\":3,\"speedX\":0.5,\"speedY\":0}", null, images);
            foreach (Event e in new[] { change, hide, scroll })
            {
                // Set by hand here, in place of the player starting the events.
                e.active = true;
            }
            // A length of 0 ends on the very first step, however short.
            hide.Update(0.03f);
            Assert.False(hide.active);
            // 30 steps of 0.03 come to 0.9 seconds, still inside ChangeImg's 1 second.
            for (int i = 0; i < 30; i++)
            {
                change.Update(0.03f);
                scroll.Update(0.03f);
            }
            Assert.True(change.active);
            // 0.2 more brings it to 1.1 seconds, past its length, so it ends.
            change.Update(0.2f);
            Assert.False(change.active);
            // The background scrolls at its speed for as long as it runs: 0.5 a second, at 0.87 seconds on its last step.
            Assert.Equal(0.435f, images[3].GetComponent<Image>().material.GetTextureOffset("_MainTex").x, 3);
        }
    }
}
