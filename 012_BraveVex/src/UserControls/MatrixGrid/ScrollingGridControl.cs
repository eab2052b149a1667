/*
 * Splits one matrix grid description into four separate ones: a fixed top-left corner, column
 * headers, row headers and a scrollable data area, so the headers can stay in place around the
 * body. Setting MatrixGridSource calls DistributeMatrixData. That method first measures how many
 * leading rows and columns the headers take, then builds each part from cloned items whose
 * positions are shifted to start at zero. Source row and column definitions get SharedSizeGroup
 * names, so header and body parts can keep matching sizes. Each part is exposed as a pair of
 * properties: a grid source and its item list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Validation;

namespace BraveVex.UserControls.MatrixGrid
{
    public class ScrollingGridControl : Control
    {        
        #region Dependency properties

        /// <summary>
        /// The input grid description. All other dependency properties of this control are derived
        /// from it and are overwritten each time it changes.
        /// </summary>
        public IMatrixGridSource MatrixGridSource
        {
            get { return (IMatrixGridSource) GetValue(MatrixGridSourceProperty); }
            set { SetValue(MatrixGridSourceProperty, value); }
        }

        /// <summary>
        /// Only this registration has a change callback. The eight derived properties below are
        /// registered without metadata.
        /// </summary>
        public static readonly DependencyProperty MatrixGridSourceProperty =
            DependencyProperty.Register("MatrixGridSource", typeof (IMatrixGridSource), typeof (ScrollingGridControl),
                                        new UIPropertyMetadata(null, OnMatrixGridSourcePropertyChanged));

        /// <summary>
        /// Runs on every change, including a change to null, which clears all derived parts.
        /// </summary>
        private static void OnMatrixGridSourcePropertyChanged(DependencyObject d,
                                                              DependencyPropertyChangedEventArgs e)
        {
            (d as ScrollingGridControl).DistributeMatrixData(e.NewValue as IMatrixGridSource);
        }

        /// <summary>
        /// Column-header cells: those starting in the header rows above the scrollable columns,
        /// with columns renumbered from zero.
        /// </summary>
        public IEnumerable<MatrixItem> ColumnHeaderItems
        {
            get { return (IEnumerable<MatrixItem>)GetValue(ColumnHeaderItemsProperty); }
            set { SetValue(ColumnHeaderItemsProperty, value); }
        }

        public static readonly DependencyProperty ColumnHeaderItemsProperty =
            DependencyProperty.Register("ColumnHeaderItems", typeof(IEnumerable<MatrixItem>), typeof(ScrollingGridControl));

        /// <summary>
        /// Rows, columns and items of the column-header part. ColumnHeaderItems holds the same item
        /// list.
        /// </summary>
        public IMatrixGridSource ColumnHeaderGridSource
        {
            get { return (IMatrixGridSource)GetValue(ColumnHeaderGridSourceProperty); }
            set { SetValue(ColumnHeaderGridSourceProperty, value); }
        }

        public static readonly DependencyProperty ColumnHeaderGridSourceProperty =
            DependencyProperty.Register("ColumnHeaderGridSource", typeof(IMatrixGridSource), typeof(ScrollingGridControl));

        /// <summary>
        /// Row-header cells: those starting in the header columns beside the scrollable rows, with
        /// rows renumbered from zero.
        /// </summary>
        public IEnumerable<MatrixItem> RowHeaderItems
        {
            get { return (IEnumerable<MatrixItem>)GetValue(RowHeaderItemsProperty); }
            set { SetValue(RowHeaderItemsProperty, value); }
        }

        public static readonly DependencyProperty RowHeaderItemsProperty =
            DependencyProperty.Register("RowHeaderItems", typeof(IEnumerable<MatrixItem>), typeof(ScrollingGridControl));

        public IMatrixGridSource RowHeaderGridSource
        {
            get { return (IMatrixGridSource)GetValue(RowHeaderGridSourceProperty); }
            set { SetValue(RowHeaderGridSourceProperty, value); }
        }

        public static readonly DependencyProperty RowHeaderGridSourceProperty =
            DependencyProperty.Register("RowHeaderGridSource", typeof(IMatrixGridSource), typeof(ScrollingGridControl));



        /// <summary>
        /// Corner cells, where the fixed header rows and columns meet. They keep their source
        /// positions.
        /// </summary>
        public IEnumerable<MatrixItem> HeaderAreaItems
        {
            get { return (IEnumerable<MatrixItem>)GetValue(HeaderAreaItemsProperty); }
            set { SetValue(HeaderAreaItemsProperty, value); }
        }

        public static readonly DependencyProperty HeaderAreaItemsProperty =
            DependencyProperty.Register("HeaderAreaItems", typeof(IEnumerable<MatrixItem>), typeof(ScrollingGridControl));

        public IMatrixGridSource HeaderAreaGridSource
        {
            get { return (IMatrixGridSource)GetValue(HeaderAreaGridSourceProperty); }
            set { SetValue(HeaderAreaGridSourceProperty, value); }
        }

        public static readonly DependencyProperty HeaderAreaGridSourceProperty =
            DependencyProperty.Register("HeaderAreaGridSource", typeof(IMatrixGridSource), typeof(ScrollingGridControl));



        /// <summary>
        /// Body cells, shifted in both directions so the first data cell sits at row 0, column 0.
        /// </summary>
        public IEnumerable<MatrixItem> DataAreaItems
        {
            get { return (IEnumerable<MatrixItem>)GetValue(DataAreaItemsProperty); }
            set { SetValue(DataAreaItemsProperty, value); }
        }

        public static readonly DependencyProperty DataAreaItemsProperty =
            DependencyProperty.Register("DataAreaItems", typeof(IEnumerable<MatrixItem>), typeof(ScrollingGridControl));

        public IMatrixGridSource DataAreaGridSource
        {
            get { return (IMatrixGridSource)GetValue(DataAreaGridSourceProperty); }
            set { SetValue(DataAreaGridSourceProperty, value); }
        }

        public static readonly DependencyProperty DataAreaGridSourceProperty =
            DependencyProperty.Register("DataAreaGridSource", typeof(IMatrixGridSource), typeof(ScrollingGridControl));

        #endregion


        #region Methods for Distributing Matrix Data

        /// <summary>
        /// A null source clears every part. Otherwise the header spans must be computed first,
        /// because each Build method reads both span fields.
        /// </summary>
        private void DistributeMatrixData(IMatrixGridSource sourceData)
        {
          // Clears both the grid source and the item list of each part, so nothing from an earlier
          // source stays set.
          if (sourceData == null) {
            ColumnHeaderGridSource = null;
            ColumnHeaderItems      = null;
            RowHeaderGridSource    = null;
            RowHeaderItems         = null;
            HeaderAreaGridSource   = null;
            HeaderAreaItems        = null;
            DataAreaGridSource     = null;
            DataAreaItems          = null;
            return;
          }

          // Must run before the Build calls, since they all read fixedHeaderRowSpan and
          // fixedHeaderColumnSpan.
          CalculateFixedHeaderSize(sourceData);

          var columnHeaderData = BuildColumnHeaderData(sourceData);
          var rowHeaderData = BuildRowHeaderData(sourceData);
          var headerAreaData = BuildHeaderAreaData(sourceData);
          var dataAreaData = BuildDataAreaData(sourceData);

          if (columnHeaderData != null)
          {
            ColumnHeaderGridSource = columnHeaderData;
            ColumnHeaderItems = columnHeaderData.MatrixItems;
          }
          if (rowHeaderData != null)
          {
            RowHeaderGridSource = rowHeaderData;
            RowHeaderItems = rowHeaderData.MatrixItems;
          }
          if (headerAreaData != null)
          {
            HeaderAreaGridSource = headerAreaData;
            HeaderAreaItems = headerAreaData.MatrixItems;
          }
          if (dataAreaData != null)
          {
            DataAreaGridSource = dataAreaData;
            DataAreaItems = dataAreaData.MatrixItems;
          }
        }

        /// <summary>
        /// Number of leading columns the fixed row headers take: the largest ColSpan among items
        /// starting in column 0.
        /// </summary>
        private int fixedHeaderColumnSpan;
        /// <summary>
        /// Number of leading rows the fixed column headers take: the largest RowSpan among items
        /// starting in row 0.
        /// </summary>
        private int fixedHeaderRowSpan;

        /// <summary>
        /// Example: if items in row 0 have RowSpans 1 and 2, fixedHeaderRowSpan becomes 2. Max
        /// throws InvalidOperationException on an empty sequence, so the source needs at least one
        /// item in row 0 and one in column 0.
        /// </summary>
        private void CalculateFixedHeaderSize(IMatrixGridSource sourceData)
        {
            fixedHeaderRowSpan = sourceData.MatrixItems.Where(item => item.GridRow == 0)
                .Max(item => item.RowSpan);
            fixedHeaderColumnSpan = sourceData.MatrixItems.Where(item => item.GridColumn == 0)
                .Max(item => item.ColSpan);
        }

        private IMatrixGridSource BuildColumnHeaderData(IMatrixGridSource sourceData)
        {
            // The scrollable columns are the source's own ColumnDefinition objects, not clones.
            // The SharedSizeGroup names set just below therefore show up on them too.
            var columns = new List<ColumnDefinition>(sourceData.Columns.Skip(fixedHeaderColumnSpan));

            // The header rows are cloned, so this part does not share RowDefinition objects with
            // the source.
            var rows = new List<RowDefinition>(
                sourceData.Rows.Take(fixedHeaderRowSpan).Select(
                    row => GridTools.CloneRowDefinition(row)));

            // Names each non-star source column with the "ScrollingGridControlColumn" prefix plus
            // its index from Iteri. Because of the Where filter, that index counts only non-star
            // columns.
            sourceData.Columns.Where(column => column.Width.GridUnitType != GridUnitType.Star)
                .Iteri(
                    (column, i) => column.SharedSizeGroup = "ScrollingGridControlColumn" + i);

            // Selection tests only each item's start cell. Items are cloned so the column shift
            // below leaves the source items unchanged.
            var matrixItems =
                new List<MatrixItem>((from item in sourceData.MatrixItems
                                      where item.GridRow < fixedHeaderRowSpan && item.GridColumn >= fixedHeaderColumnSpan
                                      select (MatrixItem)item.Clone())
                );
            foreach (var item in matrixItems)
            {
                // Example: with fixedHeaderColumnSpan 2, an item in source column 5 moves to
                // column 3.
                item.GridColumn -= fixedHeaderColumnSpan;
            }

            return new MatrixGridSourceSimple
            {
                Columns = columns,
                Rows = rows,
                MatrixItems = matrixItems
            };
        }

        /// <summary>
        /// The column-header case mirrored: header columns are cloned, scrollable rows are shared
        /// with the source, and items move up by the header row span.
        /// </summary>
        private IMatrixGridSource BuildRowHeaderData(IMatrixGridSource sourceData)
        {
            var columns = new List<ColumnDefinition>(
                sourceData.Columns.Take(fixedHeaderColumnSpan).Select(column
                                                                      => GridTools.CloneColumnDefinition(column)));

            // Every source row gets a group name, header rows included. Rows from
            // fixedHeaderRowSpan onward are the same objects this part uses.
            sourceData.Rows.Iteri((x, i) => x.SharedSizeGroup = "ScrollingGridControlRow" + i);

            var rows = new List<RowDefinition>(
                sourceData.Rows.Skip(fixedHeaderRowSpan)
                );

            var matrixItems =
                new List<MatrixItem>((from item in sourceData.MatrixItems
                                      where item.GridColumn < fixedHeaderColumnSpan && item.GridRow >= fixedHeaderRowSpan
                                      select (MatrixItem)item.Clone())
                );
            foreach (var item in matrixItems)
            {
                // Example: with fixedHeaderRowSpan 1, an item in source row 4 lands in row 3.
                item.GridRow -= fixedHeaderRowSpan;
            }

            return new MatrixGridSourceSimple
            {
                Columns = columns,
                Rows = rows,
                MatrixItems = matrixItems
            };
        }

        /// <summary>
        /// Both definition lists are cloned. The items need no shift because the corner already
        /// starts at row 0, column 0.
        /// </summary>
        private IMatrixGridSource BuildHeaderAreaData(IMatrixGridSource sourceData)
        {
            var rows = new List<RowDefinition>(
                sourceData.Rows.Take(fixedHeaderRowSpan).Select(
                    row => GridTools.CloneRowDefinition(row)));

            var columns = new List<ColumnDefinition>(
                sourceData.Columns.Take(fixedHeaderColumnSpan).Select(col
                                                                      => GridTools.CloneColumnDefinition(col)));

            // Keeps items whose start cell lies inside both header spans.
            var matrixItems =
                new List<MatrixItem>((from item in sourceData.MatrixItems
                                      where item.GridRow < fixedHeaderRowSpan && item.GridColumn < fixedHeaderColumnSpan
                                      select (MatrixItem)item.Clone()));

            return new MatrixGridSourceSimple
            {
                Columns = columns,
                Rows = rows,
                MatrixItems = matrixItems
            };
        }

        /// <summary>
        /// builds the view model for the content area of the grid display. (also called data area)
        /// The row for the fixed row-header will be removed, as well as all rows that are only for
        /// column headers. The same for cols, the data area should not take any part in fixed row and
        /// column headers.
        /// </summary>
        /// <param name="sourceData"></param>
        /// <returns></returns>
        private IMatrixGridSource BuildDataAreaData(IMatrixGridSource sourceData)
        {
            // Both rows and columns are clones here, unlike in the column-header and row-header
            // parts.
            var rows = new List<RowDefinition>(
                sourceData.Rows.Skip(fixedHeaderRowSpan).Select(
                    row => GridTools.CloneRowDefinition(row)));

            var columns = new List<ColumnDefinition>(
                sourceData.Columns.Skip(fixedHeaderColumnSpan).Select(col
                                                                      => GridTools.CloneColumnDefinition(col)));

            // An item belongs to the body only if its start cell is past both header spans.
            var matrixItems =
                new List<MatrixItem>(from item in sourceData.MatrixItems
                                     where item.GridRow >= fixedHeaderRowSpan && item.GridColumn >= fixedHeaderColumnSpan
                                     select (MatrixItem)item.Clone());
            foreach (var item in matrixItems)
            {
                // Example: with a row span of 2 and a column span of 1, source cell (row 3, column
                // 4) becomes (1, 3).
                item.GridRow -= fixedHeaderRowSpan;
                item.GridColumn -= fixedHeaderColumnSpan;
            }

            return new MatrixGridSourceSimple
            {
                Columns = columns,
                Rows = rows,
                MatrixItems = matrixItems
            };
        }

       #endregion
    }
}
