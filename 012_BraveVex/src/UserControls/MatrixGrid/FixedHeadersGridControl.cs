/*
 * Splits one matrix grid description into a header part and a data-area part, so the first row can
 * stay fixed while the rest is shown separately. Setting MatrixGridSource runs
 * DistributeMatrixData, which builds both parts and publishes each through its own pair of
 * dependency properties, a source and its item list, for the template to bind. Both parts give
 * column i the same SharedSizeGroup name, which keeps header and data columns equally wide inside
 * a shared size scope.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RENMENO.EvbeZa.Common;


namespace BraveVex.UserControls.MatrixGrid
{
    public class FixedHeadersGridControl : Control
    {
        public static readonly DependencyProperty MatrixGridSourceProperty =
            DependencyProperty.Register("MatrixGridSource",typeof(IMatrixGridSource), typeof(FixedHeadersGridControl),
                                        new UIPropertyMetadata(null, OnMatrixGridSourcePropertyChanged));

        public static readonly DependencyProperty HeaderMatrixItemsProperty =
            DependencyProperty.Register("HeaderMatrixItems", typeof(IEnumerable<MatrixItem>), typeof(FixedHeadersGridControl));

        public static readonly DependencyProperty HeaderMatrixGridSourceProperty =
            DependencyProperty.Register("HeaderMatrixGridSource", typeof(IMatrixGridSource), typeof(FixedHeadersGridControl));

        public static readonly DependencyProperty DataAreaMatrixItemsProperty =
            DependencyProperty.Register("DataAreaMatrixItems", typeof(IEnumerable<MatrixItem>), typeof(FixedHeadersGridControl));

        public static readonly DependencyProperty DataAreaMatrixGridSourceProperty =
            DependencyProperty.Register("DataAreaMatrixGridSource", typeof(IMatrixGridSource), typeof(FixedHeadersGridControl));


        public IMatrixGridSource MatrixGridSource
        {
            get { return (IMatrixGridSource)GetValue(MatrixGridSourceProperty); }
            set { SetValue(MatrixGridSourceProperty, value); }
        }

        /// <summary>
        /// Runs on every change of MatrixGridSource, including a reset to null.
        /// </summary>
        private static void OnMatrixGridSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FixedHeadersGridControl) d).DistributeMatrixData((IMatrixGridSource) e.NewValue);
        }


        public IEnumerable<MatrixItem> HeaderMatrixItems
        {
            get { return (IEnumerable<MatrixItem>) GetValue(HeaderMatrixItemsProperty); }
            set { SetValue(HeaderMatrixItemsProperty, value); }
        }

        public IMatrixGridSource HeaderMatrixGridSource
        {
            get { return (IMatrixGridSource)GetValue(HeaderMatrixGridSourceProperty); }
            set { SetValue(HeaderMatrixGridSourceProperty, value); }
        }

        public IEnumerable<MatrixItem> DataAreaMatrixItems
        {
            get { return (IEnumerable<MatrixItem>)GetValue(DataAreaMatrixItemsProperty); }
            set { SetValue(DataAreaMatrixItemsProperty, value); }
        }

        public IMatrixGridSource DataAreaMatrixGridSource
        {
            get { return (IMatrixGridSource)GetValue(DataAreaMatrixGridSourceProperty); }
            set { SetValue(DataAreaMatrixGridSourceProperty, value); }
        }


        private void DistributeMatrixData(IMatrixGridSource sourceData)
        {
            // A null source clears all four outputs so no stale header or rows stay on screen.
            if (sourceData == null)
            {
                HeaderMatrixGridSource = null;
                HeaderMatrixItems = null;

                DataAreaMatrixGridSource = null;
                DataAreaMatrixItems = null;

                return;
            }

            var headerData = BuildHeaderData(sourceData);
            var contentData = BuildDataAreaData(sourceData);

            // Both builders always return a new object, so both pairs are replaced on every
            // non-null source.
            if (headerData != null)
            {
                HeaderMatrixGridSource = headerData;
                HeaderMatrixItems = headerData.MatrixItems;
            }

            if (contentData != null)
            {
                DataAreaMatrixGridSource = contentData;
                DataAreaMatrixItems = contentData.MatrixItems;
            }
        }

        private IMatrixGridSource BuildHeaderData(IMatrixGridSource sourceData)
        {
            // The header keeps only the first row; First throws if the source has no rows.
            var rows = new List<RowDefinition>(1) {sourceData.Rows.First()};

            // These are the source's own column objects, so the group names below also change the
            // source.
            var columns = sourceData.Columns.ToList();
            columns.Iteri((x, i) => 
                x.SharedSizeGroup = "FixedHeadersGridControl" + i);

            // A star-width column after the source columns takes the leftover width; with three
            // source columns it gets index 3, where the scrollbar item is placed below.
            var hackColumn = new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)};
            columns.Add(hackColumn);

            // Only row 0 items belong to the header, and they are the source's own objects, not
            // clones.
            var items = sourceData.MatrixItems.Where(x => x.GridRow == 0).ToList();

            // hardcode scrollbar
            var hasScrollbar = items.Any(x => x is ScrollbarHeaderItem);
            // The scrollbar item is added only when row 0 has none, so it is never doubled.
            if (!hasScrollbar)
            {
                items.Add(new ScrollbarHeaderItem(columns.Count - 1));
            }

            return new MatrixGridSourceSimple { Columns = columns, Rows = rows, MatrixItems = items };
        }

        private IMatrixGridSource BuildDataAreaData(IMatrixGridSource sourceData)
        {
            // The data area takes every row after the first; a one-row source gives an empty list.
            var rows = sourceData.Rows.Skip(1).ToList();

            // Columns are cloned here, so the group names set below do not reach the source's
            // columns.
            var columns = sourceData.Columns
                .Select(x => x.CloneColumnDefinition()).ToList();
            columns.Iteri((x, i) => 
                x.SharedSizeGroup = "FixedHeadersGridControl" + i);

            // Items below row 0 are cloned and shifted up one row, e.g. an item at GridRow 2 lands
            // in row 1, matching the dropped first row; the source items keep their rows.
            var items =sourceData.MatrixItems
                .Where(x => x.GridRow > 0).Select(x => (MatrixItem) x.Clone()).ToList();
            items.Iter(x => x.GridRow--);

            return new MatrixGridSourceSimple { Columns = columns, Rows = rows, MatrixItems = items };
        }
    }
}
