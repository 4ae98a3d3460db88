/*
 * Defines an edition of SjY that caps three counts at 3 and turns features off by listing them, so
 * y1hd answers true only for names or Qjd values absent from the matching list. The constructor
 * fills every limit and both lists, and the other members only read them back, except currentUc,
 * which stays null until E1hi sets it. R7q and wjg derive from it and override Name and
 * QvArticleNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wj
{
    public class K7j : SjY
    {
		private readonly int maxCountDbs;
		private readonly int secondCountLimit;
		private readonly int thirdCountLimit;
		private readonly string articleNo;
		private readonly string userDesc;
		private Uc currentUc;
		private readonly List<string> excludedFeatureNames;
		private readonly List<Qjd> excludedFeatures;
		public int MaxCountDbs => maxCountDbs;

		public int o1hq()
		{
			return secondCountLimit;
		}

		public int s1hp()
		{
			return thirdCountLimit;
		}

		public virtual string Name
		{
			get
			{
				return (string)SJ0.Q903(7836);
			}
		}

		public virtual string QvArticleNo => articleNo;

		public string z1h9()
		{
			return userDesc;
		}

		public Uc a1hc()
		{
			return currentUc;
		}

		public void E1hi(Uc value)
		{
			currentUc = value;
		}

		private List<string> GetExcludedFeatureNames()
		{
			return excludedFeatureNames;
		}

		/// <summary>
		/// A name is enabled unless it appears in excludedFeatureNames, and the constructor leaves
		/// that list empty, so every name passes.
		/// </summary>
		public virtual bool y1hd(string featureName)
		{
			return !GetExcludedFeatureNames().Contains(featureName);
		}

		private List<Qjd> GetExcludedFeatures()
		{
			return excludedFeatures;
		}

		public virtual bool y1hd(Qjd feature)
		{
			return !GetExcludedFeatures().Contains(feature);
		}

		/// <summary>
		/// Grants any key without consulting the lists; y1hd is the check that reads them.
		/// </summary>
		public bool u1hC(Qjd licenseKey)
		{
			return true;
		}

		public override string ToString()
		{
			// The ?. passes null into the format when currentUc is unset instead of throwing.
			return Name + string.Format((string)SJ0.Q903(6600), (object)a1hc()?.C90());
		}
		public K7j()
		{
			maxCountDbs = 3;
			secondCountLimit = 3;
			thirdCountLimit = 3;
			articleNo = (string)SJ0.Q903(5650);
			excludedFeatureNames = new List<string>();
			excludedFeatures = new List<Qjd>
			{
				Qjd.WeatherYRNO,
				Qjd.RoadSurface,
				Qjd.OfflineElevations,
				Qjd.Projects,
				Qjd.PoisAlongRoute,
				Qjd.TravelExpenses,
				Qjd.QvPhoto,
				Qjd.RouteOptimization,
				Qjd.Max99,
				Qjd.Trip,
				Qjd.ExtentedTrackEditing,
				Qjd.EditDefaultStyle,
				Qjd.NetDrop,
				Qjd.RoutingOptionsFull,
				Qjd.OfflineRouting,
				Qjd.Stau,
				Qjd.Petrolprices,
				Qjd.CloudSync,
			};
		}
    }
}
