/*
 * Lets code intercept window messages without a form. NativeWindowWithEvent hands each message to
 * ProcessMessage subscribers first, and calls the default window procedure only when none marks
 * the message handled. DummyWindowWithEvent creates a bare handle on construction and destroys it
 * on Dispose.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;


namespace CodeProject.Win32
{
    public delegate void MessageEventHandler(object sender, ref Message m, ref bool Handled);

    public class NativeWindowWithEvent : NativeWindow
    {
        public event MessageEventHandler ProcessMessage;

        protected override void WndProc(ref Message m)
        {
            if (ProcessMessage != null)
            {
                // All subscribers share this flag by reference, so one that sets it true stops the
                // default handling even if later subscribers leave it alone.
                bool Handled = false;

                ProcessMessage(this, ref m, ref Handled);

                if (!Handled)
                    base.WndProc(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }

        }
    }

    public class DummyWindowWithEvent : NativeWindowWithEvent, IDisposable
    {
        public DummyWindowWithEvent()
        {
            CreateParams cp = new CreateParams();

            CreateHandle(cp);
        }

        // Clean up any resources being used.
        public void Dispose()
        {
            if (Handle != System.IntPtr.Zero)
                DestroyHandle();
        }
    }
}
