using System.Runtime.InteropServices;
using Xunit;

namespace PRINODOR.Tests
{
    /// <summary>PortAddress drives the LED VU meter on LPT1 (port 888) through inpout32.dll.</summary>
    public class PortAddressTests
    {
        // The port byte as the native stand-in holds it: the library PRINODOR's dllmap loads for
        // inpout32.dll, by the same path (the test runs in the output folder).
        [DllImport("./libwin32stub.so")]
        static extern short Inp32(short port);

        [Fact]
        public void SetBitChangesOneBitAndKeepsTheShadowBits()
        {
            PortAddress.ResetBits();
            Assert.True(PortAddress.SetBit(0, true));
            PortAddress.SetBit(3, true);
            Assert.Equal(9, Inp32(888));
            PortAddress.SetBit(0, false);
            Assert.Equal(8, Inp32(888));

            // SetValue writes past the shadow bits, so the next SetBit brings those back.
            PortAddress.SetValue(0xFF);
            Assert.Equal(0xFF, Inp32(888));
            PortAddress.SetBit(1, true);
            Assert.Equal(10, Inp32(888));

            PortAddress.ResetBits();
            Assert.Equal(0, Inp32(888));
        }
    }
}
