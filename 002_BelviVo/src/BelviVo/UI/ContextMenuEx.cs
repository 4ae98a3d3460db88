/*
 * Context menu that switches to the "Touch" style when touchscreen mode is active, and shows
 * itself only when it still has items after they are processed.
 */
using BelviVo.Gps;

namespace BelviVo.UI
{
    public class ContextMenuEx : Eto.Forms.ContextMenu
    {
        public ContextMenuEx():base()
        {
            if (Touchscreenmode.Active)
            {
                Style = "Touch";
            }

        }

        public void ShowItems(Eto.Forms.Control control)
        {
            if (Items.Count == 0) return;

            Wj.Pjf.qQ7(Items);

            // Checked again after the call, so an item list emptied by it opens no menu.
            if (Items.Count == 0) return;

            Show(control);
        }

        public void ShowItems()
        {
            ShowItems(null);
        }
    }
}
