/*
 * Supplies grid items together with their column and row definitions, all as read-only list
 * properties.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace BraveVex.UserControls.MatrixGrid
{
    public interface IMatrixGridSource
    {
        IList<MatrixItem> MatrixItems { get; }
        IList<ColumnDefinition> Columns { get; }
        IList<RowDefinition> Rows { get; }
    }
}
