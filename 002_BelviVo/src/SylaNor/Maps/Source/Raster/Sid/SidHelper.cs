/*
 * Keeps a single SidHelper, which its constructor stores in a static field.
 */
using System;
using System.Net.Http;
using SylaNor.Maps;

namespace SylaNor.Maps.Source.Raster.Sid
{
    public class SidHelper
    {
        internal static SidHelper instance;
        public SidHelper()
        {
            // A second construction throws rather than replacing the stored object.
            if (instance != null)
                throw new Exception("Use instance!");
            instance = this;
        }		

		public static void Test()
		{
		}

		public static void SetMaxImageMB()
		{
		}
    }
}
