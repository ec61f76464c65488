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
    }
}
