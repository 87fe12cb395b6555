/*
 * Turns a scene's text tables into objects, components and references, using reflection over the
 * game's and Unity's UI assemblies. RegisterTemplates only registers prefab builders, so a
 * template is built later through Template and Build. AddParts must run before the screens'
 * references are filled, and Dress after, because Dress links, replaces and reads objects that the
 * fill has set. Dress applies the tables in a fixed order: lists, moves, inner parts, links,
 * deeper parts, popup buttons, clicks, toggle groups, then the remaining tables and input popups.
 * The static helpers (At, Made, Build, Child, Call, Engine, Game) are shared with PrefabClick and
 * the prefab builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The tables of a scene that the start builds as data (MainScene, TutorialScene), and the code that applies them
    /// to its screens: each table's lines are described where MainScene declares its own. Paths start at a screen's
    /// name ("Id/..." is the object "Panel - Id" under the screens' object) or at another object under it (a bar).
    /// </summary>
    internal sealed class SceneTables
    {
        /// <summary>
        /// Each table defaults to an empty array, so a scene that sets none of it skips that step.
        /// Each entry is one text line that its step parses.
        /// </summary>
        public string[] Templates = { }, Parts = { }, Within = { }, Inside = { }, QuestTabs = { }, Links = { }, Lists = { },
            PopupButtons = { }, Clicks = { }, ToggleGroups = { }, Unpressable = { }, EffectPrefabs = { }, ArtArrays = { }, Sliders = { }, Texts = { };

        /// <summary>Registers the prefabs of the Templates table (a prefab is built when first asked for).</summary>
        public void RegisterTemplates()
        {
            // A Templates line is "key key ...: body", and every key before the first colon
            // registers the same body.
            foreach (string line in Templates)
            {
                // Every line needs a colon: with none, IndexOf gives -1 and Substring(0, -1)
                // throws.
                int colon = line.IndexOf(':');
                foreach (string key in line.Substring(0, colon).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The lambda captures this iteration's key and line. Template runs only when
                    // the registered builder is invoked, not here.
                    Prefabs.Register(key, () => Template(key, line.Substring(colon + 1)));
                }
            }
        }

        /// <summary>Adds the Parts on a screen's own object and its direct children, before the fill.</summary>
        public void AddParts(GameObject managerObject)
        {
            // The first pass takes parts whose path has no slash, which means the screen's own
            // object. For example, "Home: A B" adds A and B to "Panel - Home".
            foreach (string part in Parts.Where(p => p.Split(':')[0].Count(c => c == '/') == 0))
            {
                string[] words = part.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Here the screen must exist: a missing one makes Find return null and .gameObject
                // throw.
                GameObject screenObject = managerObject.transform.Find("Panel - " + words[0]).gameObject;
                foreach (string name in words.Skip(1))
                {
                    // Engine is tried first, so a Unity class wins over a game class of the same
                    // name.
                    screenObject.AddComponent(Engine(name) ?? Game(name));
                }
            }
            // The second pass takes paths with one slash. "Home/Quest: NavigateTo" makes a new
            // child "Quest" under "Panel - Home". A missing screen is skipped.
            foreach (string part in Parts.Where(p => p.Split(':')[0].Count(c => c == '/') == 1))
            {
                string[] words = part.Split(new[] { '/', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Transform screenObject = managerObject.transform.Find("Panel - " + words[0]);
                if (screenObject != null)
                {
                    // Child always makes a new object, even when a child of that name already
                    // exists.
                    GameObject child = Child(screenObject.gameObject, words[1], words.Skip(2).Select(n => Engine(n) ?? Game(n)).ToArray());
                    foreach (NavigateTo navigate in child.GetComponents<NavigateTo>())
                    {
                        // The child's name doubles as the destination: each navigate component
                        // gets the Id parsed from it, so the name must be a member of the enum.
                        navigate.scene = (UIScene.Id)Enum.Parse(typeof(UIScene.Id), words[1]);
                    }
                    foreach (Tutorial.TutorialNavigateTo navigate in child.GetComponents<Tutorial.TutorialNavigateTo>())
                    {
                        navigate.scene = (Tutorial.TutorialUIScene.Id)Enum.Parse(typeof(Tutorial.TutorialUIScene.Id), words[1]);
                    }
                }
            }
        }

        /// <summary>Applies the other tables to the screens under managerObject, after their references are filled.</summary>
        public void Dress(GameObject gameUi, GameObject managerObject)
        {
            // A Lists line is "Class.field:count, part, part ...". The parts after the first comma
            // are Build parts applied to each item.
            foreach (string line in Lists)
            {
                string[] items = line.Split(',').Select(p => p.Trim()).ToArray();
                string[] head = items[0].Split(':');
                // The split is at the last dot, so the class may carry a namespace. For example,
                // "Shop.ShopView.items:3" becomes ["Shop.ShopView", "items", "3"].
                head = new[] { head[0].Substring(0, head[0].LastIndexOf('.')), head[0].Substring(head[0].LastIndexOf('.') + 1), head[1] };
                FieldInfo field = Game(head[0]).GetField(head[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                // Every component of the class under gameUi, inactive ones included, gets its own
                // freshly built items.
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(head[0]), true))
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    // This makes count items named "field 0" to "field count-1", each built from
                    // the same parts.
                    for (int i = 0; i < int.Parse(head[2]); i++)
                    {
                        GameObject item = Child(owner.gameObject, head[1] + " " + i);
                        Build(item, items.Skip(1));
                        // An item is stored as the GameObject itself, as a component (reusing one
                        // that Build added), or as a plain class filled by Plain.
                        list.Add(element == typeof(GameObject) ? item : typeof(Component).IsAssignableFrom(element) ? item.GetComponent(element) ?? item.AddComponent(element) : Plain(element, item));
                        // The fill runs after Build, so references on the item's own new parts are
                        // set too.
                        Prefabs.FillBlankReferences(item);
                    }
                    // Items are gathered in a List first and copied into an array only when the
                    // field is an array.
                    Array array = field.FieldType.IsArray ? Array.CreateInstance(element, list.Count) : null;
                    if (array != null)
                    {
                        list.CopyTo(array, 0);
                    }
                    field.SetValue(owner, array ?? list);
                }
            }
            // A Within line is "Parent: A B..C". It moves the named siblings of Parent under
            // Parent, and "B..C" moves every sibling from B to C in order.
            foreach (string line in Within)
            {
                string[] sides = line.Split(':');
                Transform parent = managerObject.transform.Find("Panel - " + sides[0]) ?? managerObject.transform.Find(sides[0]);
                // The sibling list is taken before any move, so indices stay stable while objects
                // are reparented.
                List<Transform> siblings = parent.parent.Cast<Transform>().ToList();
                // The split is on spaces not followed by a digit, so names like "Item 2" stay
                // whole. "Box A Item 2" gives "Box", "A" and "Item 2".
                foreach (string name in System.Text.RegularExpressions.Regex.Split(sides[1].Trim(), @" +(?!\d)"))
                {
                    string[] range = name.Split(new[] { ".." }, StringSplitOptions.None);
                    // A single name gives a range of length one, so from equals to.
                    int from = siblings.FindIndex(t => t.name == range[0]), to = siblings.FindIndex(t => t.name == range[range.Length - 1]);
                    siblings.Skip(from).Take(to - from + 1).ToList().ForEach(t => t.SetParent(parent, false));
                }
            }
            // An Inside line is "path: classes [full]". It adds each class that is absent, and
            // "full" stretches the object.
            foreach (string line in Inside)
            {
                string[] sides = line.Split(':');
                string[] words = sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Transform at = managerObject.transform;
                // "Panel - " is prefixed only when the first segment names a screen. Otherwise the
                // path starts at a direct child such as a bar.
                string[] path = (managerObject.transform.Find("Panel - " + sides[0].Split('/')[0]) != null ? "Panel - " + sides[0] : sides[0]).Split('/');
                for (int i = 0; i < path.Length && at != null; i++)
                {
                    // The first level must exist, because a miss at i == 0 gives null and ends the
                    // walk. Deeper levels that are missing are made.
                    at = at.Find(path[i]) ?? (i > 0 ? Child(at.gameObject, path[i]).transform : null);
                }
                GameObject target = at != null ? at.gameObject : null;
                // Classes already on the target are skipped. After each addition the fill runs
                // again, so the new component's blank references get set.
                foreach (Type type in words.Where(n => n != "full").Select(n => Engine(n) ?? Game(n)).Where(t => target != null && target.GetComponent(t) == null))
                {
                    target.AddComponent(type);
                    Prefabs.FillBlankReferences(target);
                }
                if (target != null && words.Contains("full"))
                {
                    Stretch(target);
                }
            }
            // Each QuestTabs id expands to three links for each of the Main, Char and Event tabs.
            // For example, "Quest" gives "Quest/MainQuestTab QuestToggleController.panel:
            // Quest/MainQuestListView". The Links lines follow.
            foreach (string line in QuestTabs.SelectMany(id => new[] { "Main", "Char", "Event" }.SelectMany(tab => new[] {
                id + "/" + tab + "QuestTab QuestToggleController.panel: " + id + "/" + tab + "QuestListView",
                id + "/" + tab + "QuestListView TabPanel.content: " + id + "/" + tab + "QuestListView",
                id + "/" + tab + "QuestTab Toggle.group: " + id + "/Tabs" })).Concat(Links))
            {
                // A link line is "ownerPath Class.member: targetPath ...". The member is set on
                // the owner's component of that class.
                string[] sides = line.Split(':');
                string[] left = sides[0].Split(' ');
                int dot = left[1].LastIndexOf('.');
                Type type = Engine(left[1].Substring(0, dot)) ?? Game(left[1].Substring(0, dot));
                Component owner = At(managerObject.transform, left[0]).GetComponent(type);
                string name = left[1].Substring(dot + 1);
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // When no field of that name exists, a public property of that name is used
                // instead.
                PropertyInfo property = field == null ? type.GetProperty(name) : null;
                Type memberType = field != null ? field.FieldType : property.PropertyType;
                // For an array or generic member the element type is used. Otherwise the member's
                // own type is used and it takes a single reference.
                Type element = memberType.IsArray ? memberType.GetElementType() : memberType.IsGenericType ? memberType.GetGenericArguments()[0] : memberType;
                var targets = new List<object>();
                foreach (string path in sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Transform target = At(managerObject.transform, path);
                    // Each target is stored as its GameObject, as its Transform, or as its
                    // component of the element type.
                    targets.Add(element == typeof(GameObject) ? (object)target.gameObject : element == typeof(Transform) ? target : target.GetComponent(element));
                }
                // A single-valued member takes the first target, and any further targets are not
                // used.
                object value = targets[0];
                if (memberType.IsArray || memberType.IsGenericType)
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    targets.ForEach(t => list.Add(t));
                    Array array = memberType.IsArray ? Array.CreateInstance(element, list.Count) : null;
                    if (array != null)
                    {
                        list.CopyTo(array, 0);
                    }
                    value = array ?? list;
                }
                if (field != null)
                {
                    field.SetValue(owner, value);
                }
                else
                {
                    property.SetValue(owner, value, null);
                }
            }
            // The third Parts pass takes paths with two or more slashes and runs after the links.
            // It adds components only to objects that exist and makes none. Here a game class is
            // tried before Unity's.
            foreach (string part in Parts.Where(p => p.Split(':')[0].Count(c => c == '/') > 1))
            {
                string[] sides = part.Split(':');
                Transform found = managerObject.transform.Find("Panel - " + sides[0].Trim());
                GameObject target = found != null ? found.gameObject : null;
                foreach (string name in sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(n => target != null))
                {
                    Type type = Game(name) ?? typeof(Image).Assembly.GetType("UnityEngine.UI." + name) ?? typeof(Image).Assembly.GetType("UnityEngine." + name);
                    if (target.GetComponent(type) == null)
                    {
                        target.AddComponent(type);
                    }
                }
            }
            // A PopupButtons line is "Screen: Label ...". Each label becomes a button in the
            // buttons container of the first PopupView under the screen, inactive ones included.
            foreach (string line in PopupButtons)
            {
                string[] words = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Transform screenObject = managerObject.transform.Find("Panel - " + words[0]);
                PopupView view = screenObject != null ? screenObject.GetComponentInChildren<PopupView>(true) : null;
                foreach (string label in words.Skip(1).Where(l => view != null && view.buttonsContainer != null))
                {
                    PopupButton button = Child(view.buttonsContainer, label, typeof(Image), typeof(Button), typeof(PopupButton)).GetComponent<PopupButton>();
                    // Each label must be a member of ComponentLabel, because Enum.Parse throws on
                    // any other name.
                    button.label = (PopupModel.ComponentLabel)Enum.Parse(typeof(PopupModel.ComponentLabel), label);
                    button.view = view;
                    button.GetComponent<Button>().onClick.AddListener(button.Click);
                }
            }
            // A Clicks line is "path: Class.Method [args] [full] [hold]". It wires the object's
            // control to call that method.
            foreach (string line in Clicks)
            {
                // The path may hold spaces (a list's items): it ends at the colon.
                string[] words = new[] { line.Substring(0, line.IndexOf(':')) }.Concat(line.Substring(line.IndexOf(':') + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
                Transform button = managerObject.transform.Find("Panel - " + words[0]);
                int dot = words[1].LastIndexOf('.');
                Type type = Game(words[1].Substring(0, dot));
                // A line whose object or class is not found is skipped.
                if (button == null || type == null)
                {
                    continue;
                }
                if (words.Contains("full"))
                {
                    button = Stretch(button.gameObject);
                }
                string[] args = words.Skip(2).Where(w => w != "full" && w != "hold").ToArray();
                // The Image gives the object a Graphic, so the canvas's GraphicRaycaster can hit
                // it.
                if (button.GetComponent<Image>() == null)
                {
                    button.gameObject.AddComponent<Image>();
                }
                // The handler's component is looked for first up the parent chain, then anywhere
                // under the screen. If none is found, it is added to the object itself.
                Component target = button.gameObject.GetComponentsInParent(type, true).FirstOrDefault() ?? managerObject.transform.Find("Panel - " + words[0].Split('/')[0]).GetComponentInChildren(type, true) ?? button.gameObject.AddComponent(type);
                // The first method whose parameter count equals max(args, 1 if it takes one
                // parameter else 0) is used. With no args, both a no-parameter method and a
                // one-parameter method match, and the first in GetMethods order wins.
                var method = type.GetMethods().First(m => m.Name == words[1].Substring(dot + 1) && m.GetParameters().Length == Math.Max(args.Length, m.GetParameters().Length == 1 ? 1 : 0));
                // A parameter of a Component type gets the object's component of that type. The
                // others are converted from the args in the current culture, or left null.
                object[] values = method.GetParameters().Select((p, i) => typeof(Component).IsAssignableFrom(p.ParameterType) ? button.GetComponent(p.ParameterType) : i < args.Length ? Convert.ChangeType(args[i], p.ParameterType) : null).ToArray();
                InputField field = button.GetComponent<InputField>();
                Slider slider = button.GetComponent<Slider>();
                Toggle toggle = button.GetComponent<Toggle>();
                Dropdown dropdown = button.GetComponent<Dropdown>();
                // The control found decides the event, checked in this order: input field, slider,
                // toggle, dropdown, long tap, then button. The arguments are computed once, so
                // input and slider handlers do not get the changed value.
                if (field != null)
                {
                    field.onValueChanged.AddListener(text => Call(method, target, values));
                }
                else if (slider != null)
                {
                    slider.onValueChanged.AddListener(value => Call(method, target, values));
                }
                else if (toggle != null)
                {
                    // Null argument slots take the toggle's new state, and for a dropdown they
                    // take the chosen index.
                    toggle.onValueChanged.AddListener(on => Call(method, target, values.Select(v => v ?? on).ToArray()));
                }
                else if (dropdown != null)
                {
                    dropdown.onValueChanged.AddListener(index => Call(method, target, values.Select(v => v ?? index).ToArray()));
                }
                else if (words.Contains("hold"))
                {
                    (button.GetComponent<LongTap>() ?? button.gameObject.AddComponent<LongTap>()).OnLongTap.AddListener(() => Call(method, target, values));
                }
                else
                {
                    (button.GetComponent<Button>() ?? button.gameObject.AddComponent<Button>()).onClick.AddListener(() => Call(method, target, values));
                }
            }
            // A ToggleGroups line is "GroupPath: a=b c none". Switching every toggle off is
            // allowed only when "none" is listed.
            foreach (string line in ToggleGroups)
            {
                string[] sides = line.Split(':');
                Transform group = managerObject.transform.Find("Panel - " + sides[0]);
                group.GetComponent<ToggleGroup>().allowSwitchOff = sides[1].Split(' ').Contains("none");
                foreach (string[] pair in sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(p => p != "none").Select(p => p.Split('=')))
                {
                    // The toggles are siblings of the group's object. "a=b" renames sibling "a" to
                    // "b", while a bare name keeps its name.
                    Transform toggle = group.parent.Find(pair[0]);
                    toggle.name = pair[pair.Length - 1];
                    toggle.GetComponent<Toggle>().group = group.GetComponent<ToggleGroup>();
                }
            }
            foreach (string path in Unpressable)
            {
                // Each Unpressable path names an existing button, whose clicks are then disabled.
                managerObject.transform.Find("Panel - " + path).GetComponent<Button>().interactable = false;
            }
            // An EffectPrefabs line is "Class.field: Method". The Effects method of that name
            // builds the effect, which goes into the field.
            foreach (string line in EffectPrefabs)
            {
                string[] words = line.Split(new[] { '.', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(words[0]), true))
                {
                    GameObject prefabs = Child(owner.gameObject, "prefabs");
                    // The holder is inactive, so the effect built under it stays out of the active
                    // hierarchy.
                    prefabs.SetActive(false);
                    object effect = typeof(Effects).GetMethod(words[2]).Invoke(null, new object[] { prefabs.transform });
                    // A prefab of its own: its references are filled within it.
                    Prefabs.FillBlankReferences(((Component)effect).gameObject);
                    // The blank that the screen's fill made for the field goes: the effect takes its place.
                    FieldInfo field = Game(words[0]).GetField(words[1]);
                    var blank = field.GetValue(owner) as Component;
                    // The blank is destroyed only when it sits on another object, so the owner
                    // itself is never destroyed.
                    if (blank != null && blank.gameObject != owner.gameObject)
                    {
                        UnityEngine.Object.DestroyImmediate(blank.gameObject);
                    }
                    field.SetValue(owner, effect);
                }
            }
            // An ArtArrays line is "Class.field: count". For example, "Card.frames: 3" loads
            // "Card/frames0", "Card/frames1" and "Card/frames2". A resource that is not found
            // leaves null.
            foreach (string line in ArtArrays)
            {
                string[] words = line.Split(new[] { '.', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var field = Game(words[0]).GetField(words[1]);
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(words[0]), true))
                {
                    Type art = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                    Array items = Array.CreateInstance(art, int.Parse(words[2]));
                    for (int i = 0; i < items.Length; i++)
                    {
                        items.SetValue(Resources.Load(words[0] + "/" + words[1] + i, art), i);
                    }
                    // A field that is not an array is built by passing the array to its type's
                    // constructor.
                    field.SetValue(owner, field.FieldType.IsArray ? items : Activator.CreateInstance(field.FieldType, items));
                }
            }
            // A Sliders line is "path: min max", and the numbers are parsed in the current
            // culture.
            foreach (string line in Sliders)
            {
                string[] words = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Slider slider = managerObject.transform.Find("Panel - " + words[0]).GetComponent<Slider>();
                slider.minValue = float.Parse(words[1]);
                slider.maxValue = float.Parse(words[2]);
            }
            // A Texts line is "Class.field: resource". The line is split on dots, so the resource
            // path can hold none.
            foreach (string line in Texts)
            {
                string[] words = line.Split(new[] { '.', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(words[0]), true))
                {
                    Game(words[0]).GetField(words[1]).SetValue(owner, Resources.Load<TextAsset>(words[2]));
                }
            }
            // An input popup's SurrogateToSquare sits on its text field and trims the text as it changes.
            foreach (PopupInputView input in managerObject.GetComponentsInChildren<PopupInputView>(true))
            {
                // The popup's surrogateField points at the new component, and every change of the
                // field's text calls ValueChangeSquare.
                var square = input.textField.gameObject.AddComponent<AssetBundles.SurrogateToSquare>();
                square.text = input.textField;
                input.surrogateField = square;
                input.textField.onValueChanged.AddListener(text => square.ValueChangeSquare());
            }
        }

        // An object of a scene by its path under the screens ("Id/..." for a screen, else "Top bar/...").
        internal static Transform At(Transform screens, string path)
        {
            // The first name is a screen when one by that name exists, and otherwise a direct
            // child of the screens' object. A missing level gives null.
            string[] names = path.Split('/');
            Transform at = screens.Find(screens.Find("Panel - " + names[0]) != null ? "Panel - " + names[0] : names[0]);
            for (int i = 1; i < names.Length && at != null; i++)
            {
                at = at.Find(names[i]);
            }
            return at;
        }

        // The object at a path below another ("." the object itself), each missing level made.
        internal static Transform Made(Transform at, string path)
        {
            // "." segments are skipped, so "." returns the start object and "a/./b" acts as "a/b".
            foreach (string name in path.Split('/').Where(n => n != "."))
            {
                at = at.Find(name) ?? Child(at.gameObject, name).transform;
            }
            return at;
        }

        // A list's item of a plain serialized class: each field is the component of its type on the item's part of its name.
        private static object Plain(Type type, GameObject item)
        {
            // The type needs a parameterless constructor. Only its public fields are filled, and
            // each needs a child of the field's name, since a missing one makes Find return null
            // and GetComponent throw.
            object value = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields())
            {
                field.SetValue(value, item.transform.Find(field.Name).GetComponent(field.FieldType));
            }
            return value;
        }

        // A prefab built from its parts (see Templates), on the prefabs' shelf.
        internal static GameObject Template(string key, string body)
        {
            // Named after the root's first class (the name the row shows up under), else after the field.
            string[] rootClasses = body.Split(',')[0].Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A first part of "." names the root after its first class, so ".: DigitalNovelPlayer"
            // gives "DigitalNovelPlayer". Otherwise the key's last dotted segment is used, so
            // "UI.Dialog.box" gives "box".
            GameObject root = Prefabs.NewRoot(rootClasses[0] == "." ? rootClasses[1] : key.Substring(key.LastIndexOf('.') + 1));
            Build(root, body.Split(','));
            // The novel player gets three shake boxes: MainContainer shakes the root, Image shakes
            // "imageOrigin" and Text shakes "dialogueOrigin".
            DigitalNovelPlayer player = root.GetComponent<DigitalNovelPlayer>();
            if (player != null)
            {
                player.shakeBoxes = new[] { Event.EShakeBox.MainContainer, Event.EShakeBox.Image, Event.EShakeBox.Text }
                    .Select(type => new Event.ShakeBox { type = type, box = type == Event.EShakeBox.Image ? root.transform.Find("imageOrigin")
                        : type == Event.EShakeBox.Text ? root.transform.Find("dialogueOrigin") : root.transform }).ToArray();
            }
            return root;
        }

        // Builds a prefab's parts under its root: "path: classes" ("." the root), each missing level of the path a new
        // object; a "Class.Method" among the classes is the object's saved click, "hold=Class.Method" its long tap; "off": saved switched off;
        // "Out=off": its animator's Out trigger ends with it off; a "Class.field": the object's component that the field of the
        // nearest such component holds.
        internal static void Build(GameObject root, IEnumerable<string> parts)
        {
            // Dotted words are kept until every part is built, so a handler's component may come
            // from a part listed later.
            var clicks = new List<KeyValuePair<Transform, string>>();
            foreach (string[] part in parts.Select(p => p.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                // Made reuses levels that already exist, so several parts may add to the same
                // path.
                Transform at = Made(root.transform, part[0]);
                foreach (string word in part.Skip(1))
                {
                    if (word == "full")
                    {
                        Stretch(at.gameObject);
                    }
                    else if (word == "off")
                    {
                        at.gameObject.SetActive(false);
                    }
                    else if (word == "Out=off")
                    {
                        // Its saved animation: the Out trigger plays a state at whose end the object goes off.
                        at.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle", 1f)
                            .AddState("Out", .5f, ScriptableObject.CreateInstance<DeactivateOnStateExit>()).AddTransition(null, "Out", "Out").AddTransition("Out", null, "Idle");
                    }
                    else if (word.Contains('.'))
                    {
                        // Any word with a dot is taken here, as either a click or a field
                        // reference.
                        clicks.Add(new KeyValuePair<Transform, string>(at, word));
                    }
                    else if (at.GetComponent(Engine(word) ?? Game(word)) == null)
                    {
                        at.gameObject.AddComponent(Engine(word) ?? Game(word));
                    }
                }
            }
            foreach (var click in clicks)
            {
                // The "hold=" prefix marks a long tap, and its five characters are stripped before
                // the call is split.
                bool hold = click.Value.StartsWith("hold=");
                // The split is on dots and parentheses: "Shop.Buy(3)" gives ["Shop", "Buy", "3",
                // ""], and "Shop.Close" gives ["Shop", "Close"].
                string[] call = click.Value.Substring(hold ? 5 : 0).Split('.', '(', ')');
                Type type = Game(call[0]);
                // The target is the nearest such component up the parent chain, else the first one
                // anywhere below the root.
                Component target = click.Key.gameObject.GetComponentsInParent(type, true).FirstOrDefault() ?? root.GetComponentInChildren(type, true);
                GameObject button = click.Key.gameObject;
                // When the name is a field of the class, the word is a reference rather than a
                // click. The field gets this object's component of the field's type.
                FieldInfo reference = type.GetField(call[1]);
                if (reference != null)
                {
                    reference.SetValue(target, button.GetComponent(reference.FieldType));
                    continue;
                }
                if (button.GetComponent<Image>() == null)
                {
                    button.AddComponent<Image>();
                }
                if (button.GetComponent<Button>() == null)
                {
                    button.AddComponent<Button>();
                }
                if (hold && button.GetComponent<LongTap>() == null)
                {
                    button.AddComponent<LongTap>();
                }
                // The click is stored as data and wired in PrefabClick's Awake, so each instance
                // calls its own copy's target.
                PrefabClick wire = button.AddComponent<PrefabClick>();
                wire.target = target;
                wire.method = call[1];
                // An empty argument selects the method that takes no parameters.
                wire.argument = call.Length > 2 ? call[2] : string.Empty;
                wire.hold = hold;
            }
        }

        // Calls a handler so that what it throws reaches the event system as it is (not wrapped by reflection).
        internal static void Call(MethodInfo method, object target, object[] values)
        {
            try
            {
                // Reflection wraps what the handler throws in TargetInvocationException. The inner
                // exception is rethrown with its own stack trace, and any other exception passes
                // unchanged.
                method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Only the assembly that holds Image is searched, under UnityEngine.UI and then
        /// UnityEngine. The result is null when neither name is found.
        /// </summary>
        internal static Type Engine(string name)
        {
            return typeof(Image).Assembly.GetType("UnityEngine.UI." + name) ?? typeof(Image).Assembly.GetType("UnityEngine." + name);
        }

        /// <summary>
        /// Only the assembly that holds UIScene is searched, by the full name first.
        /// </summary>
        internal static Type Game(string name)
        {
            // The tutorial's classes are named in the tables without their namespace.
            return typeof(UIScene).Assembly.GetType(name) ?? typeof(UIScene).Assembly.GetType("Tutorial." + name);
        }

        // The object covers the screen: a tap anywhere reaches it.
        internal static RectTransform Stretch(GameObject go)
        {
            // Only the anchors are set, to the parent's corners. The offsets are left as they are.
            RectTransform rect = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            return rect;
        }

        internal static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            // A new object is made on every call, with its local values kept under the parent.
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            // Null types are skipped, so a class name that Engine and Game both miss adds nothing
            // here.
            foreach (Type type in components.Where(t => t != null))
            {
                go.AddComponent(type);
            }
            return go;
        }
    }
}
