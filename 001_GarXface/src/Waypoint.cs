/*
 * Managed handle to one native waypoint, together with the numeric code tables a caller needs for
 * its symbol, class, display-option and colour fields. Text properties turn strings into ANSI
 * buffers on the way in and build new managed strings on the way out, while numeric properties
 * pass values straight to and from Module1. The public constructor creates and owns a 184-byte
 * native waypoint that Dispose tears down. The internal constructor wraps an existing one, such as
 * a Waypoints element, and Dispose leaves it alone. Clone and CopyTo copy contents with kt,
 * destination first.
 */
using System;
using System.Runtime.InteropServices;

namespace GarXface
{
    unsafe public partial class Waypoint : ICloneable, IDisposable
    {
        #region Constants

        /// <summary>
        /// Indicates waypoint symbols.
        /// </summary>
        public enum Symbols
        {
            /// <summary>
            /// Values fall into four bands, 0x0000–0x0025, 0x0096–0x00c1, 0x2000–0x20ab and
            /// 0x4000–0x4012, with gaps between and inside them, so test a number with
            /// Enum.IsDefined rather than with a range check.
            /// </summary>
            Anchor = 0x0000,
            Bell = 0x0001,
            Diamond_Green = 0x0002,
            Diamond_Red = 0x0003,
            Dive1 = 0x0004,
            Dive2 = 0x0005,
            Dollar = 0x0006,
            Fish = 0x0007,
            Fuel = 0x0008,
            Horn = 0x0009,
            House = 0x000a,
            Knife = 0x000b,
            Light = 0x000c,
            Mug = 0x000d,
            Skull = 0x000e,
            Square_Green = 0x000f,
            Square_Red = 0x0010,
            White_Buoy = 0x0011,
            Waypoint_Dot = 0x0012,
            Wreck = 0x0013,
            /// <summary>
            /// Null is an ordinary member with value 0x14, not a missing value; Null2 at 0x00a8 is
            /// a separate code.
            /// </summary>
            Null = 0x0014,
            Mob = 0x0015,
            Buoy_Amber = 0x0016,
            Buoy_Black = 0x0017,
            Buoy_Blue = 0x0018,
            Buoy_Green = 0x0019,
            Buoy_Green_Red = 0x001a,
            Buoy_Green_White = 0x001b,
            Buoy_Orange = 0x001c,
            Buoy_Red = 0x001d,
            Buoy_Red_Green = 0x001e,
            Buoy_Red_White = 0x001f,
            Buoy_Violet = 0x0020,
            Buoy_White = 0x0021,
            Buoy_White_Green = 0x0022,
            Buoy_White_Red = 0x0023,
            Dot = 0x0024,
            Radio_Beacon = 0x0025,

            /// <summary>
            /// The second band starts at 0x0096 (150); codes 0x0026 to 0x0095 have no member.
            /// </summary>
            Boat_Ramp = 0x0096,
            Camp = 0x0097,
            Restrooms = 0x0098,
            Showers = 0x0099,
            Drinking_Water = 0x009a,
            Phone = 0x009b,
            First_Aid = 0x009c,
            Information = 0x009d,
            Parking = 0x009e,
            Park = 0x009f,
            Picnic = 0x00a0,
            Scenic = 0x00a1,
            Skiing = 0x00a2,
            Swimming = 0x00a3,
            Dam = 0x00a4,
            Controlled = 0x00a5,
            Danger = 0x00a6,
            Restricted = 0x00a7,
            Null2 = 0x00a8,
            Ball = 0x00a9,
            Car = 0x00aa,
            Deer = 0x00ab,
            Shopping_Cart = 0x00ac,
            Lodging = 0x00ad,
            Mine = 0x00ae,
            Trail_Head = 0x00af,
            Truck_Stop = 0x00b0,
            User_Exit = 0x00b1,
            Flag = 0x00b2,
            Circle_X = 0x00b3,
            Open_24_Hours = 0x00b4,
            Fishing_Hotspot_Facility = 0x00b5,
            Bottom_Conditions = 0x00b6,
            Tide_Prediction_Station = 0x00b7,
            Anchor_Prohibited = 0x00b8,
            Beacon = 0x00b9,
            Coast_Guard = 0x00ba,
            Reef = 0x00bb,
            Weedbed = 0x00bc,
            Dropoff = 0x00bd,
            Dock = 0x00be,
            Marina = 0x00bf,
            Bait_Tackle = 0x00c0,
            Stump = 0x00c1,

