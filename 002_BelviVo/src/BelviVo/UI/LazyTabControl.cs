/*
 * Adds on-demand loading to an Eto tab control: selecting a page by index or by exact runtime type
 * triggers that page's LazyLoad, and pages can be flagged for refresh or hidden by type.
 */
using Eto.Forms;
using OpenTK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.UI {
    public class LazyTabControl : TabControl {
        private List<LazyTabPage> _hiddenPages;

        /// <summary>
        /// Out-of-range or hidden indexes leave the selection unchanged, but the current page is
        /// still lazily loaded if needed.
        /// </summary>
        public void SelectPage(int index) {
            if ( index >= 0 && index < Pages.Count && Pages[index].Visible )
                SelectedIndex = index;

            UpdateControlLayout();
        }

        public void SelectTab(Type type) {
            LazyTabPage page = GetTabPage( type );

            if ( page != null )
                page.LazyLoad();

            SelectedPage = page;
        }

        public LazyTabPage GetTabPage(Type type) {
            for ( int i = 0; i < Pages.Count; i++ ) {
                // Compares exact runtime types, so a subclass of the requested type does not
                // match.
                if ( Pages[i].GetType() == type ) return ( (LazyTabPage)Pages[i] );
            }
            return null;
        }

        public void RefreshTabPage(Type type) {
            LazyTabPage page = GetTabPage( type );

            // Only flags the page; nothing is reloaded here.
            if ( page != null )
                page.NeedRefresh = true;
        }

        public async Task UpdateControlLayout() {
            var page = SelectedPage as LazyTabPage;

            // Loads only while NeedLazyLoad is set; nothing is awaited, so this completes
            // synchronously.
            if ( page != null && page.NeedLazyLoad )
                page.LazyLoad();
        }

        public void SetTabVisible(Type type, bool visible) {
            TabPage page = this.Pages.FirstOrDefault( p => p.GetType() == type );

            if ( page != null )
                page.Visible = visible;
        }

        private async void OnSelectedIndexChanged(object sender, EventArgs e) {
            await UpdateControlLayout();
        }
    }
}
