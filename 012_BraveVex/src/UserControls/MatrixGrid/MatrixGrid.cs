/*
 * A Grid that takes its column and row definitions straight from an IMatrixGridSource. Whenever
 * the source property changes, both collections are cleared and refilled from the source, and
 * measure is invalidated so layout reruns. A null source leaves the grid empty.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using RENMENO.EvbeZa.Common;

namespace BraveVex.UserControls.MatrixGrid
{
    public class MatrixGrid : Grid
    {
        public static readonly DependencyProperty MatrixGridSourceProperty = DependencyProperty.Register("MatrixGridSource", typeof(IMatrixGridSource), typeof(MatrixGrid), new PropertyMetadata(null, OnMatrixGridSourceChanged));
        internal IMatrixGridSource MatrixGridSource
        {
            get { return (IMatrixGridSource)GetValue(MatrixGridSourceProperty); }
            set { SetValue(MatrixGridSourceProperty, value); }
        }

        private static void OnMatrixGridSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (MatrixGrid)d;
            grid.ConfigureGrid((IMatrixGridSource)e.NewValue);
            grid.InvalidateMeasure();
        }

        private void ConfigureGrid(IMatrixGridSource matrixSource)
        {
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            if (matrixSource != null)
            {
                // Definitions are added in source order, which sets column and row indices. Later
                // changes to the source collections are not picked up; only assigning a new source
                // reconfigures the grid.
                matrixSource.Columns.Iter(x => ColumnDefinitions.Add(x));
                matrixSource.Rows.Iter(x => RowDefinitions.Add(x));
            }
        }

        public MatrixGrid()
            : base()
        {
        }
    }
}
