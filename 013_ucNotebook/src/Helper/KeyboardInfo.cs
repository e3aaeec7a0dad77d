using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ucNotebook.Helper
{
    /// <summary>
    /// A key's state: bstatus is its toggle (Caps, Num or Scroll Lock on).
    /// </summary>
    public struct KeyStateInfo
    {
        public Keys key;
        public bool bpressed;
        public bool bstatus;
    }

    public static class KeyboardInfo
    {
        [DllImport("user32.dll", EntryPoint = "GetKeyState")]
        private static extern short GetKeyStateNative(int vKey);

        public static KeyStateInfo GetKeyState(Keys key)
        {
            short state = GetKeyStateNative((int)key);
            return new KeyStateInfo { key = key, bpressed = (state & 0x8000) != 0, bstatus = (state & 0x1) != 0 };
        }
    }
}
