/*
 * Keeps an Eto check command and its status button in step, and adds a main-menu item; both can be
 * blocked while busy. Changing Checked runs the callback, copies the state to the button and
 * reports it through f5R, while a button click flips Checked and executes the command. SetAllowed
 * must be called explicitly: it asks the busy object whether each item is allowed and visible,
 * forces blocked items disabled and marks their text with a translated prefix.
 */
using Eto.Forms;
using LanraVia;
using BelviVo.UI.Controls;
using BelviVo.UI.Icons;
using System;
using System.Linq;
using Wj;
using static Wj.tFO;

namespace BelviVo.UI {
	public partial class CheckButtonEx : CheckCommand, tjC {
		public StatusButton Button { get; private set; }

		public CheckButtonEx(Action<bool> checkedaction, string ToolMenuText, Keys shortcut, string image, string button, Qjd allowedWhileBusy = Qjd.None) {
			_ok = true;
			_visible = true;

			CheckedChanged += (s, e) => {
				// Skips the callback and report when the button already shows the new state;
				// CheckButton sets Checked before the button, so it still triggers them.
				if (Button.Checked == Checked) return;
				checkedaction?.Invoke(Checked);
				Button.Checked = Checked;
				f5R(ebf.Check, MenuText, Checked ? 1 : 0, "");
			};

			this.Shortcut = shortcut;
			MenuText = ToolMenuText;
			ToolTip = ToolMenuText;
			Image = IconFactory.GetToolbarDynamicIcon(image);
			Button = this.GetButton(button);
			Button.Click += (s, e) => {
				Checked = !Checked;
				Execute();
			};

			Allowed = allowedWhileBusy;
			Pjf.KlN(this);
		}

		public bool IsChecked => Checked;

		public void CheckButton(bool how) {
			Checked = how;
			if (Button != null) {
				Button.Checked = how;
			}
		}

		bool _ok;

		public new bool Enabled {
			get { return base.Enabled; }
			set {
				// While SetAllowed has blocked the command, any request to enable is turned into
				// false; the button then copies the result and the last computed visibility.
				if (_ok) base.Enabled = value; else base.Enabled = false;

				if (Button != null) {
					Button.Enabled = Enabled;
					Button.Visible = _visible;
				}
			}
		}

		bool _visible;

		Qjd _allowed;

		/// <summary>
		/// Gets or sets the allowed state while thinking
		/// Requires resetallowed to have an effect
		/// </summary>
		public Qjd Allowed {
			get { return _allowed; }
			set {
				_allowed = value;
			}
		}

		public Qjd AllowedInitially {
			set {
				Allowed = value;
			}
		}

		/// <summary>
		/// Must be explicitly called to initiate updating allowed state 
		/// </summary>
		public void SetAllowed(SjY busy) {
			// With None, _ok and _visible keep their constructor value of true.
			if (Allowed == Qjd.None) return;
			_visible = busy.VisibleBusy(Allowed);
			_ok = busy.AllowedBusy(Allowed);
			Enabled = _ok;
			// The prefix state follows !_ok, so it is applied when blocked and taken off when
			// allowed again.
			MenuText = MenuText?.TogglePrefix(AmokLocalization.TranslationString(6594), !_ok);
			ToolTip = ToolTip?.TogglePrefix(AmokLocalization.TranslationString(6594), !_ok);
			// A blocked toggle is also unchecked, which runs the callback with false.
			if (!_ok) CheckButton(false);
		}
	}

	public class MainMenuItemEx : ButtonMenuItem, tjC {
		private bool _ok;
		private Qjd _allowed;

		public MainMenuItemEx() {
			_ok = true;
			Pjf.KlN(this);
		}

		public new bool Enabled {
			get { return base.Enabled; }
			set {
				if (_ok) base.Enabled = value; else base.Enabled = false;
			}
		}

		protected override void OnClick(EventArgs e) {
			f5R(ebf.Menu, Text, 0, "");
			base.OnClick(e);
		}

		public Qjd Allowed {
			get { return _allowed; }
			set {
				_allowed = value;
			}
		}

		public Qjd AllowedInitially {
			set { Allowed = value; }
		}

		public void SetAllowed(SjY busy) {
			// Child items are updated from their own command's Allowed before the early return, so
			// this runs even when this item's Allowed is None.
			foreach (var m in this.Items.Where(m => m.Command is tjC)) {
				var c = m?.Command as tjC;
				bool ok = busy.AllowedBusy(c.Allowed);
				m.Enabled = ok;
				m.Text = m.Text.TogglePrefix(AmokLocalization.TranslationString(6594), !ok);
			}
			if (Allowed == Qjd.None) return;
			_ok = busy.AllowedBusy(Allowed);
			Enabled = _ok;
			Text = Text.TogglePrefix(AmokLocalization.TranslationString(6594), !_ok);
		}
	}
}
