using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The effect packages' sample scenes and iTween's, as their scenes hold them: each sample manager with its
    /// select screen (a button a card or mode), its effect, its result panel, its sample cards and sounds as blank
    /// placeholders and an audio source a sound; the sampler ("Sample") that opens them; iTween's moving and turning
    /// cubes. `dotnet run --project start -- SCENE` loads one instead of the first scene.
    /// </summary>
    public static class Samples
    {
        public static void Register()
        {
            Scenes.Register("AwakeningSample", () =>
            {
                var manager = Sample<Awakening.AwakeningSampleManager>("R", "SR", "SSR");
                manager.mainSceneInterface = Effects.Awakening(manager.transform);
                foreach (string card in new[] { "rCard", "srCard", "ssrCard" })
                {
                    Effects.Set(manager, card, new Awakening.AwakeningSampleManager.CardData { baseCard = Resources.Load<Texture2D>("Sample/" + card), awakeningCard = Resources.Load<Texture2D>("Sample/" + card + "Awakening") });
                }
            });
            Scenes.Register("RebirthSample", () =>
            {
                var manager = Sample<Rebirth.RebirthSampleManager>("Play");
                manager.mainSceneInterface = Effects.Rebirth(manager.transform);
                manager.reberthTexture = Resources.Load<Sprite>("Sample/reberthCard");
                manager.materialTexture = Resources.Load<Sprite>("Sample/materialCard");
            });
            Scenes.Register("CharaExtendSample", () =>
            {
                var manager = Sample<CharaExtend.CharaExtendSampleManager>("Play");
                manager.mainSceneInterface = Effects.Extend(manager.transform);
                manager.testExtend = manager.selectScene.gameObject.AddComponent<CharaExtend.TestExtend>();
                var sequence = Effects.Obj(manager.selectScene, "Sequence", typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
                sequence.options = Enum.GetNames(typeof(CharaExtend.ExtendInterface.SuccessFlag)).Select(n => new Dropdown.OptionData(n)).ToList();
                sequence.onValueChanged.AddListener(value => manager.testExtend.SequenceChange(sequence));
                var count = Effects.Obj(manager.selectScene, "Count", typeof(Slider)).GetComponent<Slider>();
                count.minValue = 1;
                count.maxValue = 10;
                count.onValueChanged.AddListener(value => manager.testExtend.CountChange(count));
                manager.baseCard = Resources.Load<Sprite>("Sample/baseCard");
                manager.materialCard = Resources.Load<Sprite>("Sample/materialCard");
            });
            Scenes.Register("Sample", () =>
            {
                GameObject canvas = Canvas();
                var sampler = Scenes.NewRoot("SampleManager").AddComponent<Priratix.SampleManager>();
                sampler.sampleManagerScene = Effects.Obj(canvas.transform, "Menu");
                foreach (string sample in new[] { "Gasha", "Awakening", "CharaExtend", "Rebirth" })
                {
                    Button(sampler.sampleManagerScene.transform, sample, sampler, "OnStart" + sample);
                }
                sampler.sampleUI = Effects.Obj(canvas.transform, "SampleUI");
                Button(sampler.sampleUI.transform, "Back", sampler, "OnBack");
            });
            Scenes.Register("iTweenSample", () =>
            {
                Scenes.NewRoot("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                Scenes.NewRoot("Moving Cube").AddComponent<MoveSample>();
                Scenes.NewRoot("Turning Cube").AddComponent<RotateSample>();
                Scenes.NewRoot("Info").AddComponent<SampleInfo>();
            });
        }

        // A sample manager's scene: camera, event system, a canvas with the select screen (a button a play mode,
        // calling OnPlay with its index when the manager's OnPlay takes one) and the result panel; the manager with
        // a blank sound and an audio source for each of its effect's sounds.
        private static T Sample<T>(params string[] plays) where T : MonoBehaviour
        {
            GameObject canvas = Canvas();
            T manager = Scenes.NewRoot(typeof(T).Name).AddComponent<T>();
            Transform select = Effects.Obj(canvas.transform, "Select").transform;
            Effects.Set(manager, "selectScene", select);
            Effects.Set(manager, "paramater", Effects.Obj(canvas.transform, "Parameter"));
            for (int i = 0; i < plays.Length; i++)
            {
                Button(select, plays[i], manager, "OnPlay", plays.Length > 1 ? new object[] { i } : null);
            }
            var sounds = (IList)typeof(T).GetField("seDataList").GetValue(manager);
            Type data = sounds.GetType().GetGenericArguments()[0];
            foreach (object sound in Enum.GetValues(data.GetField("audioParam").FieldType))
            {
                object entry = Activator.CreateInstance(data);
                data.GetField("audioParam").SetValue(entry, sound);
                data.GetField("clip").SetValue(entry, Resources.Load<AudioClip>("Sample/" + sound));
                sounds.Add(entry);
                manager.gameObject.AddComponent<AudioSource>();
            }
            return manager;
        }

        // The effect package's scenes keep their camera at a fixed aspect (IA.CameraAspectLockList, its own 4:3).
        private static GameObject Canvas()
        {
            Camera camera = Scenes.NewRoot("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            Effects.Set(camera.gameObject.AddComponent<IA.CameraAspectLockList>(), "lockCamera", new[] { camera });
            Scenes.NewRoot("EventSystem").AddComponent<EventSystem>();
            GameObject canvas = Scenes.NewRoot("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            return canvas;
        }

        // A labelled button whose click calls a method of the target.
        private static void Button(Transform parent, string name, object target, string method, object[] args = null)
        {
            GameObject button = Effects.Obj(parent, name, typeof(Image), typeof(Button));
            Effects.Obj(button.transform, "Text", typeof(Text)).GetComponent<Text>().text = name;
            button.GetComponent<Button>().onClick.AddListener(() => target.GetType().GetMethod(method).Invoke(target, args));
        }
    }
}
