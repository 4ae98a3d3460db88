/*
 * Gives a grid column that remembers its sort direction, shows it as an arrow on the header, and
 * turns it into either a SQL ORDER BY clause or an in-memory LINQ ordering. The public sort
 * methods all go through SetSortDirection, which updates the stored direction and redraws the
 * header. OrderByClause and OrderBySource both read that direction along with SortColumn. Keys
 * that are property paths skip SQL and are sorted only in memory, by walking properties through
 * reflection.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions
    {
        public class PresenterGridColumn : GridColumn
        {
            #region Private Fields
            /// <summary>
            /// Starts as None, because that is the enum's default value, until one of the public
            /// sort methods sets it.
            /// </summary>
            private ColumnSortOrder _sortOrder;
            /// <summary>
            /// Holds the header text without an arrow, so arrows replace each other rather than
            /// pile up.
            /// </summary>
            private string _headerText;
            #endregion

            #region Constructors

            public PresenterGridColumn() : base()
            {
                _headerText = string.Empty;
                Editable = false;
                Sortable = true;
            }

            #endregion

            #region Private Methods

            private void SetSortDirection(ColumnSortOrder sortOrder)
            {
                // The plain header is captured on the first call only. A header text set later
                // will not be picked up.
                if (_headerText == string.Empty)
                    _headerText = base.HeaderText;

                _sortOrder = sortOrder;

                if (_sortOrder == ColumnSortOrder.Ascending)
                {
                    // For example, a header of "Name" becomes "Name↑". A later Descending call
                    // builds "Name↓" from the saved "Name".
                    HeaderText = _headerText + "↑";
                }
                else if (_sortOrder == ColumnSortOrder.Descending)
                {
                    HeaderText = _headerText + "↓";
                }
                else
                {
                    HeaderText = _headerText;
                }
            }

            #endregion

            #region Public Methods

            public void SortIndicatorToggle()
            {
                // A column moves None → Ascending → Descending → Ascending. Toggling never returns
                // it to None; only SortIndicatorClear does that.
                switch (_sortOrder)
                {
                    case ColumnSortOrder.None:
                        SetSortDirection(ColumnSortOrder.Ascending);
                        break;
                    case ColumnSortOrder.Ascending:
                        SetSortDirection(ColumnSortOrder.Descending);
                        break;
                    case ColumnSortOrder.Descending:
                        SetSortDirection(ColumnSortOrder.Ascending);
                        break;
                }
            }

            public void SortIndicatorClear()
            {
                SetSortDirection(ColumnSortOrder.None);
            }

            public void SortIndicatorAscending()
            {
                SetSortDirection(ColumnSortOrder.Ascending);
            }

            #endregion

            public string SortColumn { get; set; }

            public bool SqlCollateNocase { get; set; }

            /// <summary>
            /// A column without a sql column name has nothing to order by.
            /// </summary>
            public static bool IsNonSortableColumn(string sqlcolumnname)
            {
                return string.IsNullOrEmpty(sqlcolumnname);
            }

            public string OrderByClause()
            {
                // With no sort column there is nothing to order by, whatever the direction.
                if (string.IsNullOrEmpty(SortColumn))
                    return string.Empty;

                // A sort column containing "f." or starting with the mark property produces no
                // ORDER BY clause. Such columns are sorted in memory by their dotted path instead.
                if (IsPropertyPath(SortColumn))
                    return "";

                // {0} takes the column and {1} takes ASC or DESC. For example, column "Name" with
                // SqlCollateNocase and Ascending gives "ORDER BY Name COLLATE nocase ASC".
                var orderBy = @"ORDER BY {0} {1}";
                if (SqlCollateNocase)
                    orderBy = @"ORDER BY {0} COLLATE nocase {1}";

                if (_sortOrder == ColumnSortOrder.Ascending)
                {
                    return string.Format(orderBy, SortColumn.Replace("f.", "f."), "ASC");
                }

                // A direction of None gives no clause.
                if (_sortOrder != ColumnSortOrder.Descending) return string.Empty;

                return string.Format(orderBy, SortColumn.Replace("f.", "f."), "DESC");
            }

            // ReSharper disable PossibleMultipleEnumeration

            public IEnumerable<TSource> OrderBySource<TSource>(IEnumerable<TSource> source)
            {
                try
                {
                    // The source is returned unchanged when there is no sort column or the
                    // direction is None.
                    if (string.IsNullOrEmpty(SortColumn))
                        return source;
                    // The key is read by reflection for each element, either as a flat property or
                    // a dotted path.
                    var sel = (Func<TSource, object>)(x => GetSortPropertyValue(x, SortColumn));
                    if (_sortOrder == ColumnSortOrder.Ascending)
                        return source.OrderBy(sel);
                    if (_sortOrder == ColumnSortOrder.Descending)
                        return source.OrderByDescending(sel);
                    return source;
                }
                catch (Exception)
                { }
                return source;
            }

            private object GetSortPropertyValue(object source, string sortExpression)
            {
                // Sort expressions containing "f." or starting with the mark property (such as
                // "Mark.Alt") are treated as property paths and walked one segment at a time.
                if (IsPropertyPath(sortExpression))
                    return GetNestedPropertyValue(source, sortExpression);

                // A property name that doesn't exist gives a null key instead of an exception.
                var property = source.GetType().GetProperty(sortExpression);
                var value = property?.GetValue(source, null);
                // When "MHash" resolves to null, default(DateTime) is used as the key instead of
                // null.
                if (value == null && sortExpression == "MHash")
                    return default(DateTime);
                return value;
            }

            /// <summary>
            /// A key containing "f." or starting with the mark property is a property path: it is
            /// sorted in memory and gives no ORDER BY.
            /// </summary>
            private static bool IsPropertyPath(string sortColumn)
            {
                // nameof gives "Mark", so the prefix tested is "Mark.".
                return sortColumn.Contains("f.") || sortColumn.StartsWith(nameof(ListPresenterItem.Mark) + ".");
            }

            private object GetNestedPropertyValue(object source, string sortExpression)
            {
                // For example, "Mark.Alt" becomes ["Mark","Alt"]: first the Mark property is read
                // from the item, then the Alt property is read from that value.
                var splitProperty = sortExpression.Split(new[] { '.' });

                for (int i = 0; i < splitProperty.Length; i++)
                {
                    // A null anywhere along the path makes the whole key null rather than
                    // throwing.
                    if (source == null)
                        return null;
                    PropertyInfo propertyInfo = source.GetType().GetProperty(splitProperty[i]);
                    // A segment that names no property ends the walk with null.
                    if (propertyInfo == null)
                        return null;
                    source = propertyInfo.GetValue(source, null);
                }

                return source;
            }
        }

    }
}
