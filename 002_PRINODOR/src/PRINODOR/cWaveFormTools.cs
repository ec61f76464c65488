/*
 * Turns an audio file into a cWaveFormData summary and caches it on disk. GetWaveFormData decodes
 * the file through FMOD, and SaveWaveFormData writes the result to a hidden .uwf file next to the
 * sound file. LoadWaveFormData reads it back only while the sound file's size, write time and
 * name, and the scale, still match what was saved. RemoveUWF deletes that cache file, and
 * SupportedFormat checks a path's extension against supportedFormats.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PRINODOR
{
    public class cWaveFormTools
    {
        public static readonly string supportedFormats = "*.mp3;*.mp2;*.wav;*.flac;*.ogg";

        /// <summary>
        /// Lowercases both sides, so "Song.MP3" matches "*.mp3;"; the appended ';' lets the last
        /// entry, "*.ogg", match as a whole too.
        /// </summary>
        public static bool SupportedFormat(string pathOrFile)
        {
            // The extension must match a whole "*.ext" entry of the list, so an empty extension or a
            // partial one such as ".mp" is not supported.
            if ((cWaveFormTools.supportedFormats.ToLower() + ";").IndexOf("*" + System.IO.Path.GetExtension(pathOrFile).ToLower() + ";") == -1)
                return false;
            return true;
        }

        public delegate void ReadingAudioDataHandler(int Progress, bool Cancel);
        public event ReadingAudioDataHandler ReadingAudioData;
        public int VersionMatch = 3;

        /// <summary>
        /// Checked before each block and again after decoding; setting it makes GetWaveFormData
        /// return null. The Cancel argument of ReadingAudioData is passed by value, so a handler
        /// can stop the read only through this field.
        /// </summary>
        public bool GlobalCancel;

        public cWaveFormTools()
        {}

        /// <summary>
        /// Decodes the whole file through FMOD into one block per 1/(10 * wScale) second: peakdata
        /// holds each block's peak |sample|, weakdata its mean |sample|. ReadingAudioData is raised
        /// every callbackpct percent. Returns null on GlobalCancel or when the file can't be read.
        /// </summary>
        public cWaveFormData GetWaveFormData(string SoundFile, double wScale, int callbackpct)
        {
            FMOD.System system = null;
            FMOD.Sound sound = null;

            try
            {
                FileInfo fi = new FileInfo(SoundFile);
                // Each call builds and releases its own FMOD system, so nothing is shared between
                // calls; the finally block releases both objects on every exit, including the
                // early null returns.
                FMOD.Factory.System_Create(ref system);
                system.init(1, FMOD.INITFLAGS.NORMAL, IntPtr.Zero);
                if (system.createStream(SoundFile, FMOD.MODE.DEFAULT, ref sound) != FMOD.RESULT.OK)
                    return null;

                FMOD.SOUND_FORMAT format = FMOD.SOUND_FORMAT.NONE;
                int channels = 0, bits = 0, priority = 0;
                float frequency = 0;
                uint frames = 0;
                sound.getFormat(ref format, ref channels, ref bits);
                sound.getDefaults(ref frequency, ref priority);
                sound.getLength(ref frames, FMOD.TIMEUNIT.PCM);

                // Frames per block: at 44100 Hz and wScale 1, 44100 / 10 = 4410 frames, which is
                // ten blocks per second; Math.Max keeps at least one frame when the scale is very
                // large.
                int blockframes = Math.Max(1, (int)(frequency / (10 * wScale)));
                // Ceiling division counts a partial final block: 441000 frames give 100 blocks and
                // 441001 give 101. Zero frames give zero blocks, empty arrays and a globalpeak of
                // 0.
                int blocks = (int)((frames + blockframes - 1) / blockframes);
                short[] peakdata = new short[blocks];
                short[] weakdata = new short[blocks];
                short globalpeak = 0;
                // Sized for two bytes per sample per channel; each block reads that many bytes
                // from the stream.
                byte[] buffer = new byte[blockframes * channels * 2];
                int nextpct = callbackpct;

                for (int b = 0; b < blocks; b++)
                {
                    if (GlobalCancel)
                        return null;

                    uint read = 0;
                    sound.readData(buffer, (uint)buffer.Length, ref read);
                    int peak = 0;
                    long sum = 0;
                    // Samples from all channels go into one count, so a fully read stereo block of
                    // 4410 frames gives n = 8820; the last block may give fewer.
                    int n = (int)read / 2;
                    for (int i = 0; i < n; i++)
                    {
                        // The value goes through int before Math.Abs because -32768 has no
                        // positive short; Math.Min then caps 32768 at short.MaxValue when it is
                        // stored.
                        int v = Math.Abs((int)BitConverter.ToInt16(buffer, i * 2));
                        if (v > peak)
                            peak = v;
                        sum += v;
                    }
                    peakdata[b] = (short)Math.Min(peak, short.MaxValue);
                    weakdata[b] = (short)(n > 0 ? sum / n : 0);
                    if (peakdata[b] > globalpeak)
                        globalpeak = peakdata[b];

                    int pct = (b + 1) * 100 / blocks;
                    if (callbackpct > 0 && pct >= nextpct)
                    {
                        if (ReadingAudioData != null)
                            ReadingAudioData(pct, GlobalCancel);
                        // Moves the next threshold past the percent just reported, so no threshold
                        // triggers twice even when one block crosses several steps: with steps of
                        // 10 and 3 blocks, reports come at 33, 66 and 100.
                        while (nextpct <= pct)
                            nextpct += callbackpct;
                    }
                }

                if (GlobalCancel)
                    return null;

                cWaveFormData data = new cWaveFormData();
                data.peakdata = peakdata;
                data.weakdata = weakdata;
                data.globalpeak = globalpeak;
                data.audiolength = blocks;
                data.filename = fi.Name;
                data.filesize = fi.Length;
                data.filemodfied = fi.LastWriteTime;
                data.wScale = wScale;
                return data;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (sound != null)
                    sound.release();
                if (system != null)
                    system.release();
            }
        }


        /// <summary>
        /// Returns true whether or not a cache file existed; it returns false, with Err set to the
        /// exception message, only when deleting fails.
        /// </summary>
        public bool RemoveUWF(string SoundFile, ref string Err)
        {
            try
            {
                // ChangeExtension maps "song.mp3" to "song.uwf", so "song.mp3" and "song.wav" in
                // one folder share a cache file; the stored name lets LoadWaveFormData tell them
                // apart.
                string WaveFormFile = Path.ChangeExtension(SoundFile, ".uwf");
                if (File.Exists(WaveFormFile))
                {
                    File.Delete(WaveFormFile);
                    return true;
                }
                return true;
            }
            catch (Exception e)
            {
                Err = e.Message;
                return false;
            }
        }

        public bool SaveWaveFormData(string SoundFile, cWaveFormData WaveFormData, bool ReplaceIfExist)
        {
            string WaveFormFile = "";
            FileStream fs = null;
            BinaryWriter bw = null;

            try
            {
                WaveFormFile = Path.ChangeExtension(SoundFile, ".uwf");
                // An existing cache is kept and reported as success unless ReplaceIfExist is set.
                if (File.Exists(WaveFormFile))
                {
                    if (ReplaceIfExist == true)
                    {
                        // Deleted first because the cache is made hidden below, and opening an
                        // existing hidden file with FileMode.Create fails on Windows.
                        File.Delete(WaveFormFile);
                    }
                    else
                    {   
                        return true;
                    }
                }
                fs = new FileStream(WaveFormFile, FileMode.Create, FileAccess.Write);
                bw = new BinaryWriter(fs);
                // The field order here is the file format: LoadWaveFormData reads the same fields
                // in the same order, and this header string is written but never compared on load.
                bw.Write("Universal JukeBox Wave-Form File");
                bw.Write(VersionMatch);
                bw.Write(WaveFormData.filemodfied.Ticks);
                bw.Write(WaveFormData.filename);
                bw.Write(WaveFormData.filesize);
                bw.Write(WaveFormData.wScale);
                bw.Write(WaveFormData.audiolength);
                bw.Write(WaveFormData.globalpeak);
                bw.Write(WaveFormData.peakdata.Length);
                for (int a = 0; a < WaveFormData.peakdata.Length; a++)
                {
                    bw.Write(WaveFormData.peakdata[a]);
                }
                bw.Write(WaveFormData.weakdata.Length);
                for (int a = 0; a < WaveFormData.weakdata.Length; a++)
                {
                    bw.Write(WaveFormData.weakdata[a]);
                }
                
                File.SetAttributes(WaveFormFile, FileAttributes.Hidden);
                return true;
            }
            catch (System.Exception)
            {
                // Any failure, such as a null array or an IO error, returns false; the writer and
                // stream are still closed in finally.
                return false;
            }
            finally
            {
                if (bw != null)
                    bw.Close();
                if (fs != null)
                    fs.Close();
            }

        }

        public cWaveFormData LoadWaveFormData(string SoundFile, double wScale, bool VerifyOnly)
        {
            
            string WaveFormFile = "";
            int version = 0;
            FileStream fs = null;
            BinaryReader br = null;
            cWaveFormData WaveFormData = new cWaveFormData();

            try
            {
                WaveFormFile = Path.ChangeExtension(SoundFile, ".uwf");
                if (File.Exists(WaveFormFile) == false)
                {
                    return null;
                }

                fs = new FileStream(WaveFormFile, FileMode.Open);
                br = new BinaryReader(fs);
                br.ReadString();
                version = br.ReadInt32();
                // Only files older than VersionMatch are rejected: a stored 3 or 4 passes, and 2
                // fails.
                if (version < VersionMatch)
                    return null;
                // Ticks count from DateTime.MinValue, so this rebuilds the saved time; the saved
                // Kind is not kept, which the equality test below ignores (it compares ticks only).
                WaveFormData.filemodfied = DateTime.MinValue.AddTicks(br.ReadInt64());
                WaveFormData.filename = br.ReadString();
                WaveFormData.filesize = br.ReadInt64();
                WaveFormData.wScale = br.ReadDouble();

                FileInfo fi = new FileInfo(SoundFile);

                // Size, write time, file name (ignoring case) and scale must all equal the stored
                // values, or the cache counts as stale and null is returned; wScale is compared
                // exactly.
                if (fi.Length != WaveFormData.filesize)
                {
                    return null;
                }

                if (fi.LastWriteTime != WaveFormData.filemodfied)
                {
                    return null;
                }
                if (fi.Name.ToLower() != WaveFormData.filename.ToLower())
                {
                    return null;
                }
                if (WaveFormData.wScale != wScale)
                {
                    return null;
                }

                // Returns only the header fields, with the arrays left null and audiolength 0;
                // this is enough for a caller checking that a valid cache exists.
                if (VerifyOnly == true)
                    return WaveFormData;

                WaveFormData.audiolength = br.ReadInt32();
                WaveFormData.globalpeak = br.ReadInt16();
                WaveFormData.peakdata = new short[br.ReadInt32()];
                for (int a = 0; a < WaveFormData.peakdata.Length ; a++)
                {
                    WaveFormData.peakdata[a] = br.ReadInt16();
                }
                WaveFormData.weakdata = new short[br.ReadInt32()];
                for (int a = 0; a < WaveFormData.weakdata.Length; a++)
                {
                    WaveFormData.weakdata[a] = br.ReadInt16();
                }

                return WaveFormData;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (br != null)
                    br.Close();
                if (fs != null)
                    fs.Close();
            }
        }
    }
}
