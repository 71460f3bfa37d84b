// Stand-in for the Unity engine (UnityEngine): LayerMask, a set of the 32 layers as bits. Unity's
// built-in layers keep their numbers; the project's own layers (named in its settings, which are
// not here) get the free numbers from 8 on, in the order they are first asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        [SerializeField]
        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { m_Mask = intVal };
        }

        /// <summary>The layer's number; an unknown name takes the next free project layer (-1 once all 32 are used).</summary>
        public static int NameToLayer(string layerName)
        {
            lock (s_Layers)
            {
                if (s_Layers.TryGetValue(layerName, out int layer))
                {
                    return layer;
                }
                if (string.IsNullOrEmpty(layerName) || s_Layers.Count >= 32 - 3)
                {
                    return -1;
                }
                layer = 8 + s_Layers.Count - 5;
                s_Layers[layerName] = layer;
                return layer;
            }
        }
    }
}
