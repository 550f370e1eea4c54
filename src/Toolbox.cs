using System;

namespace YellowFrog
{
    public static class Toolbox
    {
        /// <summary>
        /// Writes a 2-byte value at pos, low byte first: the order BitConverter reads back on the
        /// PC. Takes both ushort and short values.
        /// </summary>
        public static void ToBytes( int value, ref byte [] data, short pos )
        {
            data[pos]     = (byte) value;
            data[pos + 1] = (byte) ( value >> 8 );
        }
    }
}
