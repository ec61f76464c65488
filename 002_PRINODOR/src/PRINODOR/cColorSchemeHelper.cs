using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PRINODOR
{
    /// <summary>
    /// Stores colour schemes with BinaryFormatter (field-based, see cColorScheme). The user's file
    /// is cFileTools.ColorSchemesPath; the schemes shipped with the program are
    /// cFileTools.ColorSchemesPathOrg, in the same format.
    /// </summary>
    public static class cColorSchemeHelper
    {
        /// <summary>
        /// Loads the schemes in path; when that file is missing, unreadable or empty, those in
        /// fallbackPath (may be null); when both fail, one built-in scheme with the default colours.
        /// Always returns at least one scheme.
        /// </summary>
        public static List<cColorScheme> LoadColorSchemes(string path, string fallbackPath)
        {
            List<cColorScheme> schemes = Load(path);
            if (schemes == null && fallbackPath != null)
            {
                schemes = Load(fallbackPath);
            }
            if (schemes == null)
            {
                cColorScheme def = new cColorScheme("Default");
                def.BuildIn = true;
                schemes = new List<cColorScheme>();
                schemes.Add(def);
            }
            return schemes;
        }

        public static void SaveColorSchemes(List<cColorScheme> ColorSchemes, string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                new BinaryFormatter().Serialize(fs, ColorSchemes);
            }
        }

        private static List<cColorScheme> Load(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    List<cColorScheme> schemes = (List<cColorScheme>)new BinaryFormatter().Deserialize(fs);
                    return schemes.Count > 0 ? schemes : null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
