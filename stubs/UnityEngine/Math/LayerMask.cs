// Stand-in for Unity's UnityEngine.LayerMask: a 32-bit layer mask, and the project's layer names.
// Unity's built-in layers keep their numbers; a layer name the project defined (its settings are not
// here) gets the next free user layer, 8 to 31, the first time it is asked for, and keeps it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly List<string> names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
        };

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = default(LayerMask);
            mask.m_Mask = intVal;
            return mask;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (names)
            {
                int index = names.IndexOf(layerName);
                if (index >= 0)
                {
                    return index;
                }
                if (names.Count >= 32)
                {
                    return -1;
                }
                names.Add(layerName);
                return names.Count - 1;
            }
        }

        public static string LayerToName(int layer)
        {
            lock (names)
            {
                return layer >= 0 && layer < names.Count ? names[layer] ?? "" : "";
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
