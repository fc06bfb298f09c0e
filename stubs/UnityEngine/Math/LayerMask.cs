// Stand-in for UnityEngine.LayerMask (Unity's layer bit mask and layer name table); not Unity's code.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        internal static readonly string[] names = CreateDefaultNames();

        private int m_Mask;

        private static string[] CreateDefaultNames()
        {
            string[] n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            return n;
        }

        /// <summary>
        /// Unity has no runtime call to rename layers, since they come from the project settings;
        /// in this stub the host fills the name table through this method.
        /// </summary>
        internal static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= names.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(layer));
            }
            names[layer] = name;
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= names.Length)
            {
                return "";
            }
            return names[layer] ?? "";
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }
}
