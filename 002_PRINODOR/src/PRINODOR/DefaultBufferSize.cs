using System.ComponentModel;

namespace PRINODOR
{
    /// <summary>
    /// Property-grid values for the spectrum and wave buffer sizes: the powers of two from 64 to
    /// 8192 (FMOD's spectrum accepts only these).
    /// </summary>
    public class DefaultBufferSize : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            int[] sizes = new int[8];
            for (int i = 0; i < sizes.Length; i++)
                sizes[i] = 64 << i;
            return new StandardValuesCollection(sizes);
        }
    }
}
