/*
 * Holds compiler options (two default selections and three flags) and checks each default against
 * a list of available entries, replacing a missing default with the first entry that matches a
 * fixed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LanraVia;
using Eto.Forms;
using BelviVo.UI;

using Newtonsoft.Json;

using SkiaSharp;

namespace BelviVo.QmvrCompiler
{
	public class CompilerSettings
	{
		string defaultRt;
		string defaultTm;

		public string DefaultRt  { get => defaultRt; set { defaultRt = value; } }

		public string DefaultTm  { get => defaultTm; set { defaultTm = value; } }


		public bool UseLandPolygons { get; set; } = false;
		public bool LabelsDe { get; set; } = false;
		public bool LabelsEn { get; set; } = false;

		/// <summary>
		/// If the current value is not in the list, List.Find stores the first match, or null when
		/// nothing matches.
		/// </summary>
		public string DetermineCurrentDefaultRt(List<string> ftList)
		{
			if (!ftList.Contains(DefaultRt))
				DefaultRt = ftList.Find(r => r.ContainsCaseInvariant("World (HD)")); // COMPATIBILITY
			return DefaultRt;
		}

		/// <summary>
		/// Same rule as DetermineCurrentDefaultRt, applied to DefaultTm.
		/// </summary>
		public string DetermineCurrentDefaultTm(List<string> ftList)
		{
			if (!ftList.Contains(DefaultTm))
				DefaultTm = ftList.Find(r => r.ContainsCaseInvariant("<mapbox-satellite-640")); // COMPATIBILITY
			return DefaultTm;
		}
	}
}
