using System.ComponentModel;

namespace PRINODOR
{
    /// <summary>
    /// Property-grid values for the spectrum separation: a column every 1 to 10 pixels.
    /// </summary>
    public class DefaultSpectrumSeparation : Int32Converter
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
            int[] steps = new int[10];
            for (int i = 0; i < steps.Length; i++)
                steps[i] = i + 1;
            return new StandardValuesCollection(steps);
        }
    }
}
