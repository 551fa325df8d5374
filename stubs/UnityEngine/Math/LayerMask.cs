// Stand-in for UnityEngine.LayerMask (32-bit layer mask and the project's layer names). Not the vendor's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        // The engine's built-in layers; the host may name more with SetLayerName (not part of the engine's surface).
        static readonly string[] names = NewTable();
        static string[] NewTable()
        {
            var t = new string[32];
            for (int i = 0; i < 32; i++) t[i] = "";
            t[0] = "Default"; t[1] = "TransparentFX"; t[2] = "Ignore Raycast"; t[4] = "Water"; t[5] = "UI";
            return t;
        }
    }
}
