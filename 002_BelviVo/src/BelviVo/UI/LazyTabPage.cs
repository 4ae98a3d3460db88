using System;

using Eto.Drawing;
using Eto.Forms;

using LanraVia;

using BelviVo.UI;

namespace BelviVo.UI
{
    /// <summary>
    /// Custom tab page whose content is only created (lazy) when it is first needed.
    /// </summary>
    public class LazyTabPage :
        TabPage, Wj.tjC
    {
        private bool _ok;

        /// <summary>
        /// Is scrollable
        /// </summary>
        protected bool _isScrollable { get; set; }

        /// <summary>
        /// Index in tab control
        /// </summary>
        internal int _index { get; set; }

        /// <summary>
        /// LazyTabPage class constructor
        /// </summary>
        public LazyTabPage()
        {
            _ok = true;
        }

        /// <summary>
        /// Creates a LazyTabPage
        /// </summary>
        /// <param name="contentFunc">Function that builds the content</param>
        /// <param name="text">Object with text of the tab</param>
        /// <param name="isScrollable">Optional parameter, specifies whether page is scrollable</param>
        public static LazyTabPage H83(Func<Control> contentFunc, object text, bool isScrollable = true)
        {
            // The text argument is cast to String, so passing any other non-null type throws
            // InvalidCastException.
            return new LazyTabPage()
            {
                Text = (String)text,
                CreateContentFunc = contentFunc,
                _isScrollable = isScrollable
            };
        }

        /// <summary>
        /// Creates a scrollable pane that will be used to show the content of the page.
        /// </summary>
        private void CreateScrollable()
        {
            Scrollable scrollable = new Scrollable();
            // Content width follows the pane width, so only vertical scrolling normally appears.
            scrollable.ExpandContentWidth = true;
            scrollable.Border = BorderType.None;

            // The 6 pixel padding is set only on scrollable pages; non-scrollable content fills
            // the page edge to edge.
            Padding = new Padding(6);
            Content = scrollable;
            BackgroundColor = SystemColors.Control;
        }

        /// <summary>
        /// CreateContentFunc
        /// contains method to lazily create the content of the page.
        /// </summary>
        internal Func<Control> CreateContentFunc { get; set; }

        /// <summary>
        /// NeedRefresh
        /// </summary>
        internal bool NeedRefresh { get; set; }

        /// <summary>
        /// NeedLazyLoad
        /// True when the content has not been created yet or is still a spinner.
        /// </summary>
        internal bool NeedLazyLoad
        {
            get
            {
                if (CreateContentFunc == null)
                {
                    // Pages built without a content function never lazy-load; their content is set
                    // directly.
                    return false;
                }
                if (Content != null)
                {
                    // A spinner counts as not loaded, so a placeholder shown while loading is
                    // replaced on the next LazyLoad.
                    return Content is Spinner;
                }
                return true;
            }
        }

        /// <summary>
        /// Lazy unload used to unload content
        /// </summary>
        internal virtual void LazyUnLoad()
        {
        }

        /// <summary>
        /// Method TabSelected
        /// </summary>
        internal virtual void TabSelected()
        {
        }

        /// <summary>
        /// CheckSelectionAfterMouseDown method
        /// Checks the selection after a mouse down; the base implementation returns false.
        /// </summary>
        internal virtual bool CheckSelectionAfterMouseDown()
        {
            return false;
        }

        /// <summary>
        /// LazyLoad method
        /// Virtual method to load a tab page.
        /// </summary>
        internal virtual void LazyLoad()
        {
            if (!_isScrollable)
            {
                Content = CreateContentFunc();
            }
            else
            {
                // The scrollable pane must be the page content before the built control is placed
                // inside it.
                CreateScrollable();
                (Content as Scrollable).Content = CreateContentFunc();
            }

            // Runs after the content exists, so the disabled state applies to the newly built
            // control rather than to nothing.
            SetAllowed(QvxApp.ActualVersion);
        }

        /// <summary>
        /// Allowed attribute
        /// </summary>
        public Wj.Qjd Allowed { get; set; }

        /// <summary>
        /// SetAllowed method
        /// Enables the content and marks the tab text depending on whether the version allows the feature.
        /// </summary>
        /// <param name="version">Version that is checked against the allowed features.</param>
        public void SetAllowed(Wj.SjY version)
        {
            // With no feature set the page is left untouched, and _ok keeps its constructor value
            // of true.
            if (Allowed == Wj.Qjd.None)
            {
                return;
            }
            _ok = version.y1hd(Allowed);
            if (Content != null)
            {
                (Content as Control).Enabled = _ok;
            }
            // The "*" prefix is added when the feature is not allowed and removed when it is, so
            // calling this again with another version never stacks markers.
            Text = this.Text?.TogglePrefix((String)"*", !_ok);
        }

        /// <summary>
        /// Property AllowedInitially
        /// </summary>
        public Wj.Qjd AllowedInitially
        {
            set
            {
                Allowed = value;
                // Applies the restriction at once, even before the content is built; LazyLoad
                // reapplies it to the content later.
                SetAllowed(QvxApp.ActualVersion);
                Wj.Pjf.KlN(this);
            }
        }
    }
}