            /// <summary>
            /// The third band starts at 0x2000 (8192).
            /// </summary>
            Interstate_Highway = 0x2000,
            US_Highway = 0x2001,
            State_Highway = 0x2002,
            Mile_Marker = 0x2003,
            Track_Back = 0x2004,
            Golf = 0x2005,
            Small_City = 0x2006,
            Medium_City = 0x2007,
            Large_City = 0x2008,
            Freeway = 0x2009,
            National_Highway = 0x200a,
            Capital_City = 0x200b,
            Amusement_Park = 0x200c,
            Bowling = 0x200d,
            Car_Rental = 0x200e,
            Car_Repair = 0x200f,
            Fastfood = 0x2010,
            Fitness = 0x2011,
            Movie = 0x2012,
            Museum = 0x2013,
            Pharmacy = 0x2014,
            Pizza = 0x2015,
            Post_Office = 0x2016,
            RV_Park = 0x2017,
            School = 0x2018,
            Stadium = 0x2019,
            Store = 0x201a,
            Zoo = 0x201b,
            Gas_Plus = 0x201c,
            Faces = 0x201d,
            Ramp_Intersection = 0x201e,
            Street_Intersection = 0x201f,
            /// <summary>
            /// 0x2020 and 0x2021 are skipped, so Weigh_Station sits three above
            /// Street_Intersection.
            /// </summary>
            Weigh_Station = 0x2022,
            Toll_Booth = 0x2023,
            Elevation_Point = 0x2024,
            Exit_No_Service = 0x2025,
            Geo_Place_Man_Made = 0x2026,
            Geo_Place_Water = 0x2027,
            Geo_Place_Land = 0x2028,
            Bridge = 0x2029,
            Building = 0x202a,
            Cemetery = 0x202b,
            Church = 0x202c,
            Civil = 0x202d,
            Crossing = 0x202e,
            Historic_Town = 0x202f,
            Levee = 0x2030,
            Military = 0x2031,
            Oil_Field = 0x2032,
            Tunnel = 0x2033,
            Beach = 0x2034,
            Forest = 0x2035,
            Summit = 0x2036,
            Large_Ramp_Intersection = 0x2037,
            Large_Exit_No_Service = 0x2038,
            Badge = 0x2039,
            Cards = 0x203a,
            Snowski = 0x203b,
            Iceskate = 0x203c,
            Wrecker = 0x203d,
            Border = 0x203e,
            Geocache = 0x203f,
            Geocache_Found = 0x2040,
            Contact_Smiley = 0x2041,
            Contact_Ball_Cap = 0x2042,
            Contact_Big_Ears = 0x2043,
            Contact_Spike = 0x2044,
            Contact_Goatee = 0x2045,
            Contact_Afro = 0x2046,
            Contact_Dreads = 0x2047,
            Contact_Female1 = 0x2048,
            Contact_Female2 = 0x2049,
            Contact_Female3 = 0x204a,
            Contact_Ranger = 0x204b,
            Contact_Kung_Fu = 0x204c,
            Contact_Sumo = 0x204d,
            Contact_Pirate = 0x204e,
            Contact_Biker = 0x204f,
            Contact_Alien = 0x2050,
            Contact_Bug = 0x2051,
            Contact_Cat = 0x2052,
            Contact_Dog = 0x2053,
            Contact_Pig = 0x2054,
            /// <summary>
            /// 0x2055 to 0x2059 and 0x205b have no member.
            /// </summary>
            Hydrant = 0x205a,
            Flag_Blue = 0x205c,
            Flag_Green = 0x205d,
            Flag_Red = 0x205e,
            Pin_Blue = 0x205f,
            Pin_Green = 0x2060,
            Pin_Red = 0x2061,
            Block_Blue = 0x2062,
            Block_Green = 0x2063,
            Block_Red = 0x2064,
            Bike_Trail = 0x2065,
            Circle_Red = 0x2066,
            Circle_Green = 0x2067,
            Circle_Blue = 0x2068,
            /// <summary>
            /// 0x2069 and 0x206a are skipped before Diamond_Blue.
            /// </summary>
            Diamond_Blue = 0x206b,
            Oval_Red = 0x206c,
            Oval_Green = 0x206d,
            Oval_Blue = 0x206e,
            Rectangle_Red = 0x206f,
            Rectangle_Green = 0x2070,
            Rectangle_Blue = 0x2071,
            /// <summary>
            /// 0x2072 and 0x2073 are skipped before Square_Blue.
            /// </summary>
            Square_Blue = 0x2074,
            Letter_A_Red = 0x2075,
            Letter_B_Red = 0x2076,
            Letter_C_Red = 0x2077,
            Letter_D_Red = 0x2078,
            /// <summary>
            /// The green letters take 0x2079–0x207c in the order A, C, B, D as listed, so use the
            /// names rather than assuming A to D ascend.
            /// </summary>
            Letter_A_Green = 0x2079,
            Letter_C_Green = 0x207a,
            Letter_B_Green = 0x207b,
            Letter_D_Green = 0x207c,
            Letter_A_Blue = 0x207d,
            Letter_B_Blue = 0x207e,
            Letter_C_Blue = 0x207f,
            Letter_D_Blue = 0x2080,
            /// <summary>
            /// Digits run 0 to 9 for each colour, so Number_n_Red is 0x2081 + n: Number_7_Red is
            /// 0x2081 + 7 = 0x2088. The green and blue runs start at 0x208b and 0x2095.
            /// </summary>
            Number_0_Red = 0x2081,
            Number_1_Red = 0x2082,
            Number_2_Red = 0x2083,
            Number_3_Red = 0x2084,
            Number_4_Red = 0x2085,
            Number_5_Red = 0x2086,
            Number_6_Red = 0x2087,
            Number_7_Red = 0x2088,
            Number_8_Red = 0x2089,
            Number_9_Red = 0x208a,
            Number_0_Green = 0x208b,
            Number_1_Green = 0x208c,
            Number_2_Green = 0x208d,
            Number_3_Green = 0x208e,
            Number_4_Green = 0x208f,
            Number_5_Green = 0x2090,
            Number_6_Green = 0x2091,
            Number_7_Green = 0x2092,
            Number_8_Green = 0x2093,
            Number_9_Green = 0x2094,
            Number_0_Blue = 0x2095,
            Number_1_Blue = 0x2096,
            Number_2_Blue = 0x2097,
            Number_3_Blue = 0x2098,
            Number_4_Blue = 0x2099,
            Number_5_Blue = 0x209a,
            Number_6_Blue = 0x209b,
            Number_7_Blue = 0x209c,
            Number_8_Blue = 0x209d,
            Number_9_Blue = 0x209e,
            Triangle_Blue = 0x209f,
            Triangle_Green = 0x20a0,
            Triangle_Red = 0x20a1,
            /// <summary>
            /// 0x20a2 to 0x20a6 are skipped before the food symbols.
            /// </summary>
            Food_Asian = 0x20a7,
            Food_Deli = 0x20a8,
            Food_Italian = 0x20a9,
            Food_Seafood = 0x20aa,
            Food_Steak = 0x20ab,
            
