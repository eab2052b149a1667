/*
 * Minimal grid source whose three lists are freely settable and stay null until a caller assigns
 * them.
 */
using BraveVex.Workbench;
using BraveVex.Workbench.ProjectComponents;
using System.Collections.Generic;
using System.Windows.Controls;

namespace BraveVex.UserControls.MatrixGrid
{
    internal class MatrixGridSourceSimple : IMatrixGridSource
    {
        public IList<MatrixItem> MatrixItems { get; set; }
        public IList<ColumnDefinition> Columns { get; set; }
        public IList<RowDefinition> Rows { get; set; }
    }
}
