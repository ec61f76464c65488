// Stand-in for the vbAccelerator HotKey component (outside code, Windows-only global hotkeys):
// a key combination with the name the program acts on.
using System;
using System.Windows.Forms;

namespace vbAccelerator.Components.HotKey
{
    [Flags]
    public enum HotKeyModifiers
    {
        None = 0, Alt = 1, Control = 2, Shift = 4, Windows = 8
    }

    [Serializable]
    public class HotKey
    {
        public HotKey() { }

        public HotKey(string name, Keys keyCode, HotKeyModifiers modifiers)
        {
            Name = name;
            KeyCode = keyCode;
            Modifiers = modifiers;
        }

        public string Name { get; set; }
        public Keys KeyCode { get; set; }
        public HotKeyModifiers Modifiers { get; set; }
    }
}