            /// <summary>
            /// The fourth band starts at 0x4000 (16384).
            /// </summary>
            Airport = 0x4000,
            Intersection = 0x4001,
            Non_directional_Beacon = 0x4002,
            VOR = 0x4003,
            Heliport = 0x4004,
            Private = 0x4005,
            Soft_Field = 0x4006,
            Tall_Tower = 0x4007,
            Short_Tower = 0x4008,
            Glider = 0x4009,
            Ultralight = 0x400a,
            Parachute = 0x400b,
            VOR_TAC = 0x400c,
            VOR_DME = 0x400d,
            FAF = 0x400e,
            LOM = 0x400f,
            MAP = 0x4010,
            Tacan = 0x4011,
            /// <summary>
            /// The top value 0x4012 is 16402, below the 32767 limit of the short used by Symbol, so
            /// every member fits that property after a cast.
            /// </summary>
            Seaplane = 0x4012
        }

        /// <summary>
        /// Indicates symbols for versions 103 and 107.
        /// </summary>
        public enum Symbols_103_107
        {
            /// <summary>
            /// This table numbers symbols independently of Symbols: Anchor is 0x06 here but 0x0000
            /// there, and House is 0x01 here but 0x000a there. Read a stored code with the table it
            /// was written for.
            /// </summary>
            Dot = 0x00,
            House = 0x01,
            Gas = 0x02,
            Car = 0x03,
            Fish = 0x04,
            Boat = 0x05,
            Anchor = 0x06,
            Wreck = 0x07,
            Exit = 0x08,
            Skull = 0x09,
            Flag = 0x0a,
            Camp = 0x0b,
            Circle_X = 0x0c,
            Deer = 0x0d,
            First_Aide = 0x0e,
            Back_Track = 0x0f
        }

