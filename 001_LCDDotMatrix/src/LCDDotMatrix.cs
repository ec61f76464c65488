using System;
namespace LCDDotMatrix
{
    /// <summary>
    /// this class represents the position of a Button [Row, Col]
    /// </summary>
    public class Ident
    {
        public int row;
        public int col;
        /// <summary>
        /// Only stores the values; it does not check them against the grid size.
        /// </summary>
        public Ident(int row, int col)
        {
            this.row = row;
            this.col = col;
        }
    }

    /// <summary>
    /// this class is used for events and carries the bytes of the character
    /// </summary>
    public class ChangedEventArgs : EventArgs
    {
        public byte[] Chr;
        /// <summary>
        /// The array is stored as passed, not copied, so later writes by either side show through
        /// to the other.
        /// </summary>
        public ChangedEventArgs(byte[] chr)
        {
            Chr = chr;
        }
    }

    public enum ScrollDirection
    {
        left, right
    }
}
