/*
 * Builds an admin debug form with a licence picker and a Debug button. Picking a licence name
 * either calls QvxApp.AccountManager.wbr or replaces QvxApp.ActualVersion. The static last choice
 * restores the selection when the form is built again. The button keeps firing the route-planning
 * command about once a second.
 */
using Eto.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelviVo.UI
{
	public class AdminDebugSettings
	{
		/// <summary>
		/// Static, so the choice carries over between Construct calls on any instance.
		/// </summary>
		static string _lastChoice;

		public AdminDebugSettings()
		{
		}

		public TableLayout Construct()
		{
			var chooser = new OptionPicker<string>("Licence:");

			var values = new List<string> { "CLOUD_01", "OSM_01", "WIH_01", "DUSSELDORF_01", "ERX_NODESCRIPTION", "DE_PRO_W_WIN" };
			// Defaults to the first licence name before the picker is first shown.
			if (string.IsNullOrEmpty(_lastChoice))
				_lastChoice = values[0];

			chooser.Values = values;
			chooser.SetSelectedItem(_lastChoice);

			var btnTest = new Button();
			btnTest.Text = "Debug";

			chooser.OnNewValue += (s) =>
			{
				_lastChoice = s;
				// Matched by position in the list; a value matching no entry changes nothing.
				if (s == values[0])
				{
					QvxApp.AccountManager.wbr();
					return;
				}
				if (s == values[1])
				{
					QvxApp.ActualVersion = Wj.Fjo.wQY();
					return;
				}
				if (s == values[2])
				{
					// The last four entries each build their own type and call E1hi with
					// Wj.Uc.e4() before assigning it.
					var a = new Wj.DjL();
					a.E1hi(Wj.Uc.e4());
					QvxApp.ActualVersion = a;
					return;
				}
				if (s == values[3])
				{
					var a = new Wj.tjh();
					a.E1hi(Wj.Uc.e4());
					QvxApp.ActualVersion = a;
					return;
				}

				if (s == values[4])
				{
					var a = new Wj.ojS();
					a.E1hi(Wj.Uc.e4());
					QvxApp.ActualVersion = a;
					return;
				}

				if (s == values[5])
				{
					var a = new Wj.ujP();
					a.E1hi(Wj.Uc.e4());
					QvxApp.ActualVersion = a;
					return;
				}
			};

			btnTest.Click += async (s, e) =>
			{
				var i = 0;
				// Never exits. Each pass updates the counter label and clicks the planning button,
				// then waits a second on a pool thread without blocking the UI.
				while (true)
				{
					btnTest.Text = "Debug" + i++.ToString();
					BelviVo.Planning.TourPlanning.PlanNewRouteCommand.Button.PerformClick();

					await Task.Run(() => { System.Threading.Thread.Sleep(1000); });
				}
			};

			return StandardLayouts.GenericForm("Choose:", chooser, btnTest);
		}
	}
}