        /// <summary>
        /// Indicates waypoint class for versions 108, 109, and 110.
        /// </summary>
        public enum Waypoint_Class_108_109_110
        {
            /// <summary>
            /// Members fall in three groups, 0x00, 0x40–0x46 and 0x80–0x84, with nothing in
            /// between.
            /// </summary>
            User = 0x00,
            Aviation_Airport = 0x40,
            Aviation_Intersection = 0x41,
            Aviation_NDB = 0x42,
            Aviation_VOR_wpt = 0x43,
            Aviation_Runway = 0x44,
            Aviation_Airport_Intersection = 0x45,
            Aviation_Airport_NDB = 0x46,
            Map_Point = 0x80,
            Map_Area = 0x81,
            Map_Intersection = 0x82,
            Map_Address = 0x83,
            Map_Line = 0x84
        }

        /// <summary>
        /// Indicates waypoint class for version 150.
        /// </summary>
        public enum Waypoint_Class_150
        {
            /// <summary>
            /// Versions 150 and 151 share names but use different numbers: Locked is 7 here and 3
            /// in Waypoint_Class_151, and User is 4 here and 2 there, so convert between them by
            /// name.
            /// </summary>
            Airport = 0x00,
            Intersection = 0x01,
            NDB = 0x02,
            VOR = 0x03,
            User = 0x04,
            Runway = 0x05,
            Airport_Intersection = 0x06,
            Locked = 0x07
        }

        /// <summary>
        /// Indicates waypoint class for version 151.
        /// </summary>
        public enum Waypoint_Class_151
        {
            Airport = 0x00,
            VOR = 0x01,
            User = 0x02,
            Locked = 0x03
        }

        /// <summary>
        /// Indicates display options for versions 103, 107, 108, 109, and 110.
        /// </summary>
        public enum Display_Options_103_107_108_109_110
        {
            /// <summary>
            /// Zero means Display_Name here, while zero in Display_Options_104 means
            /// Display_Symbol_None, so the same stored number reads differently across tables.
            /// </summary>
            Display_Name = 0x00,
            Display_None = 0x01,
            Display_Comment = 0x02
        }


        /// <summary>
        /// Indicates display options for version 104.
        /// </summary>
        public enum Display_Options_104
        {
            /// <summary>
            /// Only 0, 1, 3 and 5 are named; 2 and 4 have no member.
            /// </summary>
            Display_Symbol_None = 0x0,
            Display_Symbol_Only = 0x1,
            Display_Symbol_Name = 0x3,
            Display_Symbol_Comment = 0x5,
        }

        /// <summary>
        /// Indicates display options for version 155.
        /// </summary>
        public enum Display_Options_155
        {
            /// <summary>
            /// No member is zero, so default(Display_Options_155) matches no named value; 2 is also
            /// unnamed.
            /// </summary>
            Display_Symbol_Only = 1,
            Display_Symbol_Name = 3,
            Display_Symbol_Comment = 4
        }

        /// <summary>
        /// Indicates colors for version 107.
        /// </summary>
        public enum Colors_107
        {
            /// <summary>
            /// This table has its own four-value scale in which 1 is Red, whereas in Colors_108_109
            /// the value 1 is Dark_Red and Red is 9.
            /// </summary>
            Default = 0x00,
            Red = 0x01,
            Green = 0x02,
            Blue = 0x03
        }

