/*
 * Shows and hides a floating coordinate-entry window in step with a check button. Setting IsActive
 * true builds the window on first use and shows it. Setting it false detaches the closing handler
 * and closes the window. A user close clears the form and unchecks the button.
 */
using Eto.Forms;
using Eto.Drawing;

using QvLoc.Resources;
using BelviVo.UI;
using BelviVo.UI.Controls;
using SylaNor.Maps.World.Draw;

namespace SylaNor.Maps.World.Draw
{
	public class EnterCoordinate
	{
		public EnterCoordinate(CheckButtonEx command, DrawManager mananger)
		{
			_command = command;
			_control = new EnterCoordinateControl(mananger);
		}

		public bool IsActive
		{
			get
			{
				if (_form != null)
				{
					return _form.Visible;
				}
				return false;
			}
			set
			{
				if (value)
				{
					if (_form == null)
					{
						_form = new FormEx(QvLoc.Resources.Resources7.r0776, _control, true, true) { Size = new Size(400, 300) };
					}
					_form.Closing += CloseForm;
					_form.Show();
					return;
				}
				if (_form != null)
				{
					// Unsubscribing first keeps CloseForm from unchecking the button when the
					// close comes from code.
					_form.Closing -= CloseForm;
					_form.Close();
					_form = null;
				}
			}
		}

		void CloseForm(object? sender, System.ComponentModel.CancelEventArgs e)
		{
			// Clearing the reference makes the next activation build a fresh window.
			_form = null;
			_command.Checked = false;
		}


		static EnterCoordinateControl? _control;
		FormEx? _form;
		CheckButtonEx? _command;
	}
}
