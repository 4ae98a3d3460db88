using System.Linq;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using static Proj4CSharp.Parameters;

namespace BelviVo.UI.Calibration
{
    public partial class ProjectionComboPicker
    {
        /// <summary>
        /// A row labelled with the Proj4 key "proj", like the parameter rows below it, a combo of
        /// the projections and the help link of the chosen one. labelwidth and combowidth are in
        /// pixels.
        /// </summary>
        public ProjectionComboPicker(ParameterMode mode, int labelwidth, int combowidth)
        {
            _combo = new ComboBox
            {
                Width = combowidth,
                ReadOnly = true,
                ItemTextBinding = Binding.Property((Projdef p) => p.Proj),
                DataStore = AllProjectionsDatum.ToList()
            };
            _combo.SelectedValueChanged += OnComboSelectionChanged;

            var help = new LinkButton { Text = AppResources.HelpPageTitle };
            help.Click += OnHelpClicked;

            _stack = new StackLayout
            {
                Orientation = Orientation.Horizontal,
                VerticalContentAlignment = VerticalAlignment.Center,
                Spacing = 3,
                Items = { new Label { Text = "proj", Width = labelwidth }, _combo, help }
            };
        }
    }
}
