using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PRINODOR.Tests
{
    /// <summary>The visualisation drawn from what FMOD is playing.</summary>
    public class VisualizationTests
    {
        [Fact]
        public void Spectrum_OfAPlayingTone_PeaksAtItsFrequency_AndSilenceDrawsNone()
        {
            string dir = TestAudio.NewTempDir();
            Bitmap tone = DrawSpectrumWhilePlaying(TestAudio.MakeWav(Path.Combine(dir, "tone.wav"), 44100, (20.0, 440, 0.8)));
            Bitmap silence = DrawSpectrumWhilePlaying(TestAudio.MakeWav(Path.Combine(dir, "silence.wav"), 44100, (20.0, 0, 0)));

            // 4096 bins from an 8192-point FFT at 44100 Hz: 440 Hz falls in bin 82, one bin a pixel.
            int top = tone.Height, topColumn = -1;
            for (int x = 1; x < tone.Width - 1; x++)
                for (int y = 1; y < Math.Min(top, tone.Height - 2); y++)
                    if (tone.GetPixel(x, y) != tone.GetPixel(1, 1)) { top = y; topColumn = x; break; }
            Assert.InRange(topColumn, 80, 84);
            Assert.True(top < tone.Height / 4);

            for (int x = 1; x < silence.Width - 1; x++)
                for (int y = 1; y < silence.Height - 2; y++)
                    Assert.Equal(silence.GetPixel(1, 1), silence.GetPixel(x, y));
        }

        static Bitmap DrawSpectrumWhilePlaying(string file)
        {
            cFMODDisplay display = new cFMODDisplay();
            display.AutoRedraw = true;
            display.DrawGrid = false;
            display.DrawPeak = false;
            display.ShowCompressorInfo = false;
            PictureBox box = new PictureBox();
            box.Size = new Size(156, 60);

            FMOD.System system = null;
            FMOD.Sound sound = null;
            FMOD.Channel channel = null;
            FMOD.Factory.System_Create(ref system);
            system.init(2, FMOD.INITFLAGS.NORMAL, IntPtr.Zero);
            system.createStream(file, FMOD.MODE.DEFAULT, ref sound);
            system.playSound(FMOD.CHANNELINDEX.FREE, sound, false, ref channel);
            Thread.Sleep(300);
            display.DrawVisualization(system, box, cFMODDisplay.VisType.Spectrum, false, 1f);
            system.release();
            return new Bitmap(box.Image);
        }
    }
}
