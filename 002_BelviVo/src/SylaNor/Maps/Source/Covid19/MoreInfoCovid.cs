/*
 * Builds the inspector tab for a Covid 19 map, with a title label and a case-type picker placed in
 * a table. Picking a case type writes it to the shared GlobalCasesLayer.Mode and then asks the
 * command manager to handle a property change for the layer's marked selection. The picker opens
 * on the current shared mode.
 */
using BelviVo.UI;
using BelviVo.UI.Xplorer;
using System;
using System.Collections.Generic;

namespace SylaNor.Maps.Source.Covid19
{
    /// <summary>
    /// Control for the 'More information' tab of the object inspector for a Covid 19 map
    /// </summary>
    public class MoreInfoCovid : MoreInfoNone
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MoreInfoCovid(DetailsControl details)
        {
            var titleLabel = new Eto.Forms.Label { Text = Localiztion.Text("Map:") };

            // ValueLabels and Values pair up by position, so the three labels must stay in the
            // same order as the three modes.
            var stateOptionPicker = new OptionPicker<eMode>(label: Localiztion.Text("Case type"), pickerWidth:170)
            {
                ValueLabels = new List<string>
                {
                    Localiztion.Text("Cases"),
                    Localiztion.Text("Recovered"),
                    Localiztion.Text("Deaths")
                },
                Values = new List<eMode>
                {
                    eMode.Cases,
                    eMode.Recovered,
                    eMode.Deaths
                }
            };

            stateOptionPicker.OnNewValue += async (v) =>
            {
            
                // Mode is set before the update call so that the update sees the new value.
                GlobalCasesLayer.Mode = v;

                await BelviVo.QvxApp.CommandManager.UpdateAfterChange(new LanraVia.Db.Selection(GlobalCasesLayer.MarkexForUpdate) , null, LanraVia.Db.WhatsChanging.Property);

            };

            var container = new Eto.Forms.TableLayout();
            container.Padding = new Eto.Drawing.Padding(0, 0, 0, 12);
            container.Spacing = new Eto.Drawing.Size(3, 3);

           // Starts the picker on the mode the shared layer already holds, not on a default.
           stateOptionPicker.SelectedItem = GlobalCasesLayer.Mode;

            container.Rows.Add(titleLabel);

            container.Rows.Add(StandardLayouts.CenterVertical(stateOptionPicker,new WikiHelpButton(Localiztion.Text("Global Cases"))));

            Content = container;
           
        }
    }
}
