/*
 * Holds camera projection and altitude limits; clamps altitudes and converts a level into a
 * viewing angle in degrees.
 */
using System;
using LanraVia;

namespace SylaNor.Maps.World.Shape
{
	public partial struct CamSettings
	{
		public  float  Radius;
		public  float  FovY;
		public  float  ZNear;
		public  float  ZFar;
		public  float  AltWorldMax;
		public  float  AltWorldMin;


		public void ClipAlt(ref double newAlt)
        {
			// A NaN altitude becomes the highest allowed altitude instead of being clipped.
			if (double.IsNaN (newAlt))
			{
				newAlt = AltWorldMax;
				return;
			}

			HelperX.Clip(ref newAlt, AltWorldMin, AltWorldMax);
		}


		public float getRangeForLevel(int level256)
		{
			var radiusWorld		= 1000.0f;
			var dimens			= level256;
			var calcFovY		= FovY / 2 * (float) (Math.PI / 180);
			// Example: FovY 60 with level 1000 yields 60 degrees; level 500 yields about 32.2.
			var targetViewport  = 2 * Math.Atan(dimens / radiusWorld * Math.Tan(calcFovY));
			
			var targetAngle_RAD = targetViewport;
			var targetAngle_DEG = targetAngle_RAD * 180/Math.PI;
			var range           = (float) targetAngle_DEG;
			
			return range;
		}
	}
}
