/*
 * Holds the cell items, column definitions and row definitions for a matrix grid. Each list is
 * created in the constructor and has a private setter, so none is ever null. The interface
 * properties and the concrete List properties return the same list objects, so additions through
 * either view are seen by both.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls.MatrixGrid
{
    public class MatrixGridSource : IMatrixGridSource
    {
        public IList<MatrixItem> MatrixItems   { get { return MatrixItemsCollection; } }
        public IList<ColumnDefinition> Columns { get { return ColumnsCollection; } }
        public IList<RowDefinition> Rows       { get { return RowsCollection; } }


        public List<MatrixItem> MatrixItemsCollection { get; private set; }
        public List<ColumnDefinition> ColumnsCollection { get; private set; }
        public List<RowDefinition> RowsCollection { get; private set; }

        public MatrixGridSource()
        {
            MatrixItemsCollection = new List<MatrixItem>();
            ColumnsCollection = new List<ColumnDefinition>();
            RowsCollection = new List<RowDefinition>();
        }
    }
}
