// Stand-in for the phone's touch: the on-screen stick's position (-1..1 on each axis), set by the host.
using UnityEngine;

namespace StandIn
{
    public static partial class InputState
    {
        public static Vector2 Stick;
    }
}
