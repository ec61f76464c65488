// Stand-in for the FMOD Ex audio engine and its sound device, which can't be had here.
// It opens a file and decodes it for real (PCM WAV itself, MP3/MP2 through the NuGet package
// NLayer), "plays" it by the clock with no sound device, and answers position, length, volume,
// pause, wave data and spectrum (an FFT) from the decoded samples at the play position.
// Only the members the program calls are here.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_FILE_NOTFOUND,
        ERR_FORMAT,
        ERR_FILE_EOF,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM
    }

    public enum TIMEUNIT
    {
        MS = 0x1,
        PCM = 0x2,
        PCMBYTES = 0x4
    }

    public enum MODE
    {
        DEFAULT = 0x0
    }

    public enum INITFLAGS
    {
        NORMAL = 0x0
    }

    public enum CHANNELINDEX
    {
        FREE = -1
    }

    public enum SOUND_FORMAT
    {
        NONE,
        PCM16
    }

    public enum DSP_RESAMPLER
    {
        LINEAR
    }

    public enum DSP_FFT_WINDOW
    {
        TRIANGLE
    }

    public class Factory
    {
        public static RESULT System_Create(ref System system)
        {
            system = new System();
            return RESULT.OK;
        }
    }

    /// <summary>
    /// The engine. Its channels advance with the clock; the visualisation reads the mix from
    /// another thread, so every state access holds Sync.
    /// </summary>
    public class System
    {
        internal static readonly object Sync = new object();
        internal List<Channel> channels = new List<Channel>();

        /// <summary>
        /// FMOD opens the output device here and sets up maxchannels channels; this stub ignores
        /// all three arguments and opens nothing.
        /// </summary>
        public RESULT init(int maxchannels, INITFLAGS flags, IntPtr extradriverdata)
        {
            return RESULT.OK;
        }

        /// <summary>
        /// FMOD opens a stream that decodes while it plays and honours mode; here mode is ignored
        /// and the whole file is decoded into memory at once.
        /// </summary>
        public RESULT createStream(string name, MODE mode, ref Sound sound)
        {
            if (!File.Exists(name))
                return RESULT.ERR_FILE_NOTFOUND;
            Sound s = new Sound();
            s.system = this;
            try
            {
                if (!s.Decode(name))
                    return RESULT.ERR_FORMAT;
            }
            catch (Exception)
            {
                return RESULT.ERR_FORMAT;
            }
            sound = s;
            return RESULT.OK;
        }

        /// <summary>
        /// channelid is ignored, and each call adds a new channel with no limit, whereas FMOD takes
        /// a channel from the pool that init sets up.
        /// </summary>
        public RESULT playSound(CHANNELINDEX channelid, Sound sound, bool paused, ref Channel channel)
        {
            lock (Sync)
            {
                if (sound == null || sound.data == null)
                    return RESULT.ERR_INVALID_HANDLE;
                Channel c = new Channel();
                c.system = this;
                c.sound = sound;
                c.paused = paused;
                if (!paused)
                    c.clock.Start();
                channels.Add(c);
                channel = c;
                return RESULT.OK;
            }
        }

        /// <summary>Drops the channels that have ended or were stopped.</summary>
        public RESULT update()
        {
            lock (Sync)
            {
                channels.RemoveAll(delegate(Channel c) { c.Position(); return c.stopped; });
                return RESULT.OK;
            }
        }

        /// <summary>The output is stereo; only the channel count is reported.</summary>
        public RESULT getSoftwareFormat(ref int samplerate, ref SOUND_FORMAT format, ref int numoutputchannels, ref int maxinputchannels, ref DSP_RESAMPLER resamplemethod, ref int bits)
        {
            // samplerate, format, maxinputchannels, resamplemethod and bits keep the caller's
            // values, where FMOD fills in every argument.
            numoutputchannels = 2;
            return RESULT.OK;
        }

        /// <summary>
        /// The last numvalues output samples of the output channel, ending at the play position:
        /// the mix of the playing channels, each after its volume.
        /// </summary>
        public RESULT getWaveData(float[] wavearray, int numvalues, int channeloffset)
        {
            lock (Sync)
            {
                Mix(wavearray, numvalues, channeloffset);
                return RESULT.OK;
            }
        }

        /// <summary>
        /// Magnitudes of an FFT of the last 2 * numvalues output samples (windowed), bin 0 (DC) to
        /// numvalues - 1 (just below half the sample rate). numvalues must be a power of two.
        /// </summary>
        public RESULT getSpectrum(float[] spectrumarray, int numvalues, int channeloffset, DSP_FFT_WINDOW windowtype)
        {
            // windowtype is ignored and a triangle window is always applied, where FMOD applies
            // the window that is asked for.
            int n = numvalues * 2;
            if (numvalues < 1 || (numvalues & (numvalues - 1)) != 0)
                return RESULT.ERR_INVALID_PARAM;
            float[] samples = new float[n];
            lock (Sync)
            {
                Mix(samples, n, channeloffset);
            }
            double[] re = new double[n];
            double[] im = new double[n];
            for (int i = 0; i < n; i++)
                re[i] = samples[i] * (1.0 - Math.Abs(2.0 * i / (n - 1) - 1.0));
            FFT(re, im);
            for (int k = 0; k < numvalues; k++)
                spectrumarray[k] = (float)(2.0 * Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / n);
            return RESULT.OK;
        }

        public RESULT close()
        {
            lock (Sync)
            {
                foreach (Channel c in channels.ToArray())
                    c.stop();
                return RESULT.OK;
            }
        }

        public RESULT release()
        {
            // FMOD's release also frees the system object; here it only stops the channels, and
            // the object stays usable.
            return close();
        }

        void Mix(float[] buffer, int count, int channeloffset)
        {
            for (int i = 0; i < count; i++)
                buffer[i] = 0;
            foreach (Channel c in channels)
            {
                c.Position();
                if (c.stopped || c.paused || c.sound.data == null)
                    continue;
                Sound s = c.sound;
                long end = (long)(c.start * s.rate / 1000.0);
                int ch = Math.Min(channeloffset, s.channels - 1);
                for (int i = 0; i < count; i++)
                {
                    long frame = end - count + i;
                    if (frame >= 0 && frame < s.frames)
                        buffer[i] += s.data[frame * s.channels + ch] / 32768f * c.volume;
                }
            }
        }

        /// <summary>In-place iterative radix-2 FFT; the length is a power of two.</summary>
        static void FFT(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j |= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double ang = -2 * Math.PI / len;
                double wr = Math.Cos(ang), wi = Math.Sin(ang);
                for (int i = 0; i < n; i += len)
                {
                    double cr = 1, ci = 0;
                    for (int k = 0; k < len / 2; k++)
                    {
                        int a = i + k, b = i + k + len / 2;
                        double xr = re[b] * cr - im[b] * ci;
                        double xi = re[b] * ci + im[b] * cr;
                        re[b] = re[a] - xr; im[b] = im[a] - xi;
                        re[a] += xr; im[a] += xi;
                        double t = cr * wr - ci * wi;
                        ci = cr * wi + ci * wr;
                        cr = t;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A decoded file: interleaved 16-bit samples. readData hands them out from the start as
    /// 16-bit little-endian PCM.
    /// </summary>
    public class Sound
    {
        internal System system;
        internal short[] data;
        internal int channels, rate;
        internal long frames;
        long readpos;

        public RESULT getLength(ref uint length, TIMEUNIT lengthtype)
        {
            if (rate == 0)
                return RESULT.ERR_INVALID_HANDLE;
            if (lengthtype == TIMEUNIT.MS)
                length = (uint)(frames * 1000 / rate);
            else if (lengthtype == TIMEUNIT.PCM)
                length = (uint)frames;
            else
                length = (uint)(frames * channels * 2);
            return RESULT.OK;
        }

        public RESULT getFormat(ref SOUND_FORMAT format, ref int channels, ref int bits)
        {
            format = SOUND_FORMAT.PCM16;
            channels = this.channels;
            bits = 16;
            return RESULT.OK;
        }

        public RESULT getDefaults(ref float frequency, ref int priority)
        {
            frequency = rate;
            priority = 128;
            return RESULT.OK;
        }

        public RESULT readData(byte[] buffer, uint lenbytes, ref uint read)
        {
            lock (System.Sync)
            {
                if (data == null)
                    return RESULT.ERR_INVALID_HANDLE;
                long n = Math.Min(Math.Min(lenbytes, buffer.Length) / 2, data.Length - readpos);
                Buffer.BlockCopy(data, (int)(readpos * 2), buffer, 0, (int)(n * 2));
                readpos += n;
                read = (uint)(n * 2);
                return n == 0 ? RESULT.ERR_FILE_EOF : RESULT.OK;
            }
        }

        /// <summary>Frees the samples; channels playing this sound stop.</summary>
        public RESULT release()
        {
            lock (System.Sync)
            {
                foreach (Channel c in system.channels.ToArray())
                    if (c.sound == this)
                        c.stop();
                data = null;
                return RESULT.OK;
            }
        }

        internal bool Decode(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                BinaryReader br = new BinaryReader(fs);
                if (fs.Length >= 12 && Id(br) == "RIFF")
                {
                    br.ReadInt32();
                    if (Id(br) != "WAVE")
                        return false;
                    return DecodeWav(br);
                }
            }
            string ext = Path.GetExtension(path).ToLower();
            if (ext == ".mp3" || ext == ".mp2" || ext == ".mp1")
                return DecodeMpeg(path);
            return false;
        }

        static string Id(BinaryReader br)
        {
            return Encoding.ASCII.GetString(br.ReadBytes(4));
        }

        /// <summary>Integer PCM WAV of 8, 16, 24 or 32 bits.</summary>
        bool DecodeWav(BinaryReader br)
        {
            int bits = 0, align = 0;
            bool pcm = false;
            while (br.BaseStream.Position + 8 <= br.BaseStream.Length)
            {
                string id = Id(br);
                long size = br.ReadUInt32();
                long next = br.BaseStream.Position + size + (size & 1);
                if (id == "fmt ")
                {
                    int tag = br.ReadInt16();
                    channels = br.ReadInt16();
                    rate = br.ReadInt32();
                    br.ReadInt32();
                    align = br.ReadInt16();
                    bits = br.ReadInt16();
                    pcm = tag == 1 || tag == -2;
                }
                else if (id == "data")
                {
                    if (!pcm || channels < 1 || rate < 1 || bits < 8 || bits > 32)
                        return false;
                    int bytes = bits / 8;
                    size = Math.Min(size, br.BaseStream.Length - br.BaseStream.Position);
                    frames = size / align;
                    data = new short[frames * channels];
                    byte[] raw = br.ReadBytes((int)(frames * align));
                    for (long f = 0; f < frames; f++)
                        for (int c = 0; c < channels; c++)
                        {
                            int o = (int)(f * align + c * bytes);
                            // Take the top two bytes of the sample; 8-bit samples are unsigned.
                            if (bytes == 1)
                                data[f * channels + c] = (short)((raw[o] - 128) << 8);
                            else
                                data[f * channels + c] = (short)(raw[o + bytes - 2] | (raw[o + bytes - 1] << 8));
                        }
                    return frames > 0;
                }
                br.BaseStream.Position = next;
            }
            return false;
        }

        bool DecodeMpeg(string path)
        {
            using (NLayer.MpegFile mp = new NLayer.MpegFile(path))
            {
                channels = mp.Channels;
                rate = mp.SampleRate;
                List<short> samples = new List<short>();
                float[] buffer = new float[4608];
                int n;
                while ((n = mp.ReadSamples(buffer, 0, buffer.Length)) > 0)
                    for (int i = 0; i < n; i++)
                        samples.Add((short)(Math.Max(-1f, Math.Min(1f, buffer[i])) * short.MaxValue));
                data = samples.ToArray();
                frames = data.Length / channels;
            }
            return frames > 0;
        }
    }

    /// <summary>
    /// A playing sound. Its position is the position where it was last started or moved plus the
    /// time run since; at the sound's end it stops there.
    /// </summary>
    public class Channel
    {
        internal System system;
        internal Sound sound;
        internal Stopwatch clock = new Stopwatch();
        internal double start;
        internal bool paused, stopped, released;
        internal float volume = 1f;

        /// <summary>Brings the position up to the clock and stops the channel at the end.</summary>
        internal double Position()
        {
            double length = sound.frames * 1000.0 / sound.rate;
            start += clock.Elapsed.TotalMilliseconds;
            if (clock.IsRunning)
                clock.Restart();
            else
                clock.Reset();
            if (start >= length)
            {
                start = length;
                stopped = true;
                clock.Reset();
            }
            return start;
        }

        public RESULT isPlaying(ref bool isplaying)
        {
            lock (System.Sync)
            {
                // A channel stopped by stop() is an invalid handle, as with the engine.
                if (released)
                    return RESULT.ERR_INVALID_HANDLE;
                Position();
                isplaying = !stopped;
                return RESULT.OK;
            }
        }

        public RESULT getPaused(ref bool paused)
        {
            lock (System.Sync)
            {
                paused = this.paused;
                return RESULT.OK;
            }
        }

        public RESULT setPaused(bool paused)
        {
            lock (System.Sync)
            {
                Position();
                this.paused = paused;
                if (paused || stopped)
                    clock.Reset();
                else if (!clock.IsRunning)
                    clock.Start();
                return RESULT.OK;
            }
        }

        public RESULT getPosition(ref uint position, TIMEUNIT postype)
        {
            lock (System.Sync)
            {
                double ms = Position();
                // Any unit other than PCM is treated as milliseconds, where FMOD converts each
                // time unit, such as PCMBYTES.
                position = postype == TIMEUNIT.PCM ? (uint)(ms * sound.rate / 1000) : (uint)ms;
                return RESULT.OK;
            }
        }

        public RESULT setPosition(uint position, TIMEUNIT postype)
        {
            lock (System.Sync)
            {
                Position();
                if (stopped)
                    return RESULT.ERR_INVALID_HANDLE;
                // As in getPosition, a unit other than PCM is taken as milliseconds here, unlike
                // FMOD.
                start = postype == TIMEUNIT.PCM ? position * 1000.0 / sound.rate : position;
                if (clock.IsRunning)
                    clock.Restart();
                Position();
                return RESULT.OK;
            }
        }

        public RESULT getVolume(ref float volume)
        {
            lock (System.Sync)
            {
                volume = this.volume;
                return RESULT.OK;
            }
        }

        public RESULT setVolume(float volume)
        {
            lock (System.Sync)
            {
                this.volume = Math.Max(0f, Math.Min(1f, volume));
                return RESULT.OK;
            }
        }

        public RESULT stop()
        {
            lock (System.Sync)
            {
                Position();
                stopped = released = true;
                clock.Reset();
                system.channels.Remove(this);
                return RESULT.OK;
            }
        }
    }
}
