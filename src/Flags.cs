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
        /// Each field keeps its raw masked bit rather than 0 or 1. For flags = 0x0F, CalcType is 1,
        /// PowerType 2, UnitType 4 and FlashType 8, so only CalcType can equal the
        /// *_MANUAL/_MAX/_WATTS/_ON constants.
        /// </summary>
        public static void Load(byte flags)
        {
            CalcType = flags & 0x01;
            PowerType = flags & 0x02;
            UnitType = flags & 0x04;
            FlashType = flags & 0x08;
        }
    }
    
}
