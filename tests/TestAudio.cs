using System;
using System.IO;
using Xunit;

// The tests share the forms' thread and the per-user data folder: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRINODOR.Tests
{
    /// <summary>Test data: temporary folders and 16-bit PCM WAV files made on the spot.</summary>
    public static class TestAudio
    {
        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "prinodor-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a stereo WAV of the given segments: each (seconds, frequency Hz, amplitude 0..1);
        /// frequency 0 gives silence.
        /// </summary>
        public static string MakeWav(string path, int rate, params (double seconds, double freq, double amp)[] segments)
        {
            using (var ms = new MemoryStream())
            {
                var w = new BinaryWriter(ms);
                long n = 0;
                foreach (var s in segments)
                {
                    int frames = (int)(s.seconds * rate);
                    for (int i = 0; i < frames; i++, n++)
                    {
                        short v = (short)(s.freq > 0 ? Math.Sin(2 * Math.PI * s.freq * n / rate) * s.amp * short.MaxValue : 0);
                        w.Write(v); w.Write(v);
                    }
                }
                byte[] data = ms.ToArray();
                using (var f = new BinaryWriter(File.Create(path)))
                {
                    f.Write("RIFF".ToCharArray()); f.Write(36 + data.Length); f.Write("WAVE".ToCharArray());
                    f.Write("fmt ".ToCharArray()); f.Write(16); f.Write((short)1); f.Write((short)2);
                    f.Write(rate); f.Write(rate * 4); f.Write((short)4); f.Write((short)16);
                    f.Write("data".ToCharArray()); f.Write(data.Length); f.Write(data);
                }
            }
            return path;
        }

        /// <summary>A short MP3 of silent MPEG-1 layer III frames, tagged through TagLib.</summary>
        public static string MakeMp3(string path, string title, string artist, string album, string genre, uint year)
        {
            byte[] frame = new byte[417];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0xC0; // 128 kbit/s, 44.1 kHz, mono
            using (var s = File.Create(path))
                for (int i = 0; i < 40; i++) s.Write(frame, 0, frame.Length);
            using (var f = TagLib.File.Create(path))
            {
                f.Tag.Title = title; f.Tag.Performers = new[] { artist }; f.Tag.Genres = new[] { genre };
                f.Tag.Year = year; f.Tag.Album = album;
                f.Save();
            }
            return path;
        }
    }
}
