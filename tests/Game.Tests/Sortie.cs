// A quest battle started as its player starts it: from home through the quest list, a helper and the quest
// confirmation's start button to the battle load; and the battle's state as the tests read it.
using System.Collections.Generic;
using System.Linq;
using MelnoZa;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public static class Sortie
    {
        /// <summary>
        /// From home, the mission of that id (on the quest list's tab of that name) with the helper listed at that place
        /// (friends first), on to the battle load.
        /// </summary>
        public static void Begin(int missionId, int helper = 1, string tab = null)
        {
            Assert.Null(Touchscreen.Tap("MainQuestSelection"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection) && Object.FindObjectsOfType<ChapterElement>().Length > 0));
            if (tab != null)
            {
                Assert.Null(Touchscreen.Tap(tab));
            }
            Assert.True(Frames.Until(() => Object.FindObjectsOfType<ChapterElement>().Any(e => e.model.id == missionId)));
            Assert.Null(Touchscreen.Tap(PathOf(Object.FindObjectsOfType<ChapterElement>().Single(e => e.model.id == missionId).transform)));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendSelect) && Player.Shows("FriendSelectCardView")));
            Assert.Null(Touchscreen.Tap("FriendSelectCardView#" + helper));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.QuestConfirmation)));
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
        }

        /// <summary>A tap on home's button of the event of that type.</summary>
        public static void OpenEvent(int type)
        {
            var button = Object.FindObjectsOfType<EventButtonController>().Single(b => (int)typeof(EventButtonController)
                .GetField("eventTypeMastersId_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b) == type);
            Assert.Null(Touchscreen.Tap(PathOf(button.transform)));
        }

        // An object's path as the screen shows it, active twins numbered.
        private static string PathOf(Transform t)
        {
            var twins = t.parent == null ? new List<Transform> { t } : t.parent.Cast<Transform>().Where(c => c.name == t.name && c.gameObject.activeInHierarchy).ToList();
            string name = twins.Count > 1 ? t.name + "#" + (twins.IndexOf(t) + 1) : t.name;
            return t.parent == null ? name : PathOf(t.parent) + "/" + name;
        }

        public static BattleScene Scene
        {
            get { return Object.FindObjectOfType<BattleScene>(); }
        }

        /// <summary>The normal attack whenever the command buttons wait, until the condition holds.</summary>
        public static bool Fight(System.Func<bool> until, double seconds = 120)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!until())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                if (Frames.Until(() => until() || (Scene != null && Scene.IsWait() && !Scene.IsCommandOff()), 5) && !until())
                {
                    Touchscreen.Tap("attackButton");
                }
            }
            return true;
        }

        public static bool Interactable(string button)
        {
            GameObject go = GameObject.Find(button);
            return go != null && go.GetComponent<UnityEngine.UI.Button>().interactable;
        }

        /// <summary>Until the command buttons wait for the player's choice.</summary>
        public static bool Commands(double seconds = 30)
        {
            return Frames.Until(() => Scene != null && Scene.IsWait() && !Scene.IsCommandOff(), seconds);
        }
    }
}
