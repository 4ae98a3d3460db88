/*
 * Combines a predefined-parameters database picker and a user-values picker in two tabs and
 * exposes them as one picker. Reading the value asks whichever tab is showing, and setting it
 * updates both pickers before choosing the tab.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;

namespace BelviVo.UI.Calibration
{
	public class ParamsControl : IProjParamsPicker<ProjParams>
	{
		IProjParamsPicker<ProjParams> _proj, _user;
		TabControl _tab;
		public ParamsControl(ParameterMode mode)
		{
			_proj = new ProjectionsDbPicker(mode);
			_user=new UserProjParamPicker(mode);
			_tab = new TabControl()
			{ BackgroundColor = SystemColors.Control, Pages = { new TabPage() { Text = AppResources.TextPredefined, Content = _proj.PickerControl }, new TabPage() { Text = AppResources.TextUservalues, Content = _user.PickerControl } } };
		}

		public Control PickerControl { get { return _tab; } }
		public ProjParams Value
		{
			get
			{
				// Only index 0 reads the database picker; any other tab reads the user picker.
				return _tab.SelectedIndex != 0 ? _user.Value : _proj.Value;
			}
			set
			{
				_proj.Value = value;
				_user.Value = value;
				// A Number of 0 opens the user tab; any other number opens the predefined tab.
				_tab.SelectedIndex=value.Number==0 ? 1 : 0;
			}
		}

		public event ProjParamsChangedDelegate<ProjParams> OnNewValue;


	}
}
