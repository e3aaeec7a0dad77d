// Stand-in for InputSimulator (WindowsInput), which sends key presses to Windows with SendInput.
// Here the simulated keyboard keeps which keys are held down.
using System.Collections.Generic;

namespace WindowsInput.Native
{
    public enum VirtualKeyCode : ushort
    {
        VK_P = 0x50,
        LWIN = 0x5B
    }
}

namespace WindowsInput
{
    using WindowsInput.Native;

    public class KeyboardSimulator
    {
        private readonly HashSet<VirtualKeyCode> down = new HashSet<VirtualKeyCode>();

        public KeyboardSimulator KeyDown(VirtualKeyCode keyCode)
        {
            down.Add(keyCode);
            return this;
        }

        public KeyboardSimulator KeyUp(VirtualKeyCode keyCode)
        {
            down.Remove(keyCode);
            return this;
        }

        public bool IsKeyDown(VirtualKeyCode keyCode)
        {
            return down.Contains(keyCode);
        }
    }

    public class InputSimulator
    {
        public KeyboardSimulator Keyboard { get; } = new KeyboardSimulator();
    }
}
