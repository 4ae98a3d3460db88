/*
 * Shows the account's modules in a sortable Eto list with a colour per row and a context menu for
 * activating or deactivating each one. The constructor builds the columns, an Update button that
 * opens the download dialog, and a subscription to module-list changes. Sort-column changes and
 * module-list events both lead to Update, which reads the modules, orders them by the current
 * column and replaces the list's data. Context-menu clicks hand the chosen module to the toggle
 * callback passed in by the owner, and unloading removes the event subscription.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Packages;
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using static BelviVo.UI.Xplorer.PresenterExtensions;
using QvxUserShared;
using static BelviVo.UI.Xplorer.PresenterExtensions.PresenterGridColumn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Wj
{
	public partial class IFs: TableLayout, IPresenterExtra
	{
		public IFs( ButtonWithProgress bt, Action<Uc, bool> toggle)
		{
			_toggle = toggle;
			// The presenter gets this control as its IPresenterExtra, so selection, double-click
			// and context-menu handling come back to the interface methods below; sort changes go
			// to SortColumnChanged and row colouring to OnCellFormatting.
			list = new ListPresenter( default(LanraVia.Db.SelectionCreator), this, null, false, false, false, SortColumnChanged, OnCellFormatting );

			// Column order matters: Update falls back to list.GetColumn(4) as the default sort
			// column, so inserting or moving columns here changes that default.
			list.Columns.Add(NText("Name", nameof(Module1.Name), nameof(Module1.Name)));
			// Status columns pass the localized text property and the raw status property as
			// separate arguments, so the text shown and the value named for sorting can differ.
			list.Columns.Add(NText("Activate Status", nameof(Module1.AstToString), nameof(Module1.Ast)));
			list.Columns.Add(NText("Instandhalt", nameof(Module1.MaxUsage) , nameof(Module1.MaxUsage), TextAlignment.Center));
			list.Columns.Add(TextWithDate("Date", AppResources.ParameterDate, nameof(Module1.Created)));
			list.Columns.Add(NText("Used", nameof(Module1.ActUsage) , nameof(Module1.ActUsage), TextAlignment.Center));
			list.Columns.Add(NText("Order Status", nameof(Module1.OstToString) , nameof(Module1.OrderStatus), TextAlignment.Center));
			list.Columns.Add(NText("Article", nameof(Module1.QvArticleNo) , nameof(Module1.QvArticleNo), TextAlignment.Center));
			list.Columns.Add(NText("Expire Info", nameof(Module1.ExpireInfo), nameof(Module1.ExpireInfo)));
			list.Columns.Add(NText("Serial", nameof(Module1.Serial) , nameof(Module1.Serial)));
			
			var button = new Button { Text = "Update" };
			button.Click += async (_, __) =>
			{
				await DownloadControl.ShowDialog();
			};
			
			Rows.Add(new TableRow(list) { ScaleHeight = true });
			Rows.Add(new TableRow(StandardLayouts.CenterVertical(new object[] { button, null, bt })) { ScaleHeight = false });

			// This handler is removed again in OnUnLoad; without that, the account manager's event
			// would keep calling Update on a control that is no longer shown.
			QvxApp.AccountManager.OnModuleListChanged += ModuleListChanged;
			Spacing = new Size(6, 6);
		}


		void ModuleListChanged()
		{
			// Passing null keeps whatever sort column was last chosen.
			Update(null);
		}


		protected override void OnUnLoad(EventArgs e)
		{
			QvxApp.AccountManager.OnModuleListChanged -= ModuleListChanged;

			base.OnUnLoad(e);
		}


		void OnCellFormatting(object a, GridCellFormatEventArgs b)
		{
			var it = b.Item as ModulesTreeGridItem;
			if (it == null)
				return;

			Color color;
			// The checks run in order and the first match wins. For example, a module with both
			// Isoo and Iex set is magenta even if its status is Useless. Red is the fallback when
			// no other case applies.
			if (it.Module1.Isoo && it.Module1.Iex)
				color = Colors.Magenta;
			else if (it.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Useless)
				color = Colors.Gray;
			else if (it.Module1.OnlyZipDataPackage)
				color = Colors.LightBlue;
			else if (it.Module1.RegOnly3)
				color = Colors.Blue;
			else if (it.Module1.Ast == QvxUserShared.User.ModuleActivationStatus.Available)
				color = Colors.DarkCyan;
			else if (it.Module1.NeedsResubscription)
				color = Colors.Green;
			else
				color = Colors.Red;
			
			b.ForegroundColor = color;
		}

		void SortColumnChanged(GridColumn c)
		{
			Update(c);
		}

		[Serializable]
		internal class ModulesTreeGridItem : ListPresenterItem
		{
			private Module1 _module;

			public ModulesTreeGridItem(Uc module) : base(null)
			{
				// The Module1 snapshot supplies the column values, while Module keeps the source
				// object that the context menu reads and passes to the toggle callback.
				this.Module1 = new Module1( module );

				Module = module;
			}

			public Module1 Module1
			{
				get { return _module; }
				private set { _module = value; }
			}

			public Uc Module { get; private set; }

		}


		[Serializable]
		internal class Module1
		{
			string _name;
			string _quvArticleNo;

			string _orderStatus;

			DateTime _date;

			string _maxUsage;
			QvxUserShared.User.ModuleActivationStatus _activationStatus;
			string _actUsage;
			string _expireInfo;
			string _serial;
			string _downloadLink;
			bool _onlyZipDataPackage;
			bool _orderStatusGoodBoolean;
			bool _reg12;
			bool _regOnly3;
			bool _needsResubscription;
			string _activationStatusAsString;
			string _orderStatusAsString;

			/// <summary>
			/// Copies the module's values once, so later changes to the source object show up only
			/// after Update builds new items.
			/// </summary>
			public Module1( Uc m )
			{
				this.Name = m.Name;
				this.QvArticleNo = m.QvArticleNo;
				this.OrderStatus = m.OrderStatus;
				this.Created = m.Created;
				this.ExpireInfo = m.C90();
				this.Serial = m.Serial;
				this.DownloadLink = m.DownloadLink;
				this.Isoo = m.G99();
				this.OnlyZipDataPackage = m.Yz();
				this.RegOnly3 = m.LU();
				this.Ast = m.ActivationStatus;
				// Ast must be assigned before this line, because the localized text is built from
				// the property rather than from m.
				this.AstToString = LocalizedStrings.LocalizeEnum( this.Ast );
				// Reads the OrderStatus property set above, so these assignments must stay in this
				// order.
				this.OstToString = LocalizedStrings.LocalizeEnum( jjF.E9g( OrderStatus) );
				// Usage counts are stored as strings for display.
				this.MaxUsage = m.MaxUsage.ToString();
				this.ActUsage = m.ActUsage.ToString();
				this.Iex = m.Do();
				this.NeedsResubscription = m.d9K();
			}

			public string Name { get => _name;
				set
				{
					// An equal value is ignored; since the setter does nothing else, this behaves
					// like a plain assignment.
					if (_name == value)
						return;

					_name = value;
				}
			}
			public string QvArticleNo { get => _quvArticleNo;
				set
				{
					if (_quvArticleNo == value)
						return;

					_quvArticleNo = value;
				}
			}
			public string OrderStatus { get => _orderStatus;
				set
				{
					if (_orderStatus == value)
						return;

					_orderStatus = value;
				}
			}

			public DateTime Created { get => _date;
				set {
					if (_date == value)
						return;

					_date = value;
				}
			}

			public QvxUserShared.User.ModuleActivationStatus Ast { get => _activationStatus;
				set
				{
					if (_activationStatus == value)
						return;

					_activationStatus = value;
				}
			}

			public string MaxUsage { get => _maxUsage;
				set
				{
					if (_maxUsage == value)
						return;

					_maxUsage = value;
				}
			}

			public string ActUsage { get => _actUsage;
				set
				{
					if (_actUsage == value)
						return;

					_actUsage = value;
				}
			}

			public string ExpireInfo { get => _expireInfo;
				set
				{
					if (_expireInfo == value)
						return;

					_expireInfo = value;
				}
			}

			public string Serial { get => _serial;
				set
				{
					if (_serial == value)
						return;

					_serial = value;
				}
			}

			public string DownloadLink { get => _downloadLink;
				set
				{
					if (_downloadLink == value)
						return;

					_downloadLink = value;
				}
			}

			public bool Isoo { get => _orderStatusGoodBoolean;
				set
				{
					if (_orderStatusGoodBoolean == value)
						return;

					_orderStatusGoodBoolean = value;
				}
			}

			public bool Iex { get => _reg12;
				set
				{
					if (_reg12 == value)
						return;

					_reg12 = value;
				}
			}

			public bool OnlyZipDataPackage { get => _onlyZipDataPackage;
				set
				{
					if (_onlyZipDataPackage == value)
						return;

					_onlyZipDataPackage = value;
				}
			}

			public bool RegOnly3 { get => _regOnly3;
				set
				{
					if (_regOnly3 == value)
						return;

					_regOnly3 = value;
				}
			}

			public bool NeedsResubscription { get => _needsResubscription;
				set
				{
					if (_needsResubscription == value)
						return;

					_needsResubscription = value;
				}
			}


			public string AstToString { get => _activationStatusAsString;
				set
				{
					if (_activationStatusAsString == value)
						return;


					_activationStatusAsString = value;
				}
			}

			public string OstToString { get => _orderStatusAsString;
				set
				{
					if (_orderStatusAsString == value)
						return;


					_orderStatusAsString = value;
				}
			}
		}

		Task<bool> IPresenterExtra.ProcessSelectionChanged( LanraVia.Db.Selection a )
		{
			// Always reports the selection change as not handled.
			return Task.FromResult( false );
		}


		void IPresenterExtra.GotFocus() { }

		bool IPresenterExtra.ProcessDoubleClick()
		{
			return false;
		}

		void IPresenterExtra.ContextmenuOpening( MenuItemCollection c, ListPresenterItem i  )
		{
			// The menu is rebuilt from scratch each time it opens, so only the two items below
			// appear.
			c.Clear();

			var module = i as ModulesTreeGridItem;
			var m = module.Module;

			ButtonMenuItem bt = new ButtonMenuItem { Text = AppResources.ActivateAppTitle + "App" + ": " + m.Name };
			// Activation is offered only for a module that is not yet activated.
			bt.Enabled = m.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.NotActivated;
			bt.Click += (a, b) =>
			{
				_toggle(m, true);
			};
			c.Add( bt );

			
			ButtonMenuItem bt2 = new ButtonMenuItem();
			bt2.Text = AppResources.DeactivateApp + "App" + ": " + m.Name;
			// Deactivation is offered only for an activated module for which AC() returns false.
			bt2.Enabled = m.ActivationStatus == QvxUserShared.User.ModuleActivationStatus.Activated && !m.AC();
			bt2.Click += (a, b) =>
			{
				_toggle(m, false);
			};
			c.Add( bt2 );

			
		}
		
		public void Update( GridColumn c = null )
		{
			// When the account has no module list, the method returns early and the previously
			// shown items stay in place.
			var modules = QvxApp.AccountManager.jbM().Modules;
			if (modules == null)
				return;

			// Sort column priority: a column passed in replaces the stored one; otherwise the
			// stored one is kept; if none has been stored, the default column is used.
			if (c != null)
				_currentSortingColumn = c;
			if (_currentSortingColumn == null)
				_currentSortingColumn = list.GetColumn(4);

			IEnumerable<Uc> mods;
			// If no default column could be found, the modules are shown in their source order.
			if( _currentSortingColumn == null )
				mods = modules;
			else
				mods = ( _currentSortingColumn as PresenterGridColumn ).OrderBySource<Uc>( modules );

			// Every refresh wraps each module in a new grid item, which also takes a fresh Module1
			// snapshot.
			var ite = mods.Select( m => new ModulesTreeGridItem( m ) );
			
			// Assigning a new collection replaces all rows at once instead of editing the existing
			// ones.
			list.DataStore = new TreeGridItemCollection( ite );
		}

		/// <summary>
		/// Supplied by the owner; it is called with true to activate and false to deactivate.
		/// </summary>
		private readonly Action<Uc, bool> _toggle;

		private ListPresenter list;
		/// <summary>
		/// Remembers the last sort column so that refreshes triggered by events keep the user's
		/// ordering.
		/// </summary>
		private GridColumn _currentSortingColumn;
	}
}
