using System;
using System.Collections.Generic;

namespace YellowFrog
{
    /// <summary>
    /// The record layer over USB. Each record on the wire, both ways, is one length byte (the
    /// count of bytes after it), then the id byte, then the payload.
    /// </summary>
    public class Portal
    {
        private USB Link;
        private List<byte> Pending = new List<byte>();

        internal Portal( USB usb )
        {
            Link = usb;
        }

        /// <summary>
        /// Frames data[0..length), data[0] being the command id, and sends it.
        /// </summary>
        public void Write( byte [] data, int length )
        {
            byte [] record = new byte[length + 1];
            record[0] = (byte) length;
            Array.Copy( data, 0, record, 1, length );
            Link.Write( record, 0, (uint) record.Length );
        }

        /// <summary>
        /// Reads what has arrived and keeps a partial record for later. Hands at most one complete
        /// record to YellowFrog.ProcessRecord and returns its id, or -1 when none is complete.
        /// </summary>
        public int Poll()
        {
            byte [] buffer;
            int count = Link.Read( out buffer, 0, 256 );
            for( int i = 0; i < count; i++ )
                Pending.Add( buffer[i] );

            if( Pending.Count < 1 || Pending.Count < 1 + Pending[0] )
                return -1;

            int length = Pending[0];
            int id = Pending[1];
            byte [] payload = Pending.GetRange( 2, length - 1 ).ToArray();
            Pending.RemoveRange( 0, 1 + length );

            YellowFrog.ProcessRecord( id, payload, (uint) payload.Length );
            return id;
        }
    }
}
