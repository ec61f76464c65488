// Stand-in for the vbAccelerator HotKey component (outside code): a form that holds hot keys and
// raises HotKeyPressed for them. Global hot keys need Windows, so here a registered key
// combination raises the event when it reaches the form (ProcessCmdKey), and is consumed then.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace vbAccelerator.Components.HotKey
{
    public delegate void HotKeyPressedEventHandler(object sender, HotKeyPressedEventArgs e);

    public class HotKeyPressedEventArgs : EventArgs
    {
        public HotKeyPressedEventArgs(HotKey hotKey)
        {
            HotKey = hotKey;
        }

        public HotKey HotKey { get; private set; }
    }

    /// <summary>
    /// The keys registered on a form. Add throws when a key cannot be registered: no key, or a key
    /// combination that is registered already.
    /// </summary>
    public class HotKeyCollection
    {
        private List<HotKey> m_Keys = new List<HotKey>();

        public void Add(HotKey hotKey)
        {
            if (hotKey.KeyCode == Keys.None)
                throw new ArgumentException("No key is set.");
            if (Find(hotKey.KeyCode, hotKey.Modifiers) != null)
                throw new InvalidOperationException("The key combination " + hotKey.Modifiers + "+" + hotKey.KeyCode + " is already registered.");
            m_Keys.Add(hotKey);
        }

        public void Clear()
        {
            m_Keys.Clear();
        }

        internal HotKey Find(Keys keyCode, HotKeyModifiers modifiers)
        {
            foreach (HotKey k in m_Keys)
            {
                if (k.KeyCode == keyCode && k.Modifiers == modifiers)
                    return k;
            }
            return null;
        }
    }

    public class HotKeyForm : Form
    {
        private HotKeyCollection m_HotKeys = new HotKeyCollection();

        public event HotKeyPressedEventHandler HotKeyPressed;

        public HotKeyCollection HotKeys
        {
            get { return m_HotKeys; }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            HotKeyModifiers modifiers = HotKeyModifiers.None;
            if ((keyData & Keys.Alt) == Keys.Alt)
                modifiers |= HotKeyModifiers.Alt;
            if ((keyData & Keys.Control) == Keys.Control)
                modifiers |= HotKeyModifiers.Control;
            if ((keyData & Keys.Shift) == Keys.Shift)
                modifiers |= HotKeyModifiers.Shift;

            HotKey hotKey = m_HotKeys.Find(keyData & Keys.KeyCode, modifiers);
            if (hotKey != null)
            {
                if (HotKeyPressed != null)
                    HotKeyPressed(this, new HotKeyPressedEventArgs(hotKey));
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
