/*
 * Keeps four device settings as process-wide statics, each -1 (unknown) until Load unpacks them
 * from one byte; Load does not set ManualCalc or AutoCalc.
 */
using System;

namespace YellowFrog
{
    public static class Flags
    {
        public const int CT_UNKNOWN = -1;
        public const int CT_AUTO = 0;
        public const int CT_MANUAL = 1;

        public const int PT_UNKNOWN = -1;
        public const int PT_AVERAGE = 0;
        public const int PT_MAX = 1;

        public const int UT_UNKNOWN = -1;
        public const int UT_DBM = 0;
        public const int UT_WATTS = 1;

        public const int FT_UNKNOWN = -1;
        public const int FT_OFF = 0;
        public const int FT_ON = 1;

        public static int CalcType = CT_UNKNOWN;
        public static int PowerType = PT_UNKNOWN;
        public static int UnitType = UT_UNKNOWN;
        public static int FlashType = FT_UNKNOWN;

        public static bool ManualCalc = false;
        public static bool AutoCalc = false;

        /// <summary>
        /// Each field is loaded as 0 or 1, to match the constants above. For flags = 0x0F,
        /// CalcType, PowerType, UnitType and FlashType are all 1.
        /// </summary>
        public static void Load(byte flags)
        {
            // Bit 0 gives CalcType, bit 1 PowerType, bit 2 UnitType and bit 3 FlashType, and bits
            // 4 to 7 are ignored. For 0x05, CalcType is 1 (manual), PowerType 0 (average),
            // UnitType 1 (watts) and FlashType 0 (off).
            CalcType = flags & 0x01;
            PowerType = (flags >> 1) & 0x01;
            UnitType = (flags >> 2) & 0x01;
            FlashType = (flags >> 3) & 0x01;
        }
    }
    
}
