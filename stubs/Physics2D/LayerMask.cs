// Stand-in for Unity's LayerMask (UnityEngine) and the project's layer names (StandIn.Layers: the start defines the user layers).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}

namespace StandIn
{
    // The layer names of the project's settings: Unity's built-in ones, plus those the start defines.
    public static class Layers
    {
        internal static readonly Dictionary<string, int> s_Names = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
        };
        public static void Define(int layer, string name) => s_Names[name] = layer;
    }
}
