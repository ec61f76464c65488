// Stand-in for the keyboard-LCD SDK (outside code and hardware: namespaces G15, lgLCDNETWrapper,
// GraphicLCD): a 160x43 monochrome device that keeps the last frame sent to it and answers the
// state of its four soft buttons. No type here is named LCD (LCDDotMatrix.LCD is used beside it).
using System;
using System.Drawing;

namespace lgLCDNETWrapper
{
    public class LcdDevice
    {
        public const int Width = 160;
        public const int Height = 43;

        // Priorities of a frame: shown in turn with other programs, or in front of them.
        public const int PriorityNormal = 128;
        public const int PriorityAlert = 255;

        // Soft-button bits as GetSoftButtons answers them.
        public const int Button0 = 1;
        public const int Button1 = 2;
        public const int Button2 = 4;
        public const int Button3 = 8;

        private bool m_Open = false;
        private Bitmap m_LastFrame = null;
        private int m_LastPriority = 0;

        public string AppName { get; private set; }

        /// <summary>The buttons held down now (bits Button0..Button3).</summary>
        public int SoftButtons { get; set; }

        public Bitmap LastFrame
        {
            get { return m_LastFrame; }
        }

        public int LastPriority
        {
            get { return m_LastPriority; }
        }

        public bool Open(string appName)
        {
            AppName = appName;
            m_Open = true;
            return true;
        }

        public void Close()
        {
            m_Open = false;
        }

        /// <summary>Sends a frame; the device keeps a copy, so the caller may reuse its bitmap.</summary>
        public void ShowBitmap(Bitmap frame, int priority)
        {
            if (!m_Open)
                throw new InvalidOperationException("The LCD device is not open.");
            Bitmap old = m_LastFrame;
            m_LastFrame = new Bitmap(frame);
            m_LastPriority = priority;
            if (old != null)
                old.Dispose();
        }

        public int GetSoftButtons()
        {
            return m_Open ? SoftButtons : 0;
        }
    }
}

namespace G15 { }

namespace GraphicLCD { }
