/*
 * Empty base detail panel with no content, no toolbar commands, and Refresh and SaveChanges that
 * do nothing; subclasses override these as needed.
 */
using System.Collections.Generic;

using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    public class MoreInfoNone : Panel, IDetails
    {
        public MoreInfoNone()
        {

        }
        /// <summary>
        /// Returns a new empty list on every read.
        /// </summary>
        public virtual List<Command> ToolbarCommands { get => new List<Command> { }; }
        public virtual void Refresh()
        {
        }

        public virtual void SaveChanges(ref LanraVia.Db.WhatsChanging whatsChanging)
        {

        }
    }
}
