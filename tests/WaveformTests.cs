/*
 * Feeds generated WAV files to cWaveFormTools and checks the peak list it builds, its progress
 * events and its cancellation. It then checks that data saved for a sound file loads back until
 * that file is rewritten.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PRINODOR.Tests
{
    /// <summary>The seek-bar waveform: decoding a file into block peaks, and its .uwf cache.</summary>
    public class WaveformTests
    {
        [Fact]
        public void GetWaveFormData_GivesOnePeakPerTenthOfASecond_HighWhereLoud()
        {
            // At 8000 Hz, one second at 0.05 amplitude, then one second at 0.9.
            string wav = TestAudio.MakeWav(Path.Combine(TestAudio.NewTempDir(), "a.wav"), 8000, (1.0, 440, 0.05), (1.0, 440, 0.9));
            cWaveFormTools wt = new cWaveFormTools();
            List<int> progress = new List<int>();
            wt.ReadingAudioData += (p, c) => progress.Add(p);

            // Two seconds give 20 peaks; progress is expected in four steps of 25 percent.
            cWaveFormData d = wt.GetWaveFormData(wav, 1, 25);

            Assert.Equal(20, d.audiolength);
            Assert.Equal(20, d.peakdata.Length);
            // 0.05 of 32767 is about 1638, inside the band from 1000 to 0.06 of 32767, about 1966.
            Assert.All(d.peakdata.Take(10), p => Assert.InRange(p, 1000, 0.06 * short.MaxValue));
            // 0.9 of 32767 is about 29490, inside the band from about 27852 to 32767.
            Assert.All(d.peakdata.Skip(10), p => Assert.InRange(p, 0.85 * short.MaxValue, short.MaxValue));
            Assert.Equal(d.peakdata.Max(), d.globalpeak);
            Assert.Equal(new[] { 25, 50, 75, 100 }, progress);
        }

        [Fact]
        public void GetWaveFormData_ReturnsNull_WhenCancelledOrUnreadable()
        {
            string dir = TestAudio.NewTempDir();
            string wav = TestAudio.MakeWav(Path.Combine(dir, "a.wav"), 8000, (2.0, 440, 0.5));
            cWaveFormTools wt = new cWaveFormTools();
            // Cancelling from the first progress event makes the call return null instead of
            // partial data.
            wt.ReadingAudioData += (p, c) => wt.GlobalCancel = true;
            Assert.Null(wt.GetWaveFormData(wav, 1, 10));

            string bad = Path.Combine(dir, "b.ogg");
            File.WriteAllText(bad, "not audio");
            // Text under an .ogg name does not decode and also gives null.
            Assert.Null(new cWaveFormTools().GetWaveFormData(bad, 1, 10));
        }

        [Fact]
        public void SavedWaveForm_LoadsBack_UntilTheSoundFileChanges()
        {
            string wav = TestAudio.MakeWav(Path.Combine(TestAudio.NewTempDir(), "a.wav"), 8000, (1.0, 440, 0.5), (0.5, 0, 0));
            cWaveFormTools wt = new cWaveFormTools();
            cWaveFormData d = wt.GetWaveFormData(wav, 2, 50);
            Assert.True(wt.SaveWaveFormData(wav, d, true));

            cWaveFormData back = wt.LoadWaveFormData(wav, 2, false);
            Assert.Equal(d.peakdata, back.peakdata);
            Assert.Equal(d.globalpeak, back.globalpeak);
            Assert.Equal(d.audiolength, back.audiolength);

            // Rewriting the WAV without its silent tail changes the file, so the saved data no
            // longer loads and null comes back.
            TestAudio.MakeWav(wav, 8000, (1.0, 440, 0.5));
            Assert.Null(wt.LoadWaveFormData(wav, 2, false));
        }
    }
}
