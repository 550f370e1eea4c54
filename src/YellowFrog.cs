/*
 * A static driver for a power detector that builds short command packets (a command byte plus
 * optional arguments) and writes them through Port, while ProcessRecord sorts incoming records by
 * id into public static fields that the UI reads. During initial setup, reading calibration tables
 * 0 and 1 yields the minimum frequency, step and maximum frequency. After that, SetFrequency
 * clamps the frequency, picks a bin and requests a table, and the replies fill LowTable and
 * HighTable, chosen by CalReadCount. LoadCurrentTable interpolates between those two tables, and
 * WriteCurrentTable sends the result. Every command method does nothing until SetPortalReference
 * has supplied a port, and NumberOfBins must be stored before the maximum-frequency reply arrives.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace YellowFrog
{
    /// <summary>
    /// All state is static, so the whole program shares one detector connection and one set of
    /// readings.
    /// </summary>
    public static class YellowFrog
    {
        /// <summary>
        /// Decides where a cmdCalReadTable reply goes in ProcessRecord: 0 means the lower table or
        /// minimum frequency, any other value means the higher table or maximum. DetermineCalTables
        /// resets it to 0.
        /// </summary>
        public static ushort CalReadCount = 0;
        /// <summary>
        /// Bin index computed by DetermineCalTables and sent by SetFrequency as the table number to
        /// read.
        /// </summary>
        public static ushort CalReadIndex = 0;
        /// <summary>
        /// While true, table-read replies only set MinFrequency and MaxFrequency, and LowTable and
        /// HighTable are left untouched.
        /// </summary>
        public static Boolean InitialSetup = true;
        public static Portal Port = null;

        public static bool PacketReceived = false;
        public static bool ItsAlive = false;
        public static ushort CurrentFrequency = 0;
        public static short  CurrentOffset = 0;

        public static string FirmwareVersion = "";
        public static string SerialNumber = "";
        public static double CurrentDbm = 0.0;
        /// <summary>
        /// 0.001 W is the watt value of 0 dBm (10^((0-30)/10)), so the starting pair agrees with
        /// CurrentDbm.
        /// </summary>
        public static double CurrentWatts = 0.001;
        public static Boolean Underflow = false;
        public static Boolean Overflow = false;
        public static Boolean NewReport = false;

        public static ushort MinFrequency = 0;
        public static ushort MaxFrequency = 0;
        public static ushort StepFrequency = 0;
        public static ushort NumberOfBins = 0;

        public const byte YF_AUTO = 0;
        public const byte YF_AVG  = 1;
        public const byte YF_MAX  = 3;
        public const byte YF_FLASH = 8;
        public const byte YF_DBM = 0;
        public const byte YF_WATTS = 4;

        // Calibration tables
        private static CalTable CurrentTable = CreateCalTable();
        /// <summary>
        /// These two tables bracket the current frequency, and GetADC interpolates between them
        /// entry by entry.
        /// </summary>
        private static CalTable LowTable     = CreateCalTable();
        private static CalTable HighTable    = CreateCalTable();

        // Command Values
        public const int cmdGetFirmwareVersion  = 0x01;
        public const int cmdGetSerialNumber     = 0x02;
        public const int cmdStartStopReporting  = 0x03;

        public const int cmdCalStartStopReporting = 0x40;
        public const int cmdCalReadNumTables      = 0x41;
        public const int cmdCalWriteNumTables     = 0x42;
        public const int cmdCalReadTable          = 0x43;
        public const int cmdCalWriteTable         = 0x44;
        public const int cmdCalReadCurrentTable   = 0x45;
        public const int cmdCalWriteCurrentTable  = 0x46;
        public const int cmdCalWriteSerialNumber  = 0x47;
        public const int cmdCalReload             = 0x48;
        public const int cmdCalReadFlags          = 0x49;
        public const int cmdCalWriteFlags         = 0x4a;

        // Response IDs
        public const int rspPowerReport     = 0x10;
        public const int rspCalReport       = 0x50;

        // Data structures 

        [StructLayout( LayoutKind.Sequential, Pack=1 )]
        private struct CalEntry
        {
            /// <summary>
            /// Pack=1 keeps each entry at exactly 4 bytes: an ADC reading and its power value.
            /// </summary>
            public ushort ADC;
            public ushort Power;
        }

        /// <summary>
        /// Serialised as 2 bytes of frequency, five 4-byte entries, then 2 bytes of offset, 24
        /// bytes in all. Table reads from the device parse only the first 22. Because Entry is an
        /// array reference, copies of this struct share the same entries.
        /// </summary>
        private struct CalTable
        {
            public ushort   Frequency;
            public CalEntry [] Entry;
            public short    Offset;
        }

        /// <summary>
        /// Until this runs, Port is null and every command method except SetFlags returns without
        /// sending anything.
        /// </summary>
        public static void SetPortalReference( ref Portal p )
        {
            Port = p;
        }

        /// <summary>
        /// Marks PacketReceived for any id, including ids not listed, then hands the payload to the
        /// matching store method. index is never changed, so the result is always 0.
        /// </summary>
        public static short ProcessRecord( int id, byte [] data, uint bytes )
        {
            short    index = 0;
            
            PacketReceived = true;
            
            switch( id )
            {
                case YellowFrog.cmdGetFirmwareVersion:
                    StoreFirmwareVersion( data, bytes );
                    // Only a firmware-version reply sets ItsAlive, so that request doubles as a
                    // liveness check.
                    ItsAlive = true;
                    break;
	
                case YellowFrog.cmdGetSerialNumber:
                    StoreSerialNumber( data, bytes );
                    break;
		
                case YellowFrog.cmdStartStopReporting:
                    break;
	
                case YellowFrog.rspPowerReport:
                    StorePowerReport( data, bytes );
                    break;

                case YellowFrog.cmdCalReadFlags:
                    StoreCalFlags( data, bytes );
                    break;

                case YellowFrog.cmdCalReadNumTables:
                    StoreNumberOfBins( data, bytes );
                    break;

                // Reading calibration takes two replies: the first, with CalReadCount at 0, is the
                // lower bracket and the second is the upper.
                case YellowFrog.cmdCalReadTable:
                   	if( YellowFrog.CalReadCount == 0 )
                   	{
							if( YellowFrog.InitialSetup == true )
								StoreMinFrequency( data, bytes );
							else
								StoreCalTable( 0, data, bytes );
						}
						else
						{
							// StoreMaxFrequency derives the step from MinFrequency and
							// NumberOfBins, so both replies must already have been handled.
							if( YellowFrog.InitialSetup == true )
								StoreMaxFrequency( data, bytes );
							else
                                StoreCalTable( 1, data, bytes );
                        }
                    break;

                case YellowFrog.cmdCalReadCurrentTable:
                    StoreCurrentTable( data, bytes );
                    break;

                // Write acknowledgements carry nothing that is stored.
                case YellowFrog.cmdCalWriteNumTables:
                case YellowFrog.cmdCalWriteTable:
                case YellowFrog.cmdCalWriteCurrentTable:
                    break;
           }

            return index;
        }


        public static void GetFirmwareVersion()
        {
            // Queries are a single command byte with no arguments.
            byte [] data = new byte[1];
            data[0] = YellowFrog.cmdGetFirmwareVersion;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 1 );
        }

        public static void GetSerialNumber()
        {
            byte [] data = new byte[1];
            data[0] = YellowFrog.cmdGetSerialNumber;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 1 );
        }

        public static void StartReporting()
        {
            byte [] data = new byte[2];
            data[0] = YellowFrog.cmdStartStopReporting;
            // The second byte selects start (1) or stop (0).
            data[1] = 0x01;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 2 );
        }

        public static void StopReporting()
        {
            byte [] data = new byte[2];
            data[0] = YellowFrog.cmdStartStopReporting;
            data[1] = 0x00;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 2 );
        }

        /* Cal Table functions - used to read/write calibration information */

        public static void ReadCalFlags()
        {
            // The buffer holds two bytes, but only the command byte is written.
            byte [] data = new byte[2];
            data[0] = YellowFrog.cmdCalReadFlags;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 1 );
        }

        public static void ReadNumTables()
        {
            byte [] data = new byte[2];
            data[0] = YellowFrog.cmdCalReadNumTables;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 1 );
        }

        /// <summary>
        /// Clamps f into the range from MinFrequency to MaxFrequency, then requests the bracketing
        /// table. For example, with Min 100 and Max 1000, 1500 becomes 1000 and 50 becomes 100. Max
        /// is applied first, so Min wins if the range is inverted.
        /// </summary>
        public static void SetFrequency( ushort    f )
        {
            CurrentFrequency = f;

            CurrentFrequency = Math.Min( YellowFrog.MaxFrequency, YellowFrog.CurrentFrequency );
            CurrentFrequency = Math.Max( YellowFrog.MinFrequency, YellowFrog.CurrentFrequency );
	
            // Resets CalReadCount so the reply to the following request lands in the first slot.
            DetermineCalTables( CurrentFrequency );
            ReadCalTable( YellowFrog.CalReadIndex );
        }

        public static void SetOffset( short offset )
        {
            CurrentOffset = offset;
        }

        /// <summary>
        /// Builds a table at fixed power points 150 to 500, with each ADC value interpolated at f.
        /// LowTable and HighTable must hold the bracketing tables first. The offset comes from
        /// CurrentOffset.
        /// </summary>
        public static void LoadCurrentTable( ushort f )
        {
            CurrentTable.Frequency = f;

            CurrentTable.Entry[0].ADC   = GetADC( f, 150 );
            CurrentTable.Entry[0].Power = 150;
            CurrentTable.Entry[1].ADC   = GetADC( f, 200 );
            CurrentTable.Entry[1].Power = 200;
            CurrentTable.Entry[2].ADC   = GetADC( f, 300 );
            CurrentTable.Entry[2].Power = 300;
            CurrentTable.Entry[3].ADC   = GetADC( f, 400 );
            CurrentTable.Entry[3].Power = 400;
            CurrentTable.Entry[4].ADC   = GetADC( f, 500 );
            CurrentTable.Entry[4].Power = 500;

            CurrentTable.Offset = CurrentOffset;
        }

        /// <summary>
        /// Linear interpolation of one entry's ADC between the low and high tables. Example: low at
        /// 100 with ADC 1000, high at 200 with ADC 1400, Fo 150 gives 1000 + 400*50/100 = 1200.
        /// Integer division truncates, and the short casts wrap values above 32767.
        /// </summary>
        private static ushort GetADC( ushort Fo, ushort power )
        {
            int index = GetIndex( power );

            short Avals = (short) ( YellowFrog.HighTable.Entry[index].ADC - 
                                    YellowFrog.LowTable.Entry[index].ADC );
            short Fvals = (short) ( YellowFrog.HighTable.Frequency - 
                                    YellowFrog.LowTable.Frequency );
            short Af      = (short) YellowFrog.LowTable.Entry[index].ADC;
            short Fl      = (short) YellowFrog.LowTable.Frequency;
            return( (ushort) ( Af + ( Avals * ( Fo - Fl )) / Fvals ) );
        }

        /// <summary>
        /// Maps the five power points used by LoadCurrentTable to table slots 0 to 4. Any other
        /// power gives -1.
        /// </summary>
        private static int GetIndex( ushort power )
        {
            int  index = -1;
            switch( power )
            {
                case 150:   index = 0;  break;
                case 200:   index = 1;  break;
                case 300:   index = 2;  break;
                case 400:   index = 3;  break;
                case 500:   index = 4;  break;
            }
            return( index );
        }

        private static void DetermineCalTables( ushort f )
        {
            YellowFrog.CalReadCount = 0;
            // Integer division picks the bin at or below f. Example: Min 100, Step 50 and f 275
            // give 175/50 = 3.
            YellowFrog.CalReadIndex = (ushort) ((f - YellowFrog.MinFrequency)/YellowFrog.StepFrequency);
        }


        /// <summary>
        /// The packet is the command byte followed by the 2-byte table index written by
        /// Toolbox.ToBytes.
        /// </summary>
        public static void ReadCalTable( ushort index )
        {
	    byte   [] data = new byte[3];

	    short pos = 0;

	    data[pos] = YellowFrog.cmdCalReadTable;
	    pos++;

	    Toolbox.ToBytes( index, ref data, pos );
 	    pos += 2;

	    if( YellowFrog.Port != null )
		    YellowFrog.Port.Write( data, 3 );
        }
 
        /// <summary>
        /// Starts with frequency 0, offset 0 and five zeroed entries, so indexing Entry never meets
        /// a null array.
        /// </summary>
        private static CalTable CreateCalTable()
        {
            CalTable  t = new CalTable();

            t.Frequency = 0;
            t.Entry = new CalEntry[5];

            return( t );
        }
        
        public static void ReadCurrentTable()
        {
            byte [] data = new byte[2];
            data[0] = YellowFrog.cmdCalReadCurrentTable;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 1 );
        }

        public static void WriteCurrentTable()
        {
            // 25 bytes: one command byte plus the 24-byte table, including the offset.
            byte [] data = new byte[25];

            short pos = 0;

            data[pos] = YellowFrog.cmdCalWriteCurrentTable;
            pos++;
            TableToByteArray( YellowFrog.CurrentTable, 24, ref data, pos );     // 24 because the write table also wants the offset

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 25 );
        }

        public static void CalReload()
        {
            byte [] data = new byte[2];
            data[0] = YellowFrog.cmdCalReload;

            if( YellowFrog.Port != null )
                YellowFrog.Port.Write( data, 1 );
        }

        /// <summary>
        /// Writes frequency, five ADC/Power pairs and the offset at consecutive 2-byte positions
        /// from pos, the same layout StoreCurrentTable parses.
        /// </summary>
        private static void TableToByteArray( CalTable ct, int len, ref byte [] b, short pos )
        {
			short p = pos;
			
			Toolbox.ToBytes( ct.Frequency, ref b, p );
			p += 2;
			for( int i = 0; i < 5; i++ )
			{
				Toolbox.ToBytes( ct.Entry[i].ADC, ref b, p );
				p += 2;
				Toolbox.ToBytes( ct.Entry[i].Power, ref b, p );
				p += 2;
	    }

			Toolbox.ToBytes( ct.Offset, ref b, p ); 
			p += 2;
        }

        public static void SetFlags( byte t )
        {
            byte [] data = new byte[2];
            data[0] = YellowFrog.cmdCalWriteFlags;
            // The flags byte follows the command byte. The Flags class interprets its bits when
            // they are read back.
            data[1] = t;
            YellowFrog.Port.Write( data, 2 );
        }

        /*------------------------------------------------------------------------------
         * These are stores for the calling functions to use when they have been notified
         * a particular packet has been received from the detector - the more complicated 
         * ones that need cleaning up.
         *-----------------------------------------------------------------------------*/

        private static void StoreFirmwareVersion( byte[] data, uint length )
        {
            // Decodes exactly length bytes as ASCII.
            YellowFrog.FirmwareVersion = System.Text.Encoding.ASCII.GetString( data, 0, (int) length );
        }

        private static void StoreSerialNumber( byte[] data, uint length )
        {
            // Always decodes the first 8 bytes, whatever length says.
            YellowFrog.SerialNumber = System.Text.Encoding.ASCII.GetString( data, 0, 8 );
        }

        private static void StoreCalFlags( byte[] data, uint length )
        {
            Flags.Load( data[0] );
        }

        /// <summary>
        /// Parses frequency and five ADC/Power pairs (22 bytes) in the platform byte order of
        /// BitConverter. Index 0 fills LowTable and any other value fills HighTable. Offset is not
        /// read.
        /// </summary>
        public static void StoreCalTable( ushort index, byte [] data, uint length )
        {
            int p = 0;  // Position

            if( index == 0 )
            {
                YellowFrog.LowTable.Frequency = BitConverter.ToUInt16( data, p );
                p += 2;
		
                for( int i = 0; i < 5; i++ )
                {
                    YellowFrog.LowTable.Entry[i].ADC   = BitConverter.ToUInt16( data, p );
                    p += 2;
                    YellowFrog.LowTable.Entry[i].Power = BitConverter.ToUInt16( data, p );
                    p += 2;
                }
            }
            else
            {
                YellowFrog.HighTable.Frequency = BitConverter.ToUInt16( data, p );
                p += 2;

                for( int i = 0; i < 5; i++ )
                {
                    YellowFrog.HighTable.Entry[i].ADC   = BitConverter.ToUInt16( data, p );
                    p += 2;
                    YellowFrog.HighTable.Entry[i].Power = BitConverter.ToUInt16( data, p );
                    p += 2;
                }        
            }
        }

        /// <summary>
        /// Parses the full 24-byte layout, offset included, then copies frequency and offset into
        /// CurrentFrequency and CurrentOffset so a later LoadCurrentTable keeps the device's
        /// values.
        /// </summary>
        public static void StoreCurrentTable( byte [] data, uint length )
        {
            int p = 0;  // Position

            YellowFrog.CurrentTable.Frequency = BitConverter.ToUInt16( data, p );
            p += 2;

            for( int i = 0; i < 5; i++ )
            {
                YellowFrog.CurrentTable.Entry[i].ADC   = BitConverter.ToUInt16( data, p );
                p += 2;
                YellowFrog.CurrentTable.Entry[i].Power = BitConverter.ToUInt16( data, p );
                p += 2;
            }

            YellowFrog.CurrentTable.Offset = BitConverter.ToInt16( data, p );
            p += 2;

            YellowFrog.CurrentFrequency = YellowFrog.CurrentTable.Frequency;
            YellowFrog.CurrentOffset    = YellowFrog.CurrentTable.Offset;
        }

        /// <summary>
        /// Bytes 0-1 hold a signed reading in tenths of the active unit, and byte 2 holds status
        /// bits. Example: 235 in dBm mode gives 23.5 dBm, about 0.224 W. 50 in watts mode gives 5.0
        /// W, about 37.0 dBm.
        /// </summary>
        private static void StorePowerReport( byte [] data, uint length )
        {
            short      power = BitConverter.ToInt16( data, 0 );

            YellowFrog.NewReport = true;

            switch( Flags.UnitType )
            {
                case Flags.UT_DBM:
                        YellowFrog.CurrentDbm   = power / 10.0;
                        YellowFrog.CurrentWatts = DbmToWatts( YellowFrog.CurrentDbm );
                        break;
		
                case Flags.UT_WATTS:
                        YellowFrog.CurrentWatts = power / 10.0;
                        YellowFrog.CurrentDbm   = WattsToDbm( YellowFrog.CurrentWatts );
                        break;
                        
                // An unknown unit type falls back to the 0 dBm / 1 mW pair.
                default:
                        YellowFrog.CurrentDbm   = 0.0;
                        YellowFrog.CurrentWatts = 0.001;
                        break;
            
            }


            // Bit 0x20 is underflow and bit 0x40 is overflow. Both are rewritten on every report,
            // so they clear once the condition stops.
            if( (data[2] & 0x20 ) != 0 )
                YellowFrog.Underflow = true;
            else
                YellowFrog.Underflow = false;

            if( (data[2] & 0x40) != 0)
                YellowFrog.Overflow = true;
            else
                YellowFrog.Overflow = false;
        }

        private static void StoreNumberOfBins( byte [] data, uint length )
        {
            // Must be stored before the maximum-frequency reply, because StoreMaxFrequency uses
            // it.
            YellowFrog.NumberOfBins = BitConverter.ToUInt16( data, 0 ); 
        }

        private static void StoreMinFrequency( byte [] data, uint length )
        {
            YellowFrog.MinFrequency = BitConverter.ToUInt16( data, 0 );
        }

        private static void StoreMaxFrequency( byte [] data, uint length )
        {
            ushort  max = BitConverter.ToUInt16( data, 0 );

            // The first two tables are adjacent bins, so their frequency difference is the step.
            // Example: Min 100, a second table at 150 and 10 bins give Step 50 and Max 100 + 50*9
            // = 550. The ushort cast wraps if the result exceeds 65535.
            YellowFrog.StepFrequency = (ushort) ( max - YellowFrog.MinFrequency );
            YellowFrog.MaxFrequency  = (ushort) ( YellowFrog.MinFrequency + 
                                                 (YellowFrog.StepFrequency * (YellowFrog.NumberOfBins - 1)) );
        }

        private static double DbmToWatts( double dBm )
        {
            double    watts;
	
            // 30 dBm is 1 W, so 30 dBm returns 10^0 = 1.0.
            watts = Math.Pow( 10.0, ((dBm - 30) / 10 ) );
	
            return( watts );	
        }

        private static double WattsToDbm( double watts )
        {
            double    dBm;

            // Converts to milliwatts before taking the log. Math.Log10 returns negative infinity
            // for 0 and NaN for negative input.
            dBm = 10 * Math.Log10( watts * 1000 );

            return( dBm );
        }

    }

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Visual styles must be enabled before the first form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run( new Main() );
        }
    }
}
