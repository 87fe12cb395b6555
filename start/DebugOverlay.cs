using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The first scene's hidden debug overlay as its prefab holds it: DebugPanel (with the empty DebugWindow) under
    /// the canvas, an unlabeled button that opens and closes its Content, whose buttons open the prefs readout,
    /// the account switch, the parameter toggles and the purchase info, each a panel of its own; and the
    /// maintenance switch, DebugMaintenance, on an object of its own.
    /// </summary>
    public static class DebugOverlay
    {
        /// <summary>
        /// "path: components [-] [-> Method]" under the panel ("-": inactive until opened). The panel's field named
        /// as the object is set to it; a button's click, a toggle's change or a field's end of edit calls the method.
        /// </summary>
        private static readonly string[] Objects =
        {
            "DebugButton: Image Button -> Toggle",
            "Content: RectTransform - ", "Content/Memory: Image Button -> OnButtonMemory",
            "Content/PrefShow: Image Button -> OnButtonPrefShow", "Content/SetUserShow: Image Button -> OnButtonSetUser",
            "Content/SetParamShow: Image Button -> OnSetParamShow", "Content/PurchaseInfo: Image Button -> OnShowPurchaseInfo",
            "Content/Novel: Image Button -> OpenNovel", "Content/DeleteCache: Image Button -> DeleteLocalCache",
            "Content/DeleteMaster: Image Button -> DeleteMaster", "Content/FakeUserId: Image InputField -> SetUserMasterId",
            "memory: Text -",
            "Pref: RectTransform -", "Pref/prefTxt: Text", "Pref/Copy: Image Button -> OnButtonPrefCopy", "Pref/Hide: Image Button -> OnButtonPrefHide",
            "SetUser: RectTransform -", "SetUser/UserId: Image InputField", "SetUser/UUId: Image InputField",
            "SetUser/OK: Image Button -> OnSetUser", "SetUser/Close: Image Button -> OnSetUserClose",
            "SetParam: RectTransform -", "SetParam/PurchaseFaild: Image Toggle -> ChangeSetParam", "SetParam/PurchasePending: Image Toggle -> ChangeSetParam",
            "SetParam/RetryGetReceipt: Image Toggle -> ChangeSetParam", "SetParam/Close: Image Button -> OnSetParamHide",
            "PurcaseInfo: RectTransform -", "PurcaseInfo/purchaseInfo: Text", "PurcaseInfo/Copy: Image Button -> OnCopyPendingReceipt",
            "PurcaseInfo/Close: Image Button -> OnShowPurchaseInfo",
        };

        public static void Build(GameObject canvas)
        {
            var panelObject = new GameObject("DebugPanel");
            panelObject.transform.SetParent(canvas.transform, false);
            panelObject.AddComponent(typeof(DebugPanel).Assembly.GetType("DebugWindow"));
            DebugPanel panel = panelObject.AddComponent<DebugPanel>();
            foreach (string line in Objects)
            {
                string[] sides = line.Split(new[] { "->" }, StringSplitOptions.None);
                string[] words = sides[0].Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                GameObject go = Effects.Obj(panelObject.transform, words[0], words.Skip(1).Where(w => w != "-")
                    .Select(type => typeof(Image).Assembly.GetType("UnityEngine.UI." + type) ?? typeof(Image).Assembly.GetType("UnityEngine." + type)).ToArray());
                go.SetActive(!words.Contains("-"));
                FieldInfo field = typeof(DebugPanel).GetField(go.name);
                if (field != null)
                {
                    field.SetValue(panel, field.FieldType == typeof(GameObject) ? (object)go : go.GetComponent(field.FieldType));
                }
                if (sides.Length < 2)
                {
                    continue;
                }
                MethodInfo method = typeof(DebugPanel).GetMethod(sides[1].Trim());
                if (go.GetComponent<InputField>() != null)
                {
                    go.GetComponent<InputField>().onEndEdit.AddListener((UnityAction<string>)Delegate.CreateDelegate(typeof(UnityAction<string>), panel, method));
                    continue;
                }
                var call = (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), panel, method);
                if (go.GetComponent<Toggle>() != null)
                {
                    go.GetComponent<Toggle>().onValueChanged.AddListener(on => call());
                    continue;
                }
                go.GetComponent<Button>().onClick.AddListener(call);
            }
            Scenes.NewRoot("DebugMaintenance").AddComponent<DebugMaintenance>();
            Scenes.Register("Novel", BuildNovel);
        }

        // The novel test scene that the panel opens: the novel player as the scenario screen's prefab holds it, loading by
        // URL (a script the server stand-in's static pages hold: .../static/android/novel_test.json), with its test
        // loader's URL field, error text, Load and Restart buttons, and the music that the player stops.
        private static void BuildNovel()
        {
            Scenes.NewRoot("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            Scenes.NewRoot("EventSystem").AddComponent<EventSystem>();
            Scenes.NewRoot("Managers").AddComponent<Audio.SystemBgmAudioHandler>();
            GameObject canvas = Scenes.NewRoot("Canvas");
            canvas.AddComponent<Canvas>();
            var player = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ScenarioController.novelPlayerPrefab"), canvas.transform).GetComponent<DigitalNovelPlayer>();
            player.local = false;
            var test = Effects.Obj(canvas.transform, "LoadTest", typeof(DigitalNovelLoadTest)).GetComponent<DigitalNovelLoadTest>();
            test.dnp = player;
            test.text = player.URLInputField = Effects.Obj(test.transform, "URL", typeof(Image), typeof(InputField)).GetComponent<InputField>();
            test.errorText = player.ErrorText = Effects.Obj(test.transform, "Error", typeof(Text)).GetComponent<Text>();
            Effects.Obj(test.transform, "Load", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(test.Load);
            Effects.Obj(test.transform, "Restart", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(test.RestartScene);
        }
    }
}
