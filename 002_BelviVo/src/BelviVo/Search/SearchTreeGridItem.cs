/*
 * Wraps a search-result mark for a tree grid row, turning the mark and its vector into display
 * strings and numeric values. Each getter returns an empty string or zero when the mark lacks that
 * data.
 */
using System;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using Eto.Drawing;
using BelviVo.UI.Xplorer;
using BelviVo.Search;

using System.Security.Cryptography;

namespace BelviVo.Search
{
    public class SearchTreeGridItem : ListPresenterItem
    {
        public SearchTreeGridItem(IMarkEx markEx) : base(markEx) { }
	
		protected override Image Icon
		{
			get
			{
				return GridImages.GetImageForMark(MarkEx.Mark);
			}
		}

		public override string NameStatus
		{
			get
			{
				// New marks get the localized "new" text and a space before the name.
				return (Mark.IsNewMark() ? AppResources.AppBarNewText + " " : string.Empty) + Mark.Name;
			}
		}

		public string MapScaleFormatted
		{
			get
			{
				// The "#,##0" format groups thousands, so a scale of 25000 shows as "25,000" with
				// the culture's separator.
				if (MarkEx.Mark is MapItem)
					return (MarkEx.Mark as MapItem).Scale.ToString("#,##0");
				else
					return string.Empty;
			}
		}

		public int MapScale
		{
			get
			{
				if (MarkEx.Mark is MapItem)
					return (MarkEx.Mark as MapItem).Scale;
				else
					return 0;
			}
		}


		public string Source
		{
			get
			{
				// A positive Id takes the database name over the mark's own Source.
				if (MarkEx.Mark.Id > 0)
					return MarkEx.GetDatabaseName(true);

				if (string.IsNullOrEmpty(MarkEx.Mark.Source))
					return string.Empty;

				return MarkEx.Mark.Source;
			}
		}

		public string Info
		{
			get
			{
				// Tabs become em-dash separators, so "a\tb" displays as "a — b".
				if (!string.IsNullOrEmpty(MarkEx.Mark.Info))
					return MarkEx.Mark.Info.Replace("\t", " — ");

				return string.Empty;
			}
		}

		public string Location
		{
			get
			{
				var point = MarkEx.Mark as IMarkPoint;

				if (point != null)
				{
					return point.Coordinate.ToStringCoo();
				}

				return string.Empty;
			}
		}

		public string Distance
		{
			get
			{
				if (MarkEx.Vector != null) 
					return MarkEx.Vector.Info;

				return string.Empty;
			}
		}

		public double DistanceMeter
		{
			get
			{
				// With no vector this returns 0, the same as a real zero distance.
				if (MarkEx.Vector != null)
					return MarkEx.Vector.Distance;

				return 0;
			}
		}

	}
}