        /// <summary>
        /// Indicates colors for versions 108 and 109.
        /// </summary>
        public enum Colors_108_109
        {
            /// <summary>
            /// Holds the same sixteen entries and values as TrackLog.Colors_312, ending with
            /// Default at 0xff (255).
            /// </summary>
            Black = 0x00,
            Dark_Red = 0x01,
            Dark_Green = 0x02,
            Dark_Yellow = 0x03,
            Dark_Blue = 0x04,
            Dark_Magenta = 0x05,
            Dark_Cyan = 0x06,
            Light_Gray = 0x07,
            Dark_Gray = 0x08,
            Red = 0x09,
            Green = 0x0a,
            Yellow = 0x0b,
            Blue = 0x0c,
            Magenta = 0x0d,
            Cyan = 0x0e,
            White = 0x0f,
            Default = 0xff
        }

        /// <summary>
        /// Indicates colors for version 110.
        /// </summary>
        public enum Colors_110
        {
            /// <summary>
            /// Matches Colors_108_109 for 0x00–0x0f but ends with Transparent at 0x10 instead of
            /// Default at 0xff, so 255 names nothing in this table.
            /// </summary>
            Black = 0x00,
            Dark_Red = 0x01,
            Dark_Green = 0x02,
            Dark_Yellow = 0x03,
            Dark_Blue = 0x04,
            Dark_Magenta = 0x05,
            Dark_Cyan = 0x06,
            Light_Gray = 0x07,
            Dark_Gray = 0x08,
            Red = 0x09,
            Green = 0x0a,
            Yellow = 0x0b,
            Blue = 0x0c,
            Magenta = 0x0d,
            Cyan = 0x0e,
            White = 0x0f,
            Transparent = 0x10
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Native waypoint pointer; it is null after a self-created instance is disposed, or when
        /// the block came back null.
        /// </summary>
        private GarXface4.Waypoint* m_pWpt;
        /// <summary>
        /// False only for waypoints this object created; it decides whether m_Dispose frees m_pWpt.
        /// </summary>
        private bool m_bCreatedInternal;
        #endregion

        #region Constructors and deconstructors

        unsafe public Waypoint()
        {
            // Gets a 184-byte block and constructs it with sd; if sd throws, the finally block
            // releases the block with delete and the exception propagates.
            GarXface4.Waypoint* pNew = (GarXface4.Waypoint*)Module1.@new(184ul);
            bool bConstructed = false;
            try
            {
                m_pWpt = (pNew != null) ? Module1.sd(pNew) : null;
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                {
                    Module1.delete((void*)pNew);
                }
            }
            // Set after the try block; a bool field already starts false, so this order does not
            // change ownership.
            m_bCreatedInternal = false;
        }

        unsafe internal Waypoint(GarXface4.Waypoint* pWpt)
        {
            m_pWpt = pWpt;
            m_bCreatedInternal = true;
        }

        unsafe internal GarXface4.Waypoint* GetInternalPtr()
        {
            return m_pWpt;
        }

        /// <summary>
        /// Runs se and then delete and nulls the pointer, so later Dispose calls find null and do
        /// nothing.
        /// </summary>
        unsafe private void m_Dispose()
        {
            if (!m_bCreatedInternal)
            {
                if (m_pWpt != null)
                {
                    Module1.se(m_pWpt);
                    Module1.delete((void*)m_pWpt);
                    m_pWpt = null;
                }
            }
        }

        #endregion

        #region Accessors

        public string Address
        {
            set
            {
                // Every text setter follows this pattern. StringToHGlobalAnsi returns IntPtr.Zero
                // for null, so null leaves the field unchanged. Otherwise the ANSI buffer exists
                // only until the Module1 call returns and is then freed, and characters outside
                // the current ANSI code page may be replaced during conversion.
                IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != IntPtr.Zero)
                {
                    Module1.lr(m_pWpt, (sbyte*)(void*)pString);
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                // Each text getter builds a fresh managed string from the returned text, so later
                // native changes don't alter a string already read.
                return new string(Module1.ls(m_pWpt));
            }
        }

