using System;
using Eto.Drawing;
using Eto.Forms;

namespace BelviVo.UI
{
    public partial class DialogEx
    {
        /// <summary>
        /// An empty dialog of the given size, without title or help; its content is set later.
        /// </summary>
        public DialogEx(int width, int height)
            : this("", "", null, "")
        {
            Size = new Size(width, height);
        }

        /// <summary>
        /// Puts the dialog in the middle of its owner.
        /// </summary>
        public void CenterParent()
        {
            EtoHelper.SizeRestore(this, Owner);
        }

        /// <summary>
        /// Runs the action on the UI thread, as work started by the dialog may end elsewhere.
        /// </summary>
        public void OnUiThread(Action action)
        {
            Application.Instance.Invoke(action);
        }
    }
}
