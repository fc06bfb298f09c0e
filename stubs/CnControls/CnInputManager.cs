// Stand-in for CnControls: virtual buttons registered by name and read through CnInputManager; not CnControls' code.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public class VirtualButton
    {
        internal int pressFrame = -1, pressIndex;

        public VirtualButton(string name) => Name = name;

        public string Name { get; set; }
        public bool IsPressed { get; private set; }

        // Records where in the frame loop the press happened; a press between frames belongs to the next frame's start.
        public void Press()
        {
            if (IsPressed)
                return;
            IsPressed = true;
            pressFrame = Engine.inFrame ? Time.frameCount : Time.frameCount + 1;
            pressIndex = Engine.inFrame ? Engine.UpdateIndex : -1;
        }

        public void Release() => IsPressed = false;

        // True from just after the pressing point until the same point of the next frame: once for every script.
        internal bool JustPressed()
        {
            int frame = Time.frameCount, index = Engine.inFrame ? Engine.UpdateIndex : int.MaxValue;
            return (frame == pressFrame && index > pressIndex) || (frame == pressFrame + 1 && index <= pressIndex);
        }
    }

    public static class CnInputManager
    {
        static readonly List<VirtualButton> buttons = new List<VirtualButton>();

        static CnInputManager() => EngineHost.OnReset(buttons.Clear);

        public static void RegisterVirtualButton(VirtualButton button)
        {
            if (!buttons.Contains(button))
                buttons.Add(button);
        }

        public static void UnregisterVirtualButton(VirtualButton button) => buttons.Remove(button);

        public static bool GetButton(string name) => buttons.Exists(b => b.Name == name && b.IsPressed);

        public static bool GetButtonDown(string name) => buttons.Exists(b => b.Name == name && b.JustPressed());
    }
}
