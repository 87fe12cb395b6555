// Stand-in plumbing: a blank placeholder of an asked asset type (sprite, texture, clip, material, font,
// controller...) named after the path it was asked by. Nothing in it is drawn or played.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine.StandIn
{
    internal static class Placeholders
    {
        public static Object Create(Type type, string path)
        {
            if (type == null || type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            string name = NameOf(path);
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                Prefabs.Shelve(go);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            Object made = null;
            if (type == typeof(Texture2D))
            {
                made = new Texture2D(8, 8);
            }
            else if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(8, 8);
                made = Sprite.Create(texture, new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f));
            }
            else
            {
                made = Construct(type);
            }
            if (made != null)
            {
                made.name = name;
            }
            return made;
        }

        /// <summary>The last part of a path without its extension, as Unity names a loaded asset.</summary>
        public static string NameOf(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            string name = path.Replace('\\', '/');
            int slash = name.LastIndexOf('/');
            if (slash >= 0)
            {
                name = name.Substring(slash + 1);
            }
            int query = name.IndexOf('?');
            if (query >= 0)
            {
                name = name.Substring(0, query);
            }
            int dot = name.LastIndexOf('.');
            return dot > 0 ? name.Substring(0, dot) : name;
        }

        private static Object Construct(Type type)
        {
            ConstructorInfo ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null)
            {
                return (Object)FormatterServices.GetUninitializedObject(type);
            }
            object[] args = ctor.GetParameters().Select(p => DefaultFor(p.ParameterType)).ToArray();
            return (Object)ctor.Invoke(args);
        }

        private static object DefaultFor(Type type)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type == typeof(int))
            {
                return 8;
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
