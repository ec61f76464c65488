using System;
using System.IO;

namespace PRINODOR
{
    /// <summary>
    /// Where the program keeps its data: the user's files in a per-user folder, the shipped
    /// files beside the program.
    /// </summary>
    public static class cFileTools
    {
        public static string DataFolder
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PRINODOR");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string DatabasePath { get { return Path.Combine(DataFolder, "Library.mdb"); } }
        public static string SettingsPath { get { return Path.Combine(DataFolder, "Settings.xml"); } }
        public static string RadioStationsPath { get { return Path.Combine(DataFolder, "RadioStations.ujr"); } }
        public static string ColorSchemesPath { get { return Path.Combine(DataFolder, "ColorSchemes.ucs"); } }
        public static string ColorSchemesPathOrg { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ColorSchemes.ucs"); } }
    }
}
