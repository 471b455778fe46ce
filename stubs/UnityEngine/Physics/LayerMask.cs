// Stand-in for Unity's LayerMask: a mask of layer bits, and layer names. The project's layer settings are not
// here, so a user layer name gets the next free layer from 8 up the first time it is asked for.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly string[] names = new string[32];

        [SerializeField] int m_Mask;

        static LayerMask()
        {
            ResetNames();
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The layer of that name; an unknown user name is given the next free layer from 8 up.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int free = -1;
            for (int i = 0; i < 32; i++)
            {
                if (names[i] == layerName)
                {
                    return i;
                }
                if (free < 0 && i >= 8 && names[i] == null)
                {
                    free = i;
                }
            }
            if (free >= 0)
            {
                names[free] = layerName;
            }
            return free;
        }

        internal static void ResetNames()
        {
            Array.Clear(names, 0, names.Length);
            Array.Copy(builtIn, names, builtIn.Length);
        }
    }
}
