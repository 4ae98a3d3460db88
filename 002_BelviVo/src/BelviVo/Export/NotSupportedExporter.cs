using System;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Localization;
using BelviVo.UI.Xplorer.Dialogs;

namespace BelviVo.Export
{
    /// <summary>
    /// Destination of a format that no exporter writes: it reports that the format is not
    /// supported and writes nothing.
    /// </summary>
    public class NotSupportedExporter : IDbExportDestination
    {
        private MarksExportParameter _parameter;

        public NotSupportedExporter(MarksExportParameter parameter)
        {
            _parameter = parameter;
        }

        string Message => AppResources.FormatNotSupported + " " + _parameter.Format;

        public Task Export(Selection selection, object moreparameter)
        {
            throw new NotSupportedException(Message);
        }

        public Control CreateOptionsControl()
        {
            return new Label { Text = Message };
        }

        public FileDialogPurpose FileDialogPurpose => FileDialogPurpose.Unspecified;
    }
}
