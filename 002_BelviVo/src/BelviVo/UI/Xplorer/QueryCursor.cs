/*
 * Presents the rows of one SQLite table as a read-only list for a WPF grid, wrapping each record
 * in a ListPresenterGridItem stored in a cache keyed by row position. SetQuery must run first: it
 * picks the loader and sets Count. With no filter or order, rows of one category are fetched a
 * page at a time whenever the indexer asks for a position not yet cached. With a filter or order,
 * all matching rows not in the trash are loaded at once, and the indexer only reads the cache.
 * Cancelling stops loading and makes the indexer return a blank row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using LanraVia;
using LanraVia.Db;
using SQLite;

namespace BelviVo.UI.Xplorer
  {
  /// <summary>
  /// case sensitive, so isXY is bad, isxy is good (wpf needs strict naming with IsXY)
  /// </summary>
  public partial class QueryCursor : IList, ICollection, IEnumerable, IEnumerable<object>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    /// <summary>
    /// Shared by all instances and only incremented in the constructor, so it counts the cursors
    /// created.
    /// </summary>
    static int _cursorId=0;
    int _pageSize = 100;
    /// <summary>
    /// Maps row position to wrapped record; SetQuery builds a new one on each call, so it is null
    /// before the first call.
    /// </summary>
    Dictionary<int,ListPresenterGridItem> _cache;
    /// <summary>
    /// The loader chosen by SetQuery; the indexer sends every read to it.
    /// </summary>
    Func<int,ListPresenterGridItem> GetListItemAt;
    SQLiteConnectionEx _conn;
    /// <summary>
    /// The blank row the indexer returns once loading is cancelled.
    /// </summary>
    ListPresenterGridItem _emptyRow= new ListPresenterGridItem(new FileItem());
    ReportProgressDelegate _reportProgress;
    string _tablename;
    CancellationToken _cancelToken;

    int _catId;
    bool _stillBusy = false;
    bool _cancelled = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public QueryCursor(ReportProgressDelegate reportProgress, CancellationToken cancelToken)
      {
      _cursorId++;
      _cancelToken = cancelToken;
      _reportProgress = reportProgress;
      }

    /// <summary>
    /// True once CancelLoading has run or the token is cancelled; it is checked between rows so
    /// that loading loops stop early.
    /// </summary>
    public bool Cancelled
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
        {
        if (_cancelled)
          return true;
#pragma warning disable
        return _cancelToken.IsCancellationRequested;
#pragma warning restore

        }
      }
    public bool StillBusy
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _stillBusy;

      [MethodImpl(MethodImplOptions.NoInlining)]
      set
        {

        _stillBusy = value;
        }
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Obsolete("use CancellationToken")]
    public void CancelLoading()
      {
      _cancelled = true;
      }

    /// <summary>
    /// Stays -1 until SetQuery sets it.
    /// </summary>
    int _cout = -1;
    public int Count
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => _cout;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
        {
        _cout = value;
        }
      }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<int> Recache(Selection selection)
      {
      //make all selected uptodate
      List<int> recachedIndexes = new List<int>();

      foreach (IMarkEx mx in selection)
        {
        // Only cached rows have an index; for any other mark this is -1, Remove fails and the mark
        // is skipped.
        int index = GetIndexOf(mx.Mark.Id);
        // The entry is replaced rather than updated, so the new wrapper takes the selection's mark
        // and keeps the same position.
        if (_cache.Remove(index))
          {
          //recache it again
          _cache.Add(index, new ListPresenterGridItem(mx.Mark) { IndexOf = index });
          recachedIndexes.Add(index);
          }
        }
      return recachedIndexes;
      }


    #region "Queryprocessing"
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetQuery<T>(SQLiteConnectionEx conn, string tablename, int catid, string where, string order, PresenterExtensions.PresenterGridColumn sortcolumn=null)
    where T : IMark, new()
      {
      // Builds a select of every column of the table and passes it to the main overload.
      SetQuery<T>(conn, tablename, catid, "select * from " + tablename + " ", where, order,  sortcolumn);
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetQuery<T>(SQLiteConnectionEx conn, string tablename, int catid, string sql, string where, string order, PresenterExtensions.PresenterGridColumn sortcolumn = null)
         where T : IMark, new()
      {
      // Without a connection nothing changes, and the previous cache, Count and loader stay in
      // place.
      if (conn == null)
        return;
      try
        {
        _conn = conn;
        _tablename = tablename;
        _catId = catid;
        _cache = new Dictionary<int, ListPresenterGridItem>();

        // Unfiltered, unordered mode: rows of the category are fetched lazily in pages.
        if (string.IsNullOrEmpty(where) && string.IsNullOrEmpty(order))
          {
          Count = _conn.GetCounts(tablename, "catid=" + catid);
          // An earlier filtered query widened the page size to its count, so it is set back.
          _pageSize = 100;
          sql += " where catid=" + catid + " ";
          // Example: with a page size of 100, a request for 250 rounds down to 200, queries with
          // 200 and 100, caches the rows it gets under 200 and upward, then looks up 250. The
          // lambda captures conn and the sql with its catid clause, and it reads _pageSize each
          // time it runs.
          GetListItemAt = overall_index =>
            {
            if (_cache.ContainsKey(overall_index))
              return _cache[overall_index];
            int index = (overall_index / _pageSize) * _pageSize;
            IEnumerable<T> items = conn.Query<T>(sql, false, index, _pageSize);
            foreach (T item in items)
              {
              _cache.Add(index, new ListPresenterGridItem(item) { IndexOf = index });
              index++;
              // On cancellation the rows cached so far stay in the cache, and null is returned.
              if (Cancelled)
                return null;
              }
            if (_cache.TryGetValue(overall_index, out ListPresenterGridItem l))
              return l;
            // Null when the page returned fewer rows than the requested position needs.
            return null;
            };
          }
        else
          {
          // Filtered or ordered mode: everything is loaded below, so reads only look in the cache,
          // and a miss gives null.
          GetListItemAt = overall_index =>
            {
            if (_cache.TryGetValue(overall_index, out ListPresenterGridItem l))
              return l;
            else
              return null;
            };
          string tmpsql = sql;
          if (!string.IsNullOrEmpty(where))
            tmpsql += " where " + where;
          if (!string.IsNullOrEmpty(order))
            tmpsql += " order by " + order;
          _reportProgress?.Invoke("", eReportStatus.Start, 0);

          // This first Count comes from the database before loading and is replaced once the rows
          // have been read.
          Count = conn.GetCounts(tablename, where);
          // Widening the page size to the count lets enumeration walk every loaded row.
          _pageSize = Count;
          // Rows with a deletion date are dropped in memory after the query.
          IEnumerable<T> items = conn.Query<T>(tmpsql, false).Where(i => i.DateDeleted == null);
          // Sorting by the grid column is applied on top of any SQL order.
          if (sortcolumn != null)
            items = sortcolumn.OrderBySource<T>(items);
          int index = 0;
          foreach (T item in items)
            {
            _cache.Add(index, new ListPresenterGridItem(item) { IndexOf = index });
            index++;
            if (Cancelled)
              break;
            }
          // Records in the trash bin are left out, so the count is that of the rows listed.
          Count = _pageSize = index;
          // A cancelled load gets no End report.
          if (!Cancelled)
            _reportProgress?.Invoke("", eReportStatus.End, 0);
          }
        }
      catch (Exception ex)
        {
        // Errors are logged with the database path and are not rethrown, so the cursor keeps
        // whatever state was set before the failure.
        QvxApp.Diagnose.AddEvent(this.GetType().Name, LanraVia.Diagnose.EventType.Error, conn?.DatabasePath + " " + ex.Message, true);
        }
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetIndexOf(int markId)
      {
      // Scans cached rows only, one by one, so marks in pages not yet loaded give -1.
      ListPresenterGridItem mg = _cache.Values.FirstOrDefault(x => x.Mark.Id == markId);
      if (mg != null)
        return IndexOf(mg);
      return -1;
      }

    public object this[int index]
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
        {
        object result = null;
        // An empty result returns null without calling the loader.
        if (Count == 0)
          return null;
        if (Cancelled)
          return _emptyRow;
        try
          {
          // In unfiltered mode this may run a page query.
          result = GetListItemAt(index);
          }
        catch (Exception ex)
          {
          throw ex;
          }

        return result;
        }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
        {
        // The list is read-only, so writes through the indexer are rejected.
        throw new NotImplementedException();
        }
      }
    #endregion
    #region GetListitems
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int IndexOf(object value)
      {
      // A null value maps to position 0.
      if (value == null)
        return 0;
      // Returns the position stored in the wrapper when it was cached.
      return (value as ListPresenterGridItem).IndexOf;
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    IEnumerator<object> IEnumerable<object>.GetEnumerator()
      {
      // Enumeration covers at most _pageSize rows: every loaded row in filtered mode, but only the
      // first 100 rows in unfiltered mode.
      int count = Math.Min(_pageSize, Count);
      for (int i = 0; i < count; i++)
        {
        if (Cancelled)
          yield break;
        object item = this[i];
        // Stops at the first position the loader cannot fill.
        if (item == null)
          yield break;
        yield return item;
        }
      }
    #endregion
    [MethodImpl(MethodImplOptions.NoInlining)]
    IEnumerator IEnumerable.GetEnumerator()
      {
      return ((IEnumerable<object>)this).GetEnumerator();
      }
    /// <summary>
    /// The accessors keep no handlers, so subscribers never receive a collection change.
    /// </summary>
    event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
        {
        }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
        {
        }
      }
    /// <summary>
    /// Property changes are likewise never delivered to subscribers.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add
        {
        }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove
        {
        }
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool IList.Contains(object value)
      {
      ListPresenterGridItem catitem = value as ListPresenterGridItem;
      // This checks whether the wrapper's stored position is cached, not whether this exact object
      // is the one held there.
      if (catitem != null)
        return _cache.ContainsKey(catitem.IndexOf);
      return false;
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    int IList.Add(object value)
      {
      // Members that would change the list are unsupported, because the grid only reads from it.
      throw new NotImplementedException();
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IList.Clear()
      {
      throw new NotImplementedException();
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IList.Insert(int index, object value)
      {
      throw new NotImplementedException();
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IList.Remove(object value)
      {
      throw new NotImplementedException();
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IList.RemoveAt(int index)
      {
      throw new NotImplementedException();
      }
    [MethodImpl(MethodImplOptions.NoInlining)]
    void ICollection.CopyTo(Array array, int index)
      {
      throw new NotImplementedException();
      }
    bool IList.IsReadOnly
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { throw new NotImplementedException(); }
      }
    bool IList.IsFixedSize
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { throw new NotImplementedException(); }
      }
    object ICollection.SyncRoot
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { throw new NotImplementedException(); }
      }
    bool ICollection.IsSynchronized
      {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { throw new NotImplementedException(); }
      }
    }
  }
