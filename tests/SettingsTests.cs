/*
 * Saves the program's stored data to temporary files and loads it back: settings XML, the radio
 * station store and export file, colour schemes with a shipped fallback file, and the list-view
 * column sorter. Each test writes with the save helper, loads into a fresh object and compares the
 * fields. It then feeds missing or corrupt files and expects the defaults or fallbacks, not an
 * exception. Every test takes its own folder from TestAudio.NewTempDir, so tests do not share
 * files.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using vbAccelerator.Components.HotKey;
using Xunit;

namespace PRINODOR.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsSaveAndLoadBack()
        {
            string path = Path.Combine(TestAudio.NewTempDir(), "Settings.xml");
            cSettings s = new cSettings();
            s.TrackMode = cSettings.TrackModes.RandomTrackRandomList;
            s.ListMode = cSettings.ListModes.RepeatList;
            s.TrayVisType = cSettings.TrayVisTypes.tvScope;
            s.ScanPaths.Add("/music/rock");
            s.ScanPathsEnabled.Add(false);
            s.FileColumnWidths.Add(120);
            // Writes through the three-argument indexer in both ways: setting Value on the
            // returned property, and assigning a whole new cCustomProperty.
            s.CustomProperties["CrossFader", true, "0"].Value = "2";
            s.CustomProperties["Volume", true, "50"] = new cCustomProperty("Volume", "80");
            // Two modifier flags check that a combined flag value survives the save.
            s.HotKeys.Add(new HotKey("Play", Keys.P, HotKeyModifiers.Control | HotKeyModifiers.Alt));
            s.Password = "secret";
            s.SaveSettings(path);

            // A new instance, so every value checked below must come from the file.
            cSettings l = new cSettings();
            l.LoadSettings(path);
            Assert.Equal(cSettings.TrackModes.RandomTrackRandomList, l.TrackMode);
            Assert.Equal(cSettings.ListModes.RepeatList, l.ListMode);
            Assert.Equal(cSettings.TrayVisTypes.tvScope, l.TrayVisType);
            // frmMain casts these items back to string, bool and int
            Assert.Equal("/music/rock", (string)l.ScanPaths[0]);
            Assert.False((bool)l.ScanPathsEnabled[0]);
            Assert.Equal(120, (int)l.FileColumnWidths[0]);
            Assert.Equal("2", l.CustomProperties["CrossFader", true, "0"].Value);
            // Read with false and an empty default, the test expects the saved 80, so an existing
            // entry is found whichever flag is passed.
            Assert.Equal("80", l.CustomProperties["Volume", false, ""].Value);
            Assert.Single(l.HotKeys);
            Assert.Equal(Keys.P, l.HotKeys[0].KeyCode);
            Assert.Equal(HotKeyModifiers.Control | HotKeyModifiers.Alt, l.HotKeys[0].Modifiers);
            Assert.Equal("secret", l.Password);
        }

        [Fact]
        public void MissingOrCorruptSettingsKeepDefaults()
        {
            string dir = TestAudio.NewTempDir();
            string corrupt = Path.Combine(dir, "corrupt.xml");
            // Truncated XML: the loop expects the same defaults as for a missing file, so even the
            // partly written Password x must not come through.
            File.WriteAllText(corrupt, "<cSettings><Password>x</Pass");
            foreach (string path in new[] { Path.Combine(dir, "missing.xml"), corrupt })
            {
                cSettings s = new cSettings();
                s.LoadSettings(path);
                Assert.Equal("", s.Password);
                Assert.NotNull(s.CustomProperties);
                Assert.Equal(-1, s.RadioStationIndex);
                Assert.Equal(cSettings.TrackModes.NextTrack, s.TrackMode);
            }
        }

        [Fact]
        public void RadioStationsSaveExportAndImportBack()
        {
            string dir = TestAudio.NewTempDir();
            cRadioStation rock = new cRadioStation();
            rock.StationName = "Rock";
            // A 32 by 24 bitmap checks that the logo comes back with its size.
            rock.StationLogo = new Bitmap(32, 24);
            // The percent sign must come back unchanged in the year list.
            rock.Years.Add("199%");
            rock.Genres.Add("Rock");
            rock.NoWords.Add("live");
            rock.SearchCriteria = "guitar";
            cRadioStation jazz = new cRadioStation();
            jazz.StationName = "Jazz";
            List<cRadioStation> stations = new List<cRadioStation> { rock, jazz };

            string store = Path.Combine(dir, "RadioStations.ujr");
            // Saves both stations; the count of 2 shows that Jazz, which has only a name, also
            // survives the round trip.
            cRadioHelper.SaveRadioStations(stations, store);
            Assert.Equal(2, cRadioHelper.LoadRadioStations(store).Count);

            // export the checked station, import it back
            string export = Path.Combine(dir, "export.ujr");
            // Exporting is the same save given only the chosen stations, here Rock alone.
            cRadioHelper.SaveRadioStations(new List<cRadioStation> { rock }, export);
            cRadioStation r = Assert.Single(cRadioHelper.LoadRadioStations(export));
            Assert.Equal("Rock", r.StationName);
            Assert.Equal(new[] { "199%" }, r.Years);
            Assert.Equal(new[] { "Rock" }, r.Genres);
            Assert.Equal(new[] { "live" }, r.NoWords);
            Assert.Equal("guitar", r.SearchCriteria);
            Assert.Equal(new Size(32, 24), r.StationLogo.Size);

            // A file that does not exist yields an empty list; Assert.Empty would fail on null.
            Assert.Empty(cRadioHelper.LoadRadioStations(Path.Combine(dir, "none.ujr")));
        }

        [Fact]
        public void ColorSchemesFallBackToShippedFile()
        {
            string dir = TestAudio.NewTempDir();
            string user = Path.Combine(dir, "ColorSchemes.ucs");

            // No user file exists yet, so the schemes come from the shipped file; the block below
            // deserialises that file directly to compare the count and first name.
            List<cColorScheme> shipped = cColorSchemeHelper.LoadColorSchemes(user, cFileTools.ColorSchemesPathOrg);
            using (FileStream fs = File.OpenRead(cFileTools.ColorSchemesPathOrg))
            {
                List<cColorScheme> file = (List<cColorScheme>)new BinaryFormatter().Deserialize(fs);
                Assert.Equal(file.Count, shipped.Count);
                Assert.Equal(file[0].SchemeName, shipped[0].SchemeName);
            }
            // Schemes taken from the shipped file come back flagged BuildIn.
            Assert.True(shipped[0].BuildIn);

            cColorScheme mine = new cColorScheme("Mine");
            mine.SeekLine = Color.FromArgb(1, 2, 3);
            // Appends a user scheme and saves to the user path; the reload count of 2 means the
            // shipped file holds one scheme.
            shipped.Add(mine);
            cColorSchemeHelper.SaveColorSchemes(shipped, user);
            List<cColorScheme> l = cColorSchemeHelper.LoadColorSchemes(user, cFileTools.ColorSchemesPathOrg);
            Assert.Equal(2, l.Count);
            // Compared through ToArgb because Color equality also compares names, so a read-back
            // colour with the same value could still differ.
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), l[1].SeekLine.ToArgb());

            // a corrupt user file falls back; no file at all still gives one scheme
            File.WriteAllText(user, "garbage");
            Assert.Single(cColorSchemeHelper.LoadColorSchemes(user, cFileTools.ColorSchemesPathOrg));
            // Even with null for the shipped path and a corrupt user file, one scheme comes back.
            Assert.Single(cColorSchemeHelper.LoadColorSchemes(user, null));
        }

        [Fact]
        public void ColumnSorterOrdersColumnBothWays()
        {
            ArrayList items = new ArrayList();
            foreach (string t in new[] { "b", "C", "a" })
            {
                items.Add(new ListViewItem(new[] { "x", t }));
            }
            ListViewColumnSorter sorter = new ListViewColumnSorter();
            sorter.SortColumn = 1;

            // Ascending gives a b C, so the comparison ignores case; an ordinal comparison would
            // put C first, since C is 67 and a is 97.
            sorter.Order = SortOrder.Ascending;
            items.Sort(sorter);
            Assert.Equal("a b C", Texts(items));

            sorter.Order = SortOrder.Descending;
            items.Sort(sorter);
            Assert.Equal("C b a", Texts(items));
        }

        /// <summary>
        /// Joins column 1 of each item, the column the sorter was set to, with spaces.
        /// </summary>
        private static string Texts(ArrayList items)
        {
            List<string> t = new List<string>();
            foreach (ListViewItem i in items) t.Add(i.SubItems[1].Text);
            return string.Join(" ", t);
        }
    }
}
