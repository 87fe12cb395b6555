using System.Collections.Generic;
using Gasha;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>
    /// The gacha production's prefab, "GashaScene" in its bundle, as the game's Gasha code finds it: the interface and
    /// its manager; the 3D part, whose arrows wait for a swipe up (Gasha2DAnimationManager, GashaArrow) before the
    /// character's animation, which a tap skips (CharaActor, its animator and events receiver); the card reveal
    /// (GashaOutCardScene) with its five direction timings; one direction for each top rarity (GashaAnimSetting).
    /// The other references are filled blank.
    /// </summary>
    public static class GashaScene
    {
        public static GameObject Build()
        {
            GameObject root = Prefabs.NewRoot("GashaScene");
            GashaInterface face = root.AddComponent<GashaInterface>();
            GashaManager manager = root.AddComponent<GashaManager>();
            GashaAnimSetting setting = root.AddComponent<GashaAnimSetting>();
            foreach (int rarity in new[] { 1, 3, 5, 7 })
            {
                setting.rarityList.Add(new GashaAnimSetting.RarityDirection { thisRarity = rarity, directionTable = { new GashaAnimSetting.DirectionData { ratio = 100 } } });
            }

            GashaAnimScene anim = SceneTables.Child(root, "Anim3D").AddComponent<GashaAnimScene>();
            Gasha2DAnimationManager arrows = SceneTables.Child(anim.gameObject, "Anim2D").AddComponent<Gasha2DAnimationManager>();
            for (int i = 0; i < 4; i++)
            {
                arrows.swipeAnimationList.Add(SceneTables.Child(arrows.gameObject, "Arrow" + i, typeof(Animator), typeof(GashaArrow)).transform);
            }
            for (int i = 0; i < 3; i++)
            {
                arrows.cutinList.Add(SceneTables.Child(arrows.gameObject, "Cutin" + i, typeof(Animator)).transform);
            }
            GameObject model = SceneTables.Child(anim.gameObject, "Chara", typeof(Animator), typeof(GashaAnimEventsReceiver));
            GashaAnimEventsReceiver receiver = model.GetComponent<GashaAnimEventsReceiver>();
            receiver.extraObject = new GashaAnimEventsReceiver.ExtraObjects[0];
            receiver.branchParticles = new GashaAnimEventsReceiver.BranchParticles[0];
            SceneTables.Child(anim.gameObject, "Actor").AddComponent<CharaActor>().animator = model.GetComponent<Animator>();

            GashaOutCardScene reveal = SceneTables.Child(root, "OutCard").AddComponent<GashaOutCardScene>();
            reveal.directionData = new List<GashaOutCardScene.DirectionData>();
            float[][] times = { new[] { 0f, 0.5f }, new[] { 0.5f, 0.3f }, new[] { 0.8f, 0.3f }, new[] { 1f, 0.5f }, new[] { 1.5f, 1f } };
            for (int i = 0; i < times.Length; i++)
            {
                reveal.directionData.Add(new GashaOutCardScene.DirectionData { directionObject = (GashaOutCardScene.DirectionObject)i, timeStart = times[i][0], timeRange = times[i][1] });
            }

            manager.gashaAnimSetting = setting;
            manager.part3dAnim = anim;
            manager.partOutCard = reveal;
            face.gashaManager = manager;
            return root;
        }
    }
}
