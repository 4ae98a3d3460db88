/*
 * Keeps the tree and list views in step for a Selection: the tree is expanded to a node, then the
 * list gets the selection through auK, retrying with the parent when auK returns false.
 */
using Eto.Forms;
using System;
using System.Threading.Tasks;
using LanraVia.Db;
using Eto.Drawing;

namespace BelviVo.UI.Xplorer {
    public partial class XplorerControlWithToolbar : TableLayout, IControl {

        public enum XplorerPanelsMode {Normal, DetailsOnly, ListDetailsSideBySide}

        public async Task SelectParentInTreeAndListAsync(Selection selection) {
            Selection parent = selection.Parent;
            await TreeControl.ExpandAndSelect(parent, true);
            // The tree always shows the parent; the list tries the selection first.
            if(!await ListControl.auK(selection, null)) {
                await ListControl.auK(parent, null);
            }
        }

        public async Task SelectInTreeAndListAsync(bool selectionisparentofnewdata, Selection selection) {
            // Only the tree step depends on the flag; the list step is identical either way.
            if(selectionisparentofnewdata) {
                await TreeControl.ExpandAndSelect(selection, true);
            } else {
                await TreeControl.ExpandAndSelect(selection.Parent, true);
            }

            if(!await ListControl.auK(selection, null)) {
                await ListControl.auK(selection.Parent, null);
            }
        }

        /// <summary>
        /// Reuses the control's current Selection property.
        /// </summary>
        public async Task RefreshListAsync() {
            await ListControl.auK(Selection, null);
        }


    }
}
