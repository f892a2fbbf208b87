// Stand-in for CnControls: SimpleJoystick feeding virtual axes from the host's stick, and CnInputManager reading them (else Input's axes).
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public class VirtualAxis
    {
        public VirtualAxis(string name) { Name = name; }
        public string Name { get; }
        public float Value { get; set; }
    }

    // The on-screen stick: while it is on screen, each frame its axes take the position of the host's stick (the touch).
    public class SimpleJoystick : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";
        public VirtualAxis HorizontalAxis { get; private set; }
        public VirtualAxis VerticalAxis { get; private set; }

        void OnEnable()
        {
            HorizontalAxis ??= new VirtualAxis(HorizontalAxisName);
            VerticalAxis ??= new VirtualAxis(VerticalAxisName);
            CnInputManager.RegisterVirtualAxis(HorizontalAxis);
            CnInputManager.RegisterVirtualAxis(VerticalAxis);
        }

        void OnDisable()
        {
            HorizontalAxis.Value = VerticalAxis.Value = 0;
            CnInputManager.UnregisterVirtualAxis(HorizontalAxis);
            CnInputManager.UnregisterVirtualAxis(VerticalAxis);
        }

        void Update()
        {
            HorizontalAxis.Value = StandIn.InputState.Stick.x;
            VerticalAxis.Value = StandIn.InputState.Stick.y;
        }

        // Puts the stick back to its base: the touch is let go.
        public void resetBase()
        {
            StandIn.InputState.Stick = Vector2.zero;
            HorizontalAxis.Value = VerticalAxis.Value = 0;
        }
    }

    public static class CnInputManager
    {
        static readonly List<VirtualAxis> s_Axes = new List<VirtualAxis>();

        static CnInputManager() { StandIn.Engine.ResetHandlers += s_Axes.Clear; }

        public static void RegisterVirtualAxis(VirtualAxis axis) { if (!s_Axes.Contains(axis)) s_Axes.Add(axis); }
        public static void UnregisterVirtualAxis(VirtualAxis axis) => s_Axes.Remove(axis);

        // A virtual axis of that name that is off centre wins; otherwise Input's axis (arrow keys).
        public static float GetAxisRaw(string axisName)
        {
            foreach (var a in s_Axes)
                if (a.Name == axisName && a.Value != 0) return a.Value;
            return Input.GetAxisRaw(axisName);
        }
    }
}