        public int Category
        {
            get
            {
                return Module1.lt(m_pWpt);
            }

            set
            {
                Module1.lu(m_pWpt, value);
            }
        }

        public string City
        {
            set
            {
                System.IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != System.IntPtr.Zero)
                {
                    Module1.lc(m_pWpt, (sbyte*)pString.ToPointer());
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.ld(m_pWpt));
            }
        }

        /// <summary>
        /// WptClass, Color, DisplayOption and Symbol are short, so enum members need an explicit
        /// cast: for example, (short)Waypoint.Colors_110.Transparent gives 16.
        /// </summary>
        public short WptClass
        {
            get
            {
                return Module1.lm(m_pWpt);
            }
            set
            {
                Module1.ll(m_pWpt, value);
            }
        }

        /// <summary>
        /// (short)Colors_108_109.Default gives 255, which fits in a short without wrapping.
        /// </summary>
        public short Color
        {
            get
            {
                return Module1.kv(m_pWpt);
            }
            set
            {
                Module1.ku(m_pWpt, value);
            }
        }
        
        public string Comment
        {
            set
            {
                IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != IntPtr.Zero)
                {
                    Module1.ky(m_pWpt, (sbyte*)(void*)pString);
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.kz(m_pWpt));
            }
        }

        public string CountryCode
        {
            set
            {
                System.IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != System.IntPtr.Zero)
                {
                    Module1.la(m_pWpt, (sbyte*)pString.ToPointer());
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.lb(m_pWpt));
            }
        }

        public short DisplayOption
        {
            get
            {
                return Module1.lo(m_pWpt);
            }
            set
            {
                Module1.ln(m_pWpt, value);
            }
        }

        public string FacilityName
        {
            set
            {
                IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != System.IntPtr.Zero)
                {
                    Module1.le(m_pWpt, (sbyte*)(void*)pString);
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.ld(m_pWpt));
            }
        }

        public string Identifier
        {
            set
            {
                IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != IntPtr.Zero)
                {
                    Module1.kw(m_pWpt, (sbyte*)(void*)pString);
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.kx(m_pWpt));
            }
        }

        public string LinkId
        {
            set
            {
                System.IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != System.IntPtr.Zero)
                {
                    Module1.lf(m_pWpt, (sbyte*)(void*)pString);
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.lg(m_pWpt));
            }
        }

        /// <summary>
        /// The float goes to and from lp and lq with no conversion or range check.
        /// </summary>
        public float ProxDistance
        {
            get
            {
                return Module1.lq(m_pWpt);
            }
            set
            {
                Module1.lp(m_pWpt, value);
            }
        }

        public string State
        {
            set
            {
                System.IntPtr pString = Marshal.StringToHGlobalAnsi(value);
                if (pString != System.IntPtr.Zero)
                {
                    Module1.lh(m_pWpt, (sbyte*)pString.ToPointer());
                    Marshal.FreeHGlobal(pString);
                }
            }
            get
            {
                return new string(Module1.li(m_pWpt));
            }
        }

        public short Symbol
        {
            get
            {
                return Module1.lk(m_pWpt);
            }
            set
            {
                Module1.lj(m_pWpt, value);
            }
        }

        public float Temperature
        {
            get
            {
                return Module1.lv(m_pWpt);
            }
            set
            {
                Module1.lw(m_pWpt, value);
            }
        }
        #endregion

        #region Member Methods

        public override string ToString()
        {
            // Returns the same text as the Identifier getter, through the same kx call.
            return new string(Module1.kx(m_pWpt));
        }

        public void CopyTo(Waypoint other)
        {
            // Writes this waypoint's contents into other: kt gets other's pointer first and this
            // one's second, the same order the Waypoints indexer setter uses.
            Module1.kt(other.m_pWpt, m_pWpt);
        }

        #endregion

        #region ICloneable Members

        public virtual object Clone()
        {
            // The clone comes from the public constructor, so it owns its native waypoint and
            // should be disposed by the caller, unlike wrappers read from a Waypoints collection.
            Waypoint pWpt = new Waypoint();
            Module1.kt(pWpt.m_pWpt, m_pWpt);
            return pWpt;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// With disposing false, nothing runs.
        /// </summary>
        protected virtual  void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
