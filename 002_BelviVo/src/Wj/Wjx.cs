/*
 * Defines a full edition of SjY in which MaxCountDbs, o1hq and s1hp all return int.MaxValue, so no
 * count is capped, and features are disabled only by membership in the constructor's lists. u1hC
 * ties licensing to the app configuration: when the OEM setting ShowControlsNotAllowed is false,
 * it defers to y1hd, and otherwise it grants the key. bjV and gjz derive from it, and Name,
 * QvArticleNo and y1hd are virtual so subclasses can rename or narrow the edition.
 */
using BelviVo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wj
{
    public class Wjx : SjY
    {
		private readonly string rev;
		private Uc currentUc;
		private readonly List<string> _excludedFeatures;
		private readonly List<Qjd> ExcludedFeatures;
		public virtual string QvArticleNo => rev;

		public virtual string Name
		{
			get
			{
				return (string)SJ0.Q903(7628);
			}
		}

		public string z1h9()
		{
			return (string)SJ0.Q903(7656);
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
			return _excludedFeatures;
		}

		public virtual bool y1hd(string featureName)
		{
			return !GetExcludedFeatureNames().Contains(featureName);
		}

		/// <summary>
		/// This method is protected, unlike the private version in K7j, so subclasses can read the
		/// list.
		/// </summary>
		protected List<Qjd> GetExcludedFeatures()
		{
			return ExcludedFeatures;
		}

		public virtual bool y1hd(Qjd feature)
		{
			return !GetExcludedFeatures().Contains(feature);
		}

		public bool u1hC(Qjd licenseKey)
		{
			// QvxApp.OemConfig is cast to g77 on every call, so the setting is read when the check
			// runs, not at construction.
			if (!((g77)QvxApp.OemConfig).ShowControlsNotAllowed)
			{
				return y1hd(licenseKey);
			}
			return true;
		}

		public override string ToString()
		{
			return Name + string.Format((string)SJ0.Q903(6600), a1hc()?.C90());
		}
		public int MaxCountDbs => int.MaxValue;

		public int o1hq()
		{
			return int.MaxValue;
		}

		public int s1hp()
		{
			return int.MaxValue;
		}

		public Wjx()
		{
			rev = (string)SJ0.Q903(5638);
			_excludedFeatures = new List<string>();
			ExcludedFeatures = new List<Qjd>
			{
				Qjd.ImportOther,
				Qjd.MapExport,
				Qjd.ExportOther,
				Qjd.PlanningTrsWps,
				Qjd.PlanningRtsEx,
				Qjd.DownloadMaps,
				Qjd.GpsOnline,
				Qjd.Navi,
				Qjd.Live,
				Qjd.Connections,
				Qjd.Projects,
				Qjd.MultiMapwindows,
				Qjd.CalibrateMaps,
				Qjd.QmvrCompiler,
				Qjd.Multitracking,
				Qjd.Roadbookeditor,
				Qjd.ShapeFormat,
				Qjd.Drawings,
				Qjd.RouteOptimization,
				Qjd.Traffic,
				Qjd.DemShader,
				Qjd.QvPhoto,
				Qjd.OnlyQvNotEr,
				Qjd.EditInMap2,
				Qjd.PM,
				Qjd.DatatypesEx,
				Qjd.ChooseMaps,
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
		}

    }
}
