/*
 * Runs a place search in the background as the user types into a combo box, and shows up to five
 * result names in its drop-down. The key handler passes the text to SearchString, which cancels
 * the previous search through the shared token source, runs a new search off the UI thread, and
 * sends its results back to the UI thread through Application.Instance.Invoke.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Wpf.Forms.Controls;
using LanraVia.Db;
using LanraVia.Portal;
using LanraVia.Search;

namespace BelviVo.Search
{
    public class QuickSearchControl : Panel
    {
        private ComboBox _searchterm;
        private SearchParameter _parameter = SearchParameter.PlacesSmartSearch;
        /// <summary>
        /// Token source of the most recent search, replaced on each SearchString call so the search
        /// before it can be cancelled.
        /// </summary>
        private CancellationTokenSource _searchCancelTokenSource;

        public QuickSearchControl()
        {
            _searchterm = new ComboBox();
            _searchterm.Width = 150;

            _searchterm.KeyUp += (s, e) =>
                                {
                                    // Key names are matched as substrings of this string, so Space
                                    // and Backspace pass and most other keys return early.
                                    if (!"Space#Backspace".Contains(e.Key.ToString())) return;
                                    // Text shorter than four characters never starts a search:
                                    // "Rom" is ignored and "Rome" is searched.
                                    if (_searchterm.Text.Length< 4) return;
                                    
                                    SearchString((string) _searchterm.Text);
                                    
                                };
            _searchterm.Focus();
            Content = _searchterm;
        }

        public void SearchString(string w)
        {
            // The old source is cancelled before it is disposed, so a search that is still running
            // sees the cancellation before the source is replaced.
            _searchCancelTokenSource?.Cancel(); 
            _searchCancelTokenSource?.Dispose(); 
            _searchCancelTokenSource = new CancellationTokenSource(); 
            var tok = _searchCancelTokenSource.Token; 
  
            // The token is also passed to Task.Run, so a search cancelled before it starts never
            // runs, and its continuation sees the Canceled status.
            var k = Task.Run(async () => 
                             { 
                                     var mysearch = new MultiSearch(); 

                                     var searchtermy = w; 

                                     mysearch.AddPortalSearch(eSearchWhere.Advdb, searchtermy);
                                     
                                     // The token lets a newer keystroke stop this search while it
                                     // is running.
                                     var results = await mysearch.Search(0, SearchParameter.PlacesSmartSearch, tok); 
                                     return results; 
                             }, 
                             tok).ContinueWith(task => // the task from the Task.Run call 
                                               { 
                                                       // Faulted and cancelled searches fall through here
                                                       // without touching the list.
                                                       if (task.Status == TaskStatus.RanToCompletion) 
                                                       { 
                                                               var results = task.Result; 
  
                                                               // clear the listbox on the UI thread as TaskScheduler.FromCurrentSynchronizationContext(); 
                                                               // is I/O thread because http tasks run on a different context to the UI 
                                                               if (results.HasResult)
                                                                   Application.Instance.Invoke(() =>
                                                                                               {
                                                                                                   // Items are replaced rather than appended, so the
                                                                                                   // list shows only the newest search, capped at five
                                                                                                   // names by Take.
                                                                                                   _searchterm.Items.Clear();
                                                                                                   foreach (var mark in results.Marks.Take(5))
                                                                                                   {
                                                                                                           _searchterm.Items.Add(mark.Mark.Name);
                                                                                                   }
                                                                                                   
                                                                                                   ((System.Windows.Controls.ComboBox)(_searchterm.ControlObject as EtoComboBox)).IsDropDownOpen = true;
                                                                                               });

                                                               if (results.HasResult)
                                                               {
                                                                       var t = results.Marks.FirstOrDefault()?.Mark.Name;
                                                               }
                                                               
                                                       } 
                                               } 
                         ); 
        }
    }

}
