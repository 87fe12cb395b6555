// A quest battle started as its player starts it: from home through the quest list, a helper and the quest
// confirmation's start button to the battle load; and the battle's state as the tests read it.
using System.Linq;
using MelnoZa;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public static class Sortie
    {
        /// <summary>From home, the mission of that id with the first helper listed, on to the battle load.</summary>
        public static void Begin(int missionId)
        {
            Assert.Null(Touchscreen.Tap("MainQuestSelection"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection) && Object.FindObjectsOfType<ChapterElement>().Any(e => e.model.id == missionId)));
            ChapterElement chapter = Object.FindObjectsOfType<ChapterElement>().Single(e => e.model.id == missionId);
            var twins = chapter.transform.parent.Cast<Transform>().Where(t => t.name == chapter.name && t.gameObject.activeInHierarchy).ToList();
            Assert.Null(Touchscreen.Tap(chapter.name + "#" + (twins.IndexOf(chapter.transform) + 1)));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendSelect) && Player.Shows("FriendSelectCardView")));
            Assert.Null(Touchscreen.Tap("FriendSelectCardView#1"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.QuestConfirmation)));
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
        }

        public static BattleScene Scene
        {
            get { return Object.FindObjectOfType<BattleScene>(); }
        }

        /// <summary>Until the command buttons wait for the player's choice.</summary>
        public static bool Commands(double seconds = 30)
        {
            return Frames.Until(() => Scene != null && Scene.IsWait() && !Scene.IsCommandOff(), seconds);
        }
    }
}
