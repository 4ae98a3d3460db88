/*
 * Defines a restricted edition of SjY whose second and third count limits are 1 and which reports
 * a long list of Qjd values as disabled through y1hd. Unlike K7j and Wjx, its members are not
 * virtual. Its ToString returns only Name, with no Uc detail appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wj
{
    public class Njt : SjY
    {
		private readonly string str_QvArticleNo;
		private readonly string str_UserDesc;
		private Uc currentUc;
		private readonly int maxCountDbs;
		private readonly int secondCountLimit;
		private readonly int thirdCountLimit;

		/// <summary>
		/// Only the second and third limits are assigned here; the other readonly fields keep the
		/// C# defaults for their types.
		/// </summary>
		public Njt()
		{
			secondCountLimit = 1;
			thirdCountLimit = 1;
		}

		public string Name
		{
			get
			{
				return (string)SJ0.Q903(7508);
			}
		}

		public string QvArticleNo => str_QvArticleNo;

		public string z1h9()
		{
			return str_UserDesc;
		}

		public Uc a1hc()
		{
			return currentUc;
		}

		public void E1hi(Uc value)
		{
			currentUc = value;
		}

		public int MaxCountDbs => maxCountDbs;

		public int o1hq() => secondCountLimit;

		public int s1hp() => thirdCountLimit;

		private readonly List<string> excludedFeatures = new List<string>();

		/// <summary>
		/// List.Contains compares strings by default equality, which is case-sensitive; the list is
		/// empty, so any name returns true.
		/// </summary>
		public bool y1hd(string FeatureName) => !excludedFeatures.Contains(FeatureName);

		private List<Qjd> ExcludeFeatures { get; } = new List<Qjd>
		{
			Qjd.PlanningRts,
			Qjd.Tracknavigation,
			Qjd.RoutingOptionsFull,
			Qjd.RouteOptimization,
			Qjd.Traffic,
			Qjd.OfflineMaps,
			Qjd.OfflineRouting,
			Qjd.ShareData,
			Qjd.ShareLocation,
			Qjd.Weather,
			Qjd.WeatherYRNO,
			Qjd.PM,
			Qjd.RoundTrips,
			Qjd.RouteOptionCurvy,
			Qjd.RoadSurface,
			Qjd.AlternativeRoutes,
			Qjd.Tracklogs,
			Qjd.Max99,
			Qjd.Max3,
			Qjd.ImportGpx,
			Qjd.ImportOther,
			Qjd.ExportGpx,
			Qjd.ExportOther,
			Qjd.SearchFull,
			Qjd.Projects,
			Qjd.QvPhoto,
			Qjd.Trip,
			Qjd.ExtentedTrackEditing,
			Qjd.EditDefaultStyle,

			Qjd.GoogleMaps,
			Qjd.NetDrop,
			Qjd.TravelExpenses,
			Qjd.PoisAlongRoute,
			Qjd.OfflineElevations,
			Qjd.Stau,
			Qjd.Petrolprices,
			Qjd.CloudSync,
		};

		/// <summary>
		/// Contains scans the list linearly: Qjd.Traffic is listed, so it returns false, while
		/// Qjd.Basic is not listed, so it returns true.
		/// </summary>
		public bool y1hd(Qjd feature) => !ExcludeFeatures.Contains(feature);

		public bool u1hC(Qjd licenseKey) => true;

		public override string ToString()
		{
			return Name;
		}

    }
}
