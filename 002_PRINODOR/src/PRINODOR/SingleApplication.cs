/*
 * Finds another running process with this program's name and brings its main window to the front:
 * IsAlreadyRunning supplies the handle, and SwitchToCurrentInstance restores and activates that
 * window.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace PRINODOR
{
    public class SingleApplication
    {
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int IsIconic(IntPtr hWnd);

        public static void SwitchToCurrentInstance(IntPtr hWnd)
        {
            if (hWnd != IntPtr.Zero)
            {
                // A minimized window is restored first so that activating it also makes it
                // visible.
                if (IsIconic(hWnd) != 0)
                    ShowWindow(hWnd, SW_RESTORE);
                SetForegroundWindow(hWnd);
            }
        }

        /// <summary>
        /// Names are compared without regard to case, and the scan stops at the first other process
        /// found; hWnd is that process's MainWindowHandle, which can be IntPtr.Zero if it has no
        /// main window.
        /// </summary>
        public static bool IsAlreadyRunning(out IntPtr hWnd)
        {
            Process currentProcess = Process.GetCurrentProcess();
            Process[] pArray = Process.GetProcesses();
            foreach (Process p in pArray)
            {
                if (currentProcess.Id != p.Id && currentProcess.ProcessName.ToLower() == p.ProcessName.ToLower())
                {
                    hWnd = p.MainWindowHandle;
                    return true;
                }
            }
            hWnd = IntPtr.Zero;
            return false;
        }
    }
}
