/*
 * Plays generated WAV files through a real FMOD system for 300 ms, then draws a visualisation
 * frame into a PictureBox and inspects its pixels. Play creates and starts the system and returns
 * it. Each caller owns that system and releases it in a finally block. DrawWhilePlaying copies the
 * box image before returning, so the caller keeps a bitmap of its own. A silent frame is checked
 * by comparing every inner pixel with the background at (1,1). A tone is checked by where its
 * tallest bar or its level appears.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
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
            Bitmap tone = DrawWhilePlaying(TestAudio.MakeWav(Path.Combine(dir, "tone.wav"), 44100, (20.0, 440, 0.8)), NewDisplay(), cFMODDisplay.VisType.Spectrum);
            Bitmap silence = DrawWhilePlaying(TestAudio.MakeWav(Path.Combine(dir, "silence.wav"), 44100, (20.0, 0, 0)), NewDisplay(), cFMODDisplay.VisType.Spectrum);

            // 4096 bins from an 8192-point FFT at 44100 Hz: 440 Hz falls in bin 82, one bin a pixel.
            int top = tone.Height, topColumn = -1;
            // Scans columns left to right and each column top down for the first pixel that is not
            // background, skipping a one-pixel border and the bottom two rows. The row limit
            // shrinks to the best row so far, so a later column wins only if it reaches higher.
            for (int x = 1; x < tone.Width - 1; x++)
                for (int y = 1; y < Math.Min(top, tone.Height - 2); y++)
                    if (tone.GetPixel(x, y) != tone.GetPixel(1, 1)) { top = y; topColumn = x; break; }
            // At 44100/8192, about 5.38 Hz per bin, 440 Hz gives 81.7, so bin 82; two columns
            // either side are allowed.
            Assert.InRange(topColumn, 80, 84);
            // At amplitude 0.8 the peak must reach the top quarter, above row 15 of 60.
            Assert.True(top < tone.Height / 4);

            for (int x = 1; x < silence.Width - 1; x++)
                for (int y = 1; y < silence.Height - 2; y++)
                    Assert.Equal(silence.GetPixel(1, 1), silence.GetPixel(x, y));
        }

        [Fact]
        public void GradientSpectrum_DrawsNoBarsInSilence_TakesNewColours_AndSmallSpectrumSizesDraw()
        {
            string dir = TestAudio.NewTempDir();
            string tone = TestAudio.MakeWav(Path.Combine(dir, "tone.wav"), 44100, (20.0, 440, 0.8));

            Bitmap silence = DrawWhilePlaying(TestAudio.MakeWav(Path.Combine(dir, "silence.wav"), 44100, (20.0, 0, 0)), NewDisplay(), cFMODDisplay.VisType.SpectrumLinearGradient);
            for (int x = 1; x < silence.Width - 1; x++)
                for (int y = 1; y < silence.Height - 2; y++)
                    Assert.Equal(silence.GetPixel(1, 1), silence.GetPixel(x, y));

            // A colour scheme applied after the first frame: the 440 Hz bar (bin 82) takes it.
            cFMODDisplay display = NewDisplay();
            // The first draw renders a frame with the old colours; the colour change after it
            // checks that a later frame uses the new ones.
            DrawWhilePlaying(tone, display, cFMODDisplay.VisType.SpectrumLinearGradient);
            display.SpectrumColorA = display.SpectrumColorB = display.SpectrumColorC = Color.Blue;
            Bitmap blue = DrawWhilePlaying(tone, display, cFMODDisplay.VisType.SpectrumLinearGradient);
            // (82, Height - 3) is the foot of the 440 Hz bar, just above the two bottom rows the
            // scans skip; in a 60 px box that is row 57.
            Assert.Equal(Color.Blue.ToArgb(), blue.GetPixel(82, blue.Height - 3).ToArgb());

            // Fewer bins than the box is wide.
            display = NewDisplay();
            // 64 bins in a 156 px wide box; the test passes if the draw does not throw.
            display.SpectrumSize = 64;
            DrawWhilePlaying(tone, display, cFMODDisplay.VisType.Spectrum);
        }

        [Fact]
        public void VuMeter_DrawsInItsDefaultColours_AndTheBoxShowsOnlyFinishedFrames()
        {
            // Constructing without arguments must not throw.
            new VuMeter();

            string wav = TestAudio.MakeWav(Path.Combine(TestAudio.NewTempDir(), "tone.wav"), 44100, (20.0, 440, 0.8));
            FMOD.System system = Play(wav);
            PictureBox box = new PictureBox();
            box.Size = new Size(10, 100);
            // Left channel, drawn bottom up into a 10 by 100 box.
            VuMeter vu = new VuMeter(ref system, ref box, VuMeter.VuMeterTypes.Left, VuMeter.VuMeterDirections.DownUp, false);
            // UpdateBufferL is private; it copies the drawn frame into the box, and the Lime
            // checks show that DrawVUMetersEx alone leaves the box unchanged.
            MethodInfo update = typeof(VuMeter).GetMethod("UpdateBufferL", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                vu.DrawVUMetersEx();
                update.Invoke(vu, null);
                Assert.Null(vu.LastException);
                Bitmap frame = (Bitmap)box.Image;
                // A 0.8 level: red from the bottom up to 80 px, black above it.
                Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(5, 95).ToArgb());
                // Level 0.8 of 100 px fills rows 20 to 99, so row 95 is red and row 10 is above
                // the bar.
                Assert.Equal(Color.Black.ToArgb(), frame.GetPixel(5, 10).ToArgb());

                // The next frame is drawn off screen; the box shows it once it is copied over.
                vu.vuLeftColor = Color.Lime;
                vu.DrawVUMetersEx();
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)box.Image).GetPixel(5, 95).ToArgb());
                update.Invoke(vu, null);
                Assert.Equal(Color.Lime.ToArgb(), ((Bitmap)box.Image).GetPixel(5, 95).ToArgb());
            }
            finally
            {
                // Releases the FMOD system even when an assert fails.
                system.release();
            }
        }

        /// <summary>
        /// Grid, peak marks and compressor info are turned off, so only the bars differ from the
        /// background colour that the checks compare against.
        /// </summary>
        static cFMODDisplay NewDisplay()
        {
            cFMODDisplay display = new cFMODDisplay();
            display.AutoRedraw = true;
            display.DrawGrid = false;
            display.DrawPeak = false;
            display.ShowCompressorInfo = false;
            return display;
        }

        /// <summary>Starts the file playing and gives its FMOD system 300 ms of play.</summary>
        static FMOD.System Play(string file)
        {
            FMOD.System system = null;
            FMOD.Sound sound = null;
            FMOD.Channel channel = null;
            FMOD.Factory.System_Create(ref system);
            system.init(2, FMOD.INITFLAGS.NORMAL, IntPtr.Zero);
            system.createStream(file, FMOD.MODE.DEFAULT, ref sound);
            system.playSound(FMOD.CHANNELINDEX.FREE, sound, false, ref channel);
            // An 8192-point window at 44100 Hz needs about 186 ms of audio, so 300 ms leaves the
            // readers a full window of the tone.
            Thread.Sleep(300);
            return system;
        }

        static Bitmap DrawWhilePlaying(string file, cFMODDisplay display, cFMODDisplay.VisType type)
        {
            PictureBox box = new PictureBox();
            box.Size = new Size(156, 60);

            FMOD.System system = Play(file);
            try
            {
                display.DrawVisualization(system, box, type, false, 1f);
            }
            finally
            {
                system.release();
            }
            // The copy leaves the caller a bitmap independent of the box.
            return new Bitmap(box.Image);
        }
    }
}
