/*
 * Builds Eto grid columns that show speed and altitude values of each row's item as right-aligned
 * text with one decimal. Each static property getter creates a PresenterGridColumn whose header
 * comes from localization resources, except one literal header. Each column gets a TextBoxCell
 * whose binding casts the row's IGridItemMark.Mark to IMarkPoint or IStatistic and reads one
 * numeric value. Convert turns that value into text with the "F1" format. Only SpeedColumn also
 * converts edited text back.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using System;
using System.Runtime.CompilerServices;

namespace BelviVo.UI.Xplorer
{
	public static partial class PresenterExtensions
	{
		/// <summary>
		/// The value is shown as "F1" text, so 12.36 appears as "12.4". Edited text is parsed back
		/// with double.Parse in the current culture, so text that does not parse throws a
		/// FormatException. Mark must be an IMarkPoint, or the cast throws InvalidCastException
		/// when the cell binds.
		/// </summary>
		public static GridColumn SpeedColumn
		{
			// Every read builds a new column object, so each caller gets its own instance.
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				var pc = new PresenterGridColumn
				{
					HeaderText = LanraVia.Localization.AppResources.ParameterSpeed,
					DataCell = new TextBoxCell
					{
						Binding = Binding.Property(
							(IGridItemMark gim) => ((IMarkPoint)gim.Mark).Speed
						).Convert(
							s => s.ToString("F1"),
							s => double.Parse(s)
						),
						TextAlignment = TextAlignment.Right,
						VerticalAlignment = VerticalAlignment.Stretch
					}
				};
				return pc;
			}
		}

		/// <summary>
		/// Binds the same Speed value as SpeedColumn under the fixed header "SPEED". It has only
		/// the forward conversion to "F1" text.
		/// </summary>
		public static GridColumn PaceColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				var pc = new PresenterGridColumn
				{
					HeaderText = "SPEED",
					DataCell = new TextBoxCell
					{
						Binding = Binding.Property(
							(IGridItemMark gim) => ((IMarkPoint)gim.Mark).Speed
						).Convert(
							s => s.ToString("F1")
						),
						TextAlignment = TextAlignment.Right,
						VerticalAlignment = VerticalAlignment.Stretch
					}
				};
				return pc;
			}
		}

		/// <summary>
		/// Mark must implement IStatistic, or the direct cast throws InvalidCastException when the
		/// cell reads its value.
		/// </summary>
		public static GridColumn SpeedMaxColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// The header joins the two resource strings directly, with no separator added
				// here.
				var sm = new PresenterGridColumn
				{
					HeaderText = LanraVia.Localization.AppResources.MaxSpeed + LanraVia.Localization.AppResources.AcronymGpsSpeed,
					DataCell = new TextBoxCell
					{
						Binding = Binding.Property(
							(IGridItemMark gim) => ((LanraVia.Db.Statistic.IStatistic)gim.Mark).Statistics.SpeedMax
						).Convert(
							s => s.ToString("F1")
						),
						TextAlignment = TextAlignment.Right,
						VerticalAlignment = VerticalAlignment.Stretch
					}
				};
				return sm;
			}
		}

		public static GridColumn SpeedMinColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// The as-cast gives null when Mark is not an IStatistic. The Statistics access
				// then throws NullReferenceException, rather than the InvalidCastException raised
				// by the direct casts in the other statistic columns.
				var sm = new PresenterGridColumn
				{
					HeaderText = AppResources.MinSpeed + AppResources.AcronymGpsSpeed,
					DataCell = new TextBoxCell
					{
						Binding = Binding.Property(
							(IGridItemMark gim) => (gim.Mark as LanraVia.Db.Statistic.IStatistic).Statistics.SpeedMin
						).Convert(
							s => s.ToString("F1")
						),
						TextAlignment = TextAlignment.Right,
						VerticalAlignment = VerticalAlignment.Stretch
					}
				};
				return sm;
			}
		}

		public static GridColumn SpeedAvgColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				var sa = new PresenterGridColumn
				{
					HeaderText = AppResources.AverageSpeed + AppResources.AcronymGpsSpeed,
					DataCell = new TextBoxCell
					{
						Binding = Binding.Property(
							(IGridItemMark gim) => ((LanraVia.Db.Statistic.IStatistic)gim.Mark).Statistics.SpeedAvg
						).Convert(
							s => s.ToString("F1")
						),
						TextAlignment = TextAlignment.Right,
						VerticalAlignment = VerticalAlignment.Stretch
					}
				};
				return sa;
			}
		}

		public static GridColumn SpeedAvgMovingColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				var sa = new PresenterGridColumn
				{
					HeaderText = LanraVia.Localization.AppResources.AverageSpeedMoving + LanraVia.Localization.AppResources.AcronymGpsSpeed,
					DataCell = new TextBoxCell
					{
						Binding = Binding.Property(
							(IGridItemMark gim) => ((LanraVia.Db.Statistic.IStatistic)gim.Mark).Statistics.SpeedAvgMoving
						).Convert(
							s => s.ToString("F1")
						),
						TextAlignment = TextAlignment.Right,
						VerticalAlignment = VerticalAlignment.Stretch
					}
				};
				return sa;
			}
		}

		public static GridColumn AltSumUpColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// Only the header is set in the initializer, and DataCell is assigned afterwards.
				// The finished column is built the same way as those made in one initializer.
				var su = new PresenterGridColumn { HeaderText = LanraVia.Localization.AppResources.ElevationAcsending };
				su.DataCell = new TextBoxCell
				{
					Binding = Binding.Property(
						(IGridItemMark gim) => ((LanraVia.Db.Statistic.IStatistic)gim.Mark).Statistics.AltSumUp
					).Convert(
						s => s.ToString("F1")
					),
					TextAlignment = TextAlignment.Right,
					VerticalAlignment = VerticalAlignment.Stretch
				};
				return su;
			}
		}

		public static GridColumn AltSumDownColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				var sd = new PresenterGridColumn { HeaderText = LanraVia.Localization.AppResources.ElevationDescending };
				sd.DataCell = new TextBoxCell
				{
					Binding = Binding.Property(
						(IGridItemMark gim) => ((LanraVia.Db.Statistic.IStatistic)gim.Mark).Statistics.AltSumDown
					).Convert(
						s => s.ToString("F1")
					),
					TextAlignment = TextAlignment.Right,
					VerticalAlignment = VerticalAlignment.Stretch
				};
				return sd;
			}
		}

		public static GridColumn AltMinColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get
			{
				// Reads the altitude minimum from Statistics.AltMin and formats it like the
				// speeds, so 431.27 shows as "431.3".
				var am =new PresenterGridColumn
				{
					HeaderText = AppResources.MinimumHeight + AppResources.AcronymGpsAltitude,
					DataCell = new TextBoxCell
					{
						Binding = Binding.Property(
							(IGridItemMark gim) => ((LanraVia.Db.Statistic.IStatistic)gim.Mark).Statistics.AltMin
						).Convert(
							s => s.ToString("F1")
						),
						TextAlignment = TextAlignment.Right,
						VerticalAlignment = VerticalAlignment.Stretch
					}
				};
				return am;
			}
		}
	}
}
