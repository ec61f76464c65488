using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PRINODOR
{
    /// <summary>
    /// Stores radio stations, logos included (BinaryFormatter). The same file format serves the
    /// program's own store and the *.ujr export/import.
    /// </summary>
    public static class cRadioHelper
    {
        /// <summary>
        /// Returns the stations in the file; a missing or unreadable file gives an empty list.
        /// </summary>
        public static List<cRadioStation> LoadRadioStations(string path)
        {
            if (!File.Exists(path))
            {
                return new List<cRadioStation>();
            }
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    return (List<cRadioStation>)new BinaryFormatter().Deserialize(fs);
                }
            }
            catch
            {
                return new List<cRadioStation>();
            }
        }

        public static void SaveRadioStations(List<cRadioStation> RadioStations, string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                new BinaryFormatter().Serialize(fs, RadioStations);
            }
        }
    }
}
