/*
 * Holds one file's waveform summary: per-block peak and mean magnitudes, their overall peak and
 * the block count. It also keeps the source file's name, size and write time, plus the scale,
 * which together serve as a cache key.
 */
namespace PRINODOR
{
    public class cWaveFormData
    {
        public string filename = "";
        public short[] peakdata = null;
        public short[] weakdata = null;
        public short globalpeak = 0;
        public int audiolength = 0;
        public System.DateTime filemodfied;
        public long filesize = 0;
        public double wScale = 1;

        public cWaveFormData()
        {}

        /// <summary>
        /// FileSize and wscale widen to the long and double fields.
        /// </summary>
        public cWaveFormData(short[] PeakData, short[] WaveData, short GlobalPeak, int AudioLength, System.DateTime FileModified, int FileSize, string FileName, float wscale)
        {
            audiolength = AudioLength;
            globalpeak = GlobalPeak;
            peakdata = PeakData;
            weakdata = WaveData;
            filemodfied = FileModified;
            filesize = FileSize;
            filename = FileName;
            wScale = wscale;
        }
    }
}
