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
        /// How the dialog was closed; CancelByOutside until the caller learns otherwise.
        /// </summary>
        public enum DialogState
        {
            CancelByOutside
        }

        public DialogState HasClosed { get; set; }

        /// <summary>
        /// An empty dialog with a cancel button only; its title and content are set later.
        /// </summary>
        public DialogEx()
            : this("", "", null, "")
        {
        }

        /// <summary>
        /// Whether the dialog opens where it was closed last time.
        /// </summary>
        public bool SaveLocation
        {
            get => _restorePosition;
            set => _restorePosition = value;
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
