// Stand-in registry for prefabs, which are engine content and are not written: the start registers a
// builder per Resources path; Resources.Load (and a bundle entry of that name) gives the built object,
// built once and kept on an inactive shelf like a prefab asset, so only its clones (Instantiate) run.
// FillBlankReferences fills the serialized references of the game's components that a builder left
// empty, as a prefab in the editor would have had them set. A builder that makes its root with
// Prefabs.NewRoot keeps it asleep (no Awake) from the start, so only the clones wake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Prefabs
    {
        private static readonly Dictionary<string, Func<GameObject>> builders =
            new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, GameObject> built =
            new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static GameObject shelf;

        /// <summary>Fields that a scene or prefab leaves empty because the code sets them at run time: the blank fill skips them.</summary>
        public static readonly HashSet<FieldInfo> LeftEmpty = new HashSet<FieldInfo>();

        /// <summary>Registers the builder of the prefab at a Resources path (without extension).</summary>
        public static void Register(string path, Func<GameObject> build)
        {
            builders[Key(path)] = build;
            built.Remove(Key(path));
        }

        private static string Key(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        /// <summary>The prefab registered at the path, built on first ask; null when none is registered.</summary>
        internal static GameObject Get(string path)
        {
            string key = Key(path);
            GameObject prefab;
            if (built.TryGetValue(key, out prefab) && prefab != null)
            {
                return prefab;
            }
            Func<GameObject> build;
            if (!builders.TryGetValue(key, out build))
            {
                return null;
            }
            prefab = build();
            if (prefab == null)
            {
                return null;
            }
            Shelve(prefab);
            FillBlankReferences(prefab);
            built[key] = prefab;
            return prefab;
        }

        /// <summary>For a builder: a new prefab root object, asleep on the shelf from the start.</summary>
        public static GameObject NewRoot(string name)
        {
            GameObject go = new GameObject(name);
            Shelve(go);
            return go;
        }

        /// <summary>Puts an asset object under a hidden inactive holder that survives scene loads.</summary>
        internal static void Shelve(GameObject go)
        {
            if (shelf == null)
            {
                shelf = new GameObject("__prefabs");
                shelf.SetActive(false);
                Object.DontDestroyOnLoad(shelf);
            }
            go.transform.SetParent(shelf.transform, false);
        }

        internal static TextAsset MakeTextAsset(byte[] bytes, string name)
        {
            TextAsset asset = new TextAsset(bytes);
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// Fills each serialized reference (a public or [SerializeField] field of a Component or GameObject
        /// type, or an array or List of them, or an empty slot of such an array) that is empty on the game's
        /// components under root: with the prefab registered as "Class/object.field" (the owner's class and object
        /// names) or "Class.field", else with the owner's child named after the field, else with the game component of
        /// that type already in the tree, else with a new child object holding one (an engine component such
        /// as a Text is each field's own child; a GameObject field gets a new empty child). Null arrays and
        /// lists are made empty.
        /// </summary>
        public static void FillBlankReferences(GameObject root)
        {
            if (root == null)
            {
                return;
            }
            Queue<Component> work = new Queue<Component>(root.GetComponentsInChildren<Component>(true));
            int budget = 2000;
            while (work.Count > 0 && budget-- > 0)
            {
                Component component = work.Dequeue();
                if (component == null || component.GetType().Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                foreach (FieldInfo field in SerializedFields(component.GetType()).Where(f => !LeftEmpty.Contains(f)))
                {
                    Fill(root, component, field, work);
                }
            }
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsReferenceType(Type type)
        {
            return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
        }

        private static void Fill(GameObject root, Component owner, FieldInfo field, Queue<Component> work)
        {
            Type type = field.FieldType;
            object value = field.GetValue(owner);
            if (IsReferenceType(type))
            {
                if (value as Object == null)
                {
                    Object made = Blank(root, owner, field.Name, type, work);
                    if (made != null)
                    {
                        field.SetValue(owner, made);
                    }
                }
            }
            else if (type.IsArray && type.GetArrayRank() == 1 && IsReferenceType(type.GetElementType()))
            {
                if (value == null)
                {
                    field.SetValue(owner, Array.CreateInstance(type.GetElementType(), 0));
                }
                else
                {
                    // An array the class sizes itself (new Image[3]) is filled slot by slot, as a scene fills it.
                    Array array = (Array)value;
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (array.GetValue(i) as Object == null)
                        {
                            array.SetValue(Blank(root, owner, field.Name + " " + i, type.GetElementType(), work), i);
                        }
                    }
                }
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                && IsReferenceType(type.GetGenericArguments()[0]))
            {
                if (value == null)
                {
                    field.SetValue(owner, Activator.CreateInstance(type));
                }
            }
        }

        private static Object Blank(GameObject root, Component owner, string fieldName, Type type, Queue<Component> work)
        {
            // A field that the scene's data gives a prefab of its own (a list's item template, a player to clone).
            GameObject prefab = Get(owner.GetType().Name + "/" + owner.name + "." + fieldName) ?? Get(owner.GetType().Name + "." + fieldName);
            if (prefab != null)
            {
                return type == typeof(GameObject) ? prefab : type == typeof(Transform) ? prefab.transform : (Object)prefab.GetComponent(type);
            }
            // A prefab's object named after the field is the one it points at.
            Transform named = owner.transform.Find(fieldName);
            if (named != null)
            {
                if (type == typeof(GameObject) || type == typeof(Transform))
                {
                    return type == typeof(GameObject) ? (Object)named.gameObject : named;
                }
                Component own = named.GetComponent(type);
                if (own == null && !type.IsAbstract && !type.IsInterface)
                {
                    own = named.gameObject.AddComponent(type);
                    work.Enqueue(own);
                }
                if (own != null)
                {
                    return own;
                }
            }
            // A game component (a view, a controller) is taken from the tree when there is one; an engine
            // component (a Text, an Image, a Button) is each field's own object.
            if (type != typeof(GameObject) && type.Assembly != typeof(Object).Assembly)
            {
                Component found = root.GetComponentInChildren(type, true);
                if (found != null)
                {
                    return found;
                }
            }
            if (type.IsAbstract || type.IsInterface)
            {
                return null;
            }
            GameObject child = new GameObject(fieldName);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject))
            {
                return child;
            }
            if (type == typeof(Transform))
            {
                return child.transform;
            }
            Component added = child.GetComponent(type) ?? child.AddComponent(type);
            if (added != null)
            {
                work.Enqueue(added);
            }
            return added;
        }
    }
}
