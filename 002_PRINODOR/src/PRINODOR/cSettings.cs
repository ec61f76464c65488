/*
 * Holds all saved program state as public fields: playback position and modes, options, window and
 * column layout, and visualization values. SaveSettings writes the whole object as XML.
 * LoadSettings reads the file into a second instance and copies every public instance field onto
 * this one, so code holding a reference to this object sees the loaded values. XmlSerializer
 * ignores elements it does not know, so a renamed field loads with its default value instead of
 * the stored one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using vbAccelerator.Components.HotKey;

namespace PRINODOR
{
    /// <summary>
    /// The program's settings, stored as XML (XmlSerializer) in cFileTools.SettingsPath.
    /// </summary>
    public class cSettings
    {
        // The next-mode helpers count through these values from 0 and wrap, so they stay
        // contiguous and in this order.
        public enum TrackModes
        {
            /// <summary>
            /// XmlSerializer stores enum values by name, so renaming a member makes older files
            /// fail to deserialize; LoadSettings then keeps every field at its default, not just
            /// this one.
            /// </summary>
            NextTrack,
            RandomTrack,
            RandomTrackRandomList,
            Repeat,
            Stop
        }

        public enum ListModes
        {
            NextList,
            RandomList,
            RepeatList,
            Stop
        }

        public enum TrayVisTypes
        {
            tvVUMeters,
            tvScope,
            tvStaticIcon
        }

        #region Playing state
        public bool PartyMode = false;
        public bool MasterMode = false;
        public bool PlayingFromPlaylist = false;
        /// <summary>The path of the last folder (not a database ID).</summary>
        public string LastFolderID = "";
        /// <summary>The name of the last file (not a database ID).</summary>
        public string LastFileID = "";
        public string LastFileName = "";
        public string LastFilePath = "";
        public int LastPlaylistID = -1;
        public int LastPlaylistFileID = -1;
        /// <summary>Milliseconds.</summary>
        public double LastPosition = 0;
        /// <summary>-1 = radio off.</summary>
        public int RadioStationIndex = -1;
        public TrackModes TrackMode = TrackModes.NextTrack;
        public ListModes ListMode = ListModes.NextList;
        /// <summary>
        /// This is an untyped ArrayList, so XmlSerializer writes each item with its runtime type;
        /// items must be types it handles without extra declarations, such as strings or numbers.
        /// </summary>
        public ArrayList RandomPlayedTracks = new ArrayList();
        public float Volume = 1f;
        #endregion

        #region Options
        public string CopyToFolder = "";
        /// <summary>"" = no password.</summary>
        public string Password = "";
        public bool MinimizeToTray = false;
        public bool AllowOneInstanceOnly = false;
        public bool EnableSpectrum = true;
        public bool EnableVuMeters = true;
        public TrayVisTypes TrayVisType = TrayVisTypes.tvVUMeters;
        public int ColorSchemeIndex = 0;
        public double WaveFormQuality = 1;
        /// <summary>
        /// ScanPathsEnabled sits alongside this list and is kept by position, so the two lists are
        /// read in parallel by index.
        /// </summary>
        public ArrayList ScanPaths = new ArrayList();
        public ArrayList ScanPathsEnabled = new ArrayList();
        public List<HotKey> HotKeys = new List<HotKey>();
        public cCustomPropertyCollection CustomProperties = new cCustomPropertyCollection();
        #endregion

        #region Window and lists
        /// <summary>0 = no size saved yet.</summary>
        public int WindowWidth = 0;
        public int WindowHeight = 0;
        public int WindowState = 0;
        public int SplitterHDistance = 0;
        public int SplitterVDistance = 0;
        public ArrayList SystemFolderColumnWidths = new ArrayList();
        public ArrayList FileColumnWidths = new ArrayList();
        public ArrayList PlaylistColumnWidths = new ArrayList();
        public ArrayList PartylistColumnWidths = new ArrayList();
        #endregion

        #region Visualization
        public int VisualizationMode = 0;
        public int m_FMOD_SpectrumSeparation = 1;
        public int m_FMOD_SPECTRUMSIZE = 4096;
        public int m_FMOD_WAVEDATASIZE = 512;
        /// <summary>
        /// Stored as an int because the field holds the SmoothingMode enum value cast to its
        /// number.
        /// </summary>
        public int m_FMOD_SmoothingMode = (int)System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
        public bool m_FMOD_UseExternalVU = false;
        public bool m_FMOD_DrawPeak = true;
        public bool m_FMOD_DrawGrid = true;
        public bool m_FMOD_AutoRedraw = false;
        #endregion

        public void SaveSettings(string path)
        {
            // Constructing the serializer fails if any field type cannot be serialized to XML,
            // including HotKey or cCustomPropertyCollection; here that exception reaches the
            // caller.
            XmlSerializer xs = new XmlSerializer(typeof(cSettings));
            // This StreamWriter constructor overwrites an existing file.
            using (StreamWriter sw = new StreamWriter(path))
            {
                xs.Serialize(sw, this);
            }
        }

        /// <summary>
        /// Copies the stored values into this instance. A missing or unreadable file leaves the
        /// current (default) values.
        /// </summary>
        public void LoadSettings(string path)
        {
            // A first run has no file, so the field initializers above are the defaults.
            if (!File.Exists(path))
            {
                return;
            }

            cSettings loaded;
            // Any error, such as malformed XML or an unknown enum name, is swallowed before
            // anything is copied, so this instance is never left half loaded.
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(cSettings));
                using (StreamReader sr = new StreamReader(path))
                {
                    loaded = (cSettings)xs.Deserialize(sr);
                }
            }
            catch
            {
                return;
            }

            // Collection fields are replaced by the loaded instance's objects. A list reference
            // taken from this instance before loading no longer reflects the settings afterwards.
            foreach (FieldInfo fi in typeof(cSettings).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                fi.SetValue(this, fi.GetValue(loaded));
            }
            // The copied value can be null, depending on the file's contents; this guarantees
            // later code a usable collection for this one field.
            if (CustomProperties == null)
            {
                CustomProperties = new cCustomPropertyCollection();
            }
        }
    }
}
