using System;
using System.Windows.Forms;

namespace PRINODOR
{
    static class Program
    {
        /// <summary>
        /// Starts the jukebox. With "allow one instance only" set, a second start brings the
        /// running window to the front and ends.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The sound cue paths (Path.Combine("sounds", ...)) are relative to the program folder.
            Environment.CurrentDirectory = Application.StartupPath;

            cSettings s = new cSettings();
            s.LoadSettings(cFileTools.SettingsPath);
            IntPtr hWnd;
            if (s.AllowOneInstanceOnly && SingleApplication.IsAlreadyRunning(out hWnd))
            {
                SingleApplication.SwitchToCurrentInstance(hWnd);
                return;
            }

            Application.Run(new frmMain());
        }
    }
}
