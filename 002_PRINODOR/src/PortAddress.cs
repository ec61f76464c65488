/*
 * Keeps a static bit pattern and writes it to port address m_Address through the imported Out32
 * function; SetBit changes one bit and sends the whole pattern.
 */
using System;
using System.Runtime.InteropServices;

public class PortAddress
{
    static int m_Bits = 0;
    static int m_Address = 888;

    [DllImport("inpout32.dll", EntryPoint = "Out32")]
    static extern void Output(int address, int value);
    public static void ResetBits()
    {
        m_Bits = 0;
        Output(m_Address, 0);
    }


    public static bool SetBit(int Bit, bool On)
    {
        // Bit 3 gives mask 8. SetValue writes its value without updating m_Bits, so a later SetBit
        // sends the old m_Bits with the one changed bit.
        int mask = (int)Math.Pow(2, Convert.ToDouble(Bit));

        if (On == true)
        {
            m_Bits |= mask;
        }
        else
        {
            m_Bits &= ~mask;
        }

        try
        {
            Output(m_Address, m_Bits);
            return true;
        }
        catch
        {
            return false;
        }
    }


    public static void SetValue(int Value)
    {
        Output(m_Address, Value);
    }
}
